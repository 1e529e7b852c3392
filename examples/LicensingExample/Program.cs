/*
 * Plays the host program of part 2: checks a licence, prints every entitlement query and the
 * support agreement details, and with --dialog shows the licence dialog.
 * Usage: mono LicensingExample.exe <licence path> <brand id> <product id>... [--dialog] [--icon <file> --splash <file>]
 */
using System;
using System.Collections.Generic;
using SylaRen.Common.SoftwareLicensing;

namespace LicensingExample
{
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment, and the --dialog path opens a modal
        /// window on this thread.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            var productIds = new List<int>();
            string iconPath = null;
            string splashPath = null;
            bool showDialog = false;
            int brandId = 0;
            int productId;
            // Scanning starts at 2 because args[0] is the licence path and args[1] the brand id.
            // Options and product ids may come in any order, and any other argument is skipped
            // without a message. A trailing "--icon" with no value fails its length check and then
            // fails to parse as a number, so it is ignored.
            for (int i = 2; i < args.Length; i++)
            {
                if (args[i] == "--dialog")
                {
                    showDialog = true;
                }
                else if (args[i] == "--icon" && i + 1 < args.Length)
                {
                    // The pre-increment uses up the value, so "--icon 5" sets iconPath to "5" and
                    // does not add product 5.
                    iconPath = args[++i];
                }
                else if (args[i] == "--splash" && i + 1 < args.Length)
                {
                    splashPath = args[++i];
                }
                else if (int.TryParse(args[i], out productId))
                {
                    productIds.Add(productId);
                }
            }

            // The check comes after the loop because it needs productIds. With fewer than three
            // arguments the loop never runs, so the list is empty.
            if (args.Length < 3 || !int.TryParse(args[1], out brandId) || productIds.Count == 0)
            {
                Console.Error.WriteLine("Usage: LicensingExample.exe <licence path> <brand id> <product id>... [--dialog] [--icon <file> --splash <file>]");
                return 2;
            }

            // The GetSerialNumber, ProgIsFeatureEnabled and GetJobType overloads take an array of
            // brands, so the single brand is wrapped here.
            var brands = new[] { brandId };
            string path = args[0];
            var license = new SoftwareLicense(iconPath, splashPath);
            // The path is passed by ref, so every query below uses the path as IsLicenseValid
            // leaves it, not args[0].
            bool valid = license.IsLicenseValid(ref path, brandId, productIds);
            Console.WriteLine("Licence valid: " + valid);
            Console.WriteLine("Licence path: " + path);

            // The queries run even when valid is false, so their results on an unlicensed setup
            // are printed too.
            Console.WriteLine("IsSOLRAVIKFeatureEnabled(DACR): " + license.IsSOLRAVIKFeatureEnabled(path, brandId, productIds, (int)SOLRAVIKFeature.DACR));
            Console.WriteLine("IsBasicControlEnabled: " + license.IsBasicControlEnabled(path, brandId, productIds));
            Console.WriteLine("ReadNumberOfRCAllowed: " + license.ReadNumberOfRCAllowed(path, brandId, productIds));
            Console.WriteLine("ReadNumberOf3RDPartiesAllowed: " + license.ReadNumberOf3RDPartiesAllowed(path, brandId, productIds));
            Console.WriteLine("ReadNumberOfMobileConnections: " + license.ReadNumberOfMobileConnections(path, brandId, productIds));
            // The quotes make an empty version string visible.
            Console.WriteLine("ReadSOLRAVIKVersion: '" + license.ReadSOLRAVIKVersion(path, brandId, productIds) + "'");
            Console.WriteLine("GetSOLRAVIKSerialNumber: " + license.GetSOLRAVIKSerialNumber(path, brandId, productIds));
            Console.WriteLine("GetSerialNumber: " + license.GetSerialNumber(path, brands, productIds));
            Console.WriteLine("FormatFeatureCodes: '" + license.FormatFeatureCodes(path, brandId, productIds) + "'");
            Console.WriteLine("ProgIsFeatureEnabled(FullFunction): " + license.ProgIsFeatureEnabled(path, brands, productIds, (int)ProgFeature.FullFunction));
            Console.WriteLine("GetJobType: " + license.GetJobType(path, brands, productIds));
            Console.WriteLine("IsTimeLimitedWarning: " + license.IsTimeLimitedWarning(path, brandId, productIds));
            Console.WriteLine("GetCurrentProductId: " + license.GetCurrentProductId(path, brandId, productIds));
            Console.WriteLine("GetCurrentLicenseId: " + license.GetCurrentLicenseId(path, brandId, productIds));

            SMADetails sma = license.GetSMADetails(path, brandId, productIds);
            // The "u" format prints a sortable pattern of EndDate as it stands; it does not
            // convert to UTC.
            Console.WriteLine("SMA: " + sma.State + ", ends " + sma.EndDate.ToString("u") + ", time left " + sma.TimeUntilExpiration);

            if (showDialog)
            {
                Console.WriteLine("Dialog returned: " + license.DisplayDialog(path, brandId, productIds));
            }

            // The exit code is 0 whether the licence is valid or not.
            return 0;
        }
    }
}
