/*
 * Drives SoftwareLicense as a host program would, against licence paths in a private temporary
 * folder that each test creates and deletes. The dialog tests go through WhileDialogRuns, which
 * starts a Windows Forms timer before the blocking call; while a modal loop runs, its ticks hand
 * each newly visible licensing window to a callback that reads and clicks controls by name through
 * Find and Click, and the form's Shown event does the same for the form itself before closing it.
 * Most values are captured into locals during the run and asserted once the form has closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SylaRen.Common.SoftwareLicensing;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// SoftwareLicense, as a host program calls it. Running as root counts as elevated under Mono,
    /// so the form opens the licensing GUI's windows; the tests close them.
    /// </summary>
    public sealed class SoftwareLicenseTests : IDisposable
    {
        /// <summary>
        /// Passed to every call; LicenseSettings.GetPrimaryIds is expected to give them back.
        /// </summary>
        private static readonly int[] ProductIds = { 157, 32 };
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty folder; the
        /// Guid in N format adds 32 hex digits with no dashes.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), "licensing-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string licensePath;

        public SoftwareLicenseTests()
        {
            Directory.CreateDirectory(this.directory);
            // Only the folder is created, so this path names a missing licence file, which the
            // not-found and default-value cases rely on.
            this.licensePath = Path.Combine(this.directory, Constants.sUnlicensedLicense);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes the licence and UserData files the tests
            // write.
            Directory.Delete(this.directory, true);
        }

        private static Control Find(Control window, string name)
        {
            // Searches child controls at every depth; Single throws when a name matches no control
            // or more than one, so a renamed or duplicated control fails the test.
            return window.Controls.Find(name, true).Single();
        }

        private static void Click(Control window, string name)
        {
            ((Button)Find(window, name)).PerformClick();
        }

        private static string StatusOf(Form guiWindow)
        {
            // Entries are joined with line breaks, so an empty list gives an empty string.
            return string.Join("\n", ((ListBox)Find(guiWindow, "statusList")).Items.Cast<object>());
        }

        /// <summary>
        /// Runs a call that opens the licence form; each licensing GUI window that opens goes to
        /// onGuiWindow (with how many came before it), and the form itself, once shown, to onShown,
        /// after which it is closed.
        /// </summary>
        private static void WhileDialogRuns(SoftwareLicense form, Action<Form, int> onGuiWindow, Action onShown, Action run)
        {
            // A window stays open across several ticks; this list keeps each one from being
            // handled twice.
            var seen = new List<Form>();
            form.Shown += (sender, e) =>
            {
                onShown();
                // Close is posted with BeginInvoke, so it runs from the message loop after the
                // Shown handler has returned.
                form.BeginInvoke(new Action(form.Close));
            };
            // This is the Windows Forms timer: its Tick runs on the UI thread only while a message
            // loop runs, here the modal loops started inside run(), and the using disposes it once
            // run() returns.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Matching by type name because the window class is internal; ToList takes a
                    // snapshot, since closing a window in onGuiWindow changes
                    // Application.OpenForms during the loop.
                    foreach (Form window in Application.OpenForms.Cast<Form>().Where(w => w.Visible && w.GetType().Name == "LicensingGuiWindow").ToList())
                    {
                        if (!seen.Contains(window))
                        {
                            seen.Add(window);
                            // The index counts the windows seen before this one, so the first gets
                            // 0.
                            onGuiWindow(window, seen.Count - 1);
                        }
                    }
                };
                timer.Start();
                run();
            }
        }

        [Fact]
        public void LicenceCheckAnswersNotValidWithTheReasonAndStoresTheWholePath()
        {
            using (var license = new SoftwareLicense(null, null))
            {
                string path = this.licensePath;
                // With the file missing, the check fails, the path is left as given,
                // LicenseSettings keeps the whole path and the error mentions not found.
                Assert.False(license.IsLicenseValid(ref path, 7, ProductIds, true));
                Assert.Equal(this.licensePath, path);
                Assert.Equal(this.licensePath, LicenseSettings.GetDataFilePath());
                Assert.Contains("not found", license.GetLicenseManager().LastError.ToString());

                // A file holding only an empty License element fails instead with an error
                // mentioning author key.
                string existing = Path.Combine(this.directory, "Product_Option" + Constants.m_sLicenseFileExtension);
                File.WriteAllText(existing, "<License />");
                // This overload takes an array as second argument, stored as the secondary IDs
                // while ProductIds become the primary ones.
                Assert.False(license.IsLicenseValid(ref existing, new[] { 7, 8 }, ProductIds));
                Assert.Equal(existing, LicenseSettings.GetDataFilePath());
                Assert.Equal(new List<int>(ProductIds), LicenseSettings.GetPrimaryIds());
                Assert.Equal(new List<int> { 7, 8 }, LicenseSettings.GetSecondaryIds());
                Assert.Contains("author key", license.GetLicenseManager().LastError.ToString());
            }
        }

        [Fact]
        public void DialogShowsTheErrorStatusAndReturnsTheDataFilePath()
        {
            var statuses = new List<string>();
            string infoLabel = null;
            // Starts at the opposite of the expected value, so the assertion fails if the callback
            // never ran.
            bool valueLabelShown = true;
            string returned = null;
            using (var license = new SoftwareLicense(null, null))
            {
                WhileDialogRuns(
                    license,
                    (window, index) =>
                    {
                        statuses.Add(StatusOf(window));
                        Click(window, "closeButton");
                    },
                    () =>
                    {
                        infoLabel = Find(license, "m_LicenseInfoWarning").Text;
                        valueLabelShown = new[] { "m_TSSoftwareVariantLabel", "m_Product_PropertiesInfLabel", "m_LicenseNumericalSerialNumberLabel", "m_NotLicensedLabel" }
                            .Any(name => Find(license, name).Visible);
                        // This assertion runs inside the Shown handler, before the Update click
                        // and the posted Close.
                        Assert.Equal("Update", Find(license, "m_OkButton").Text);
                        Click(license, "m_OkButton");
                    },
                    () => returned = license.DisplayDialog(this.licensePath, 7, ProductIds));

                string statusText, packageType, endDate, optionInfo, serial;
                // Read after the form has closed, the status text must equal what the warning
                // label showed.
                license.GetLicenseManager().GetLicenseStatusText(false, out statusText, out packageType, out endDate, out optionInfo, out serial);
                Assert.Equal(statusText, infoLabel);
            }

            Assert.Equal(this.licensePath, returned);
            Assert.False(valueLabelShown);
            // Three licensing windows open during the run: the first lists no status entries, the
            // second an error mentioning 9001, the third one mentioning 9002.
            Assert.Equal(3, statuses.Count);
            Assert.Equal(string.Empty, statuses[0]);
            Assert.StartsWith("Error", statuses[1]);
            Assert.Contains("9001", statuses[1]);
            Assert.Contains("9002", statuses[2]);
        }

        [Fact]
        public void GuiActionsReachTheFormsHandlers()
        {
            string userDataPath = Path.Combine(this.directory, "UserData.dat");
            string activationStatus = null, saved = null, savedFile = null, loaded = null, outcome = null;
            // Starts true so the assertion below fails if a later window's callback never ran.
            bool fileLeftAfterLoad = true;
            int serverError = 0, serverExtendedError = 0;
            using (var license = new SoftwareLicense(null, null))
            {
                WhileDialogRuns(
                    license,
                    (window, index) =>
                    {
                        // The first window tries online activation; each later one goes through
                        // saving and going on with a manual request.
                        if (index == 0)
                        {
                            Click(window, "activateButton");
                            activationStatus = StatusOf(window);
                            serverError = license.GetLicenseManager().LastError.ErrorNumber;
                            serverExtendedError = license.GetLicenseManager().LastError.ExtendedErrorNumber;
                        }
                        else
                        {
                            Find(window, "licenseIdBox").Text = "4711";
                            // The ampersand checks that the password is escaped in the request
                            // XML.
                            Find(window, "passwordBox").Text = "s3cret & more";
                            Click(window, "saveRequestButton");
                            saved = Find(window, "requestBox").Text;
                            savedFile = File.ReadAllText(userDataPath);
                            Click(window, "continueRequestButton");
                            loaded = Find(window, "requestBox").Text;
                            fileLeftAfterLoad = File.Exists(userDataPath);
                            outcome = Find(window, "resultLabel").Text;
                        }

                        Click(window, "closeButton");
                    },
                    () => { },
                    () =>
                    {
                        // The result of IsLicenseValid is ignored; only the windows the dialog
                        // opens are checked.
                        string path = this.licensePath;
                        license.IsLicenseValid(ref path, 7, ProductIds);
                        license.DisplayDialog(path, 7, ProductIds);
                    });
            }

            Assert.StartsWith("Error", activationStatus);
            Assert.Contains("refused", activationStatus);
            // Activation fails with 9102, and its extended number is not one
            // IsTransientWebServiceError counts as transient.
            Assert.Equal(9102, serverError);
            Assert.False(SoftwareLicenseManager.IsTransientWebServiceError(serverExtendedError));

            Assert.Contains("<LicenseID>4711</LicenseID>", saved);
            Assert.Contains("s3cret &amp; more", saved);
            // The file holds the request encrypted: the licence ID can't be read in it, and
            // decrypting gives the text shown in the request box.
            Assert.DoesNotContain("4711", savedFile);
            Assert.Equal(saved, SoftwareLicenseManager.DecryptManualActionData(savedFile));
            Assert.Equal(saved, loaded);
            // Going on with the request loads the same text and deletes the file.
            Assert.False(fileLeftAfterLoad);
            Assert.Contains("author key", outcome);
        }

        [Fact]
        public void QueriesGiveTheDefaultsOfAnInvalidLicence()
        {
            var brands = new[] { 7 };
            using (var license = new SoftwareLicense(null, null))
            {
                string path = this.licensePath;
                // The licence file is missing, so every query gives its default: false, 0 or an
                // empty string.
                Assert.False(license.IsSOLRAVIKFeatureEnabled(path, 7, ProductIds, (int)SOLRAVIKFeature.DACR));
                Assert.False(license.IsBasicControlEnabled(path, 7, ProductIds));
                Assert.Equal(0, license.ReadNumberOfRCAllowed(path, brands, ProductIds));
                Assert.Equal(0, license.ReadNumberOf3RDPartiesAllowed(path, 7, ProductIds));
                Assert.Equal(0, license.ReadNumberOfMobileConnections(path, 7, ProductIds));
                Assert.Equal(string.Empty, license.ReadSOLRAVIKVersion(path, 7, ProductIds));
                Assert.Equal(0, license.GetSOLRAVIKSerialNumber(path, 7, ProductIds));
                Assert.Equal(0, license.GetSerialNumber(path, brands, ProductIds));
                Assert.Equal(string.Empty, license.FormatFeatureCodes(path, 7, ProductIds));
                Assert.False(license.ProgIsFeatureEnabled(path, brands, ProductIds, (int)ProgFeature.FullFunction));
                Assert.Equal(0, license.GetJobType(path, brands, ProductIds));
                Assert.False(license.IsTimeLimitedWarning(path, brands, ProductIds));
                Assert.Equal(0, license.GetCurrentProductId(path, 7, ProductIds));
                Assert.Equal(0, license.GetCurrentLicenseId(path, 7, ProductIds));

                SMADetails sma = license.GetSMADetails(path, 7, ProductIds);
                // An invalid licence gives InvalidSMA, DateTime.MinValue as end date and minus one
                // day until expiration.
                Assert.Equal(SMAState.InvalidSMA, sma.State);
                Assert.Equal(DateTime.MinValue, sma.EndDate);
                Assert.Equal(TimeSpan.FromDays(-1), sma.TimeUntilExpiration);
            }
        }
    }
}
