/*
 * Detects a system clock set back in time by comparing the current local time with a last marker
 * date read from the registry under the license manager's installation ID. Validate asks
 * GetLastMarkerDate for the stored date and, on failure, returns false with LastError code 9301.
 * GetLastMarkerDate tries a primary registry key and then an alternate one, decrypts the stored
 * text, and parses it first with a fixed culture and then against a list of exact formats.
 */
using System;
using System.IO;
using com.softwarekey.Client.Licensing;
using Microsoft.Win32;

namespace SylaRen.Common.SoftwareLicensing
{
    public class SystemClockMoveValidation : SystemValidation
    {
        /// <summary>
        /// May be null; GetLastMarkerDate then skips the registry entirely and returns its default.
        /// </summary>
        private readonly SoftwareLicenseManager _softwareLicenseManager;

        public SystemClockMoveValidation(SoftwareLicenseManager softwareLicenseManager)
        {
            _softwareLicenseManager = softwareLicenseManager;
        }

        #region SystemValidation Members

        // Checks if the current date is more than a day earlier than the Last Marker Date (stored in the registry)
        public override bool Validate()
        {
            bool isValid = true;

            var lastMarkerDate = GetLastMarkerDate();
            // A day of slack is allowed: with a marker at noon on one day, a clock reading 12:01
            // the previous day passes, while 11:59 the previous day fails.
            if (DateTime.Now < lastMarkerDate.AddDays(-1))
            {
                isValid = false;
                LastError = new LicenseError(9301);
            }

            return isValid;
        }

        #endregion

        private DateTime GetLastMarkerDate()
        {
            // Default result, kept when no marker is stored or it cannot be parsed; its string
            // form also serves as the GetValue default, so a stored value equal to that string
            // counts as no marker.
            DateTime lastMarkerDate = DateTime.MaxValue.ToLocalTime();
            if (null != _softwareLicenseManager)
            {
                // ArgumentException, IOException and SecurityException raised inside this block
                // are swallowed, and the method returns whatever lastMarkerDate holds at that
                // moment.
                try
                {
                    var defaultDate = lastMarkerDate.ToString();
                    // Registry.GetValue returns null when the key itself is missing, which sends
                    // the lookup to the alternate key, and returns defaultDate when the key exists
                    // but lacks the value.
                    var storedDate = Registry.GetValue(StringLookup.DecryptString(-1491198818), _softwareLicenseManager.InstallationID, defaultDate);
                    if (null == storedDate)
                    {
                        // Fall back to the alternate registry location
                        storedDate = Registry.GetValue(StringLookup.DecryptString(-1491206028), _softwareLicenseManager.InstallationID, defaultDate);
                    }

                    if (storedDate != null && storedDate.ToString() != defaultDate)
                    {
                        // Decode the last marker date and return it if it is valid
                        var decodedDateString = SoftwareLicenseManager.DecryptManualActionData(storedDate.ToString());
                        // Strips a fixed substring from the decrypted text before either parse
                        // attempt.
                        decodedDateString = decodedDateString.Replace(StringLookup.DecryptString(-1491206088), string.Empty);

                        var cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture(StringLookup.DecryptString(-1491198806));
                        // When this parse fails, TryParse leaves lastMarkerDate at
                        // DateTime.MinValue, so the exact-format attempt below must either succeed
                        // or reset it to the default.
                        if (!DateTime.TryParse(decodedDateString, cultureInfo,
                            System.Globalization.DateTimeStyles.None, out lastMarkerDate))
                        {
                            string[] convertDateFormats = { StringLookup.DecryptString(-1491206112), StringLookup.DecryptString(-1491206138), StringLookup.DecryptString(-1491205903), StringLookup.DecryptString(-1491205929), StringLookup.DecryptString(-1491205938),
                            StringLookup.DecryptString(-1491205978), StringLookup.DecryptString(-1491205997), StringLookup.DecryptString(-1491205997), StringLookup.DecryptString(-1491206001), StringLookup.DecryptString(-1491205274),
                            StringLookup.DecryptString(-1491205296), StringLookup.DecryptString(-1491205322), StringLookup.DecryptString(-1491205343), StringLookup.DecryptString(-1491205369), StringLookup.DecryptString(-1491205122),
                            StringLookup.DecryptString(-1491205162), StringLookup.DecryptString(-1491205181), StringLookup.DecryptString(-1491205181), StringLookup.DecryptString(-1491205185), StringLookup.DecryptString(-1491205226)};

                            if (!DateTime.TryParseExact(decodedDateString, convertDateFormats, new System.Globalization.CultureInfo(StringLookup.DecryptString(-1491198806)),
                                System.Globalization.DateTimeStyles.AssumeLocal, out lastMarkerDate))
                            {
                                lastMarkerDate = DateTime.MaxValue.ToLocalTime();
                            }
                        }
                    }
                }
                catch (ArgumentException)
                {
                }
                catch (IOException)
                {
                }
                catch (System.Security.SecurityException)
                {
                }
            }

            return lastMarkerDate;
        }
    }
}
