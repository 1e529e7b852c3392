/*
 * Implements the license dialog form and the query API that the host calls to read entitlements.
 * Every public query first calls FileExistsWithLicenseVersionMismatch, which always returns true,
 * so it reruns InitializeLicensingObjects: that stores the path and id lists in LicenseSettings,
 * builds a fresh SoftwareLicenseManager bound to the licensing GUI, wires the GUI events and runs
 * OnStartUp to load and validate. The query then reads m_License and its CustomParametersParser
 * only while m_bLicenseValid is true, and otherwise returns 0, false, an empty string or a default
 * SMADetails. The dialog paths (Shown, the update button, choosing a license file, and completed
 * GUI actions) revalidate and then call UpdateLicenseManager, which refreshes the labels, moves
 * the data path off the unlicensed file and rebuilds the parser. The GUI's own dialogs open only
 * for users in the Administrator role.
 */
using com.softwarekey.Client.Gui;
using com.softwarekey.Client.Licensing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using SylaRen.Common.SoftwareLicensing.Resources;

namespace SylaRen.Common.SoftwareLicensing
{
    public partial class SoftwareLicense : Form, ISoftwareLicense
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Error numbers compared against m_License.LastError.ErrorNumber. ErrorNeedWriteLicense
        /// triggers a warning box on load and is not treated as a failure in ValidateLicense.
        /// ErrorSkipReload makes ValidateLicense skip revalidation. ErrorNoLicenseLoaded is set
        /// once the error-log threshold has passed.
        /// </summary>
        private const int ErrorNeedWriteLicense = 9019;
        private const int ErrorSkipReload = 9200;
        private const int ErrorNoLicenseLoaded = 9301;

        /// <summary>
        /// Gates every query in the class: while it is false, the getters return their defaults and
        /// never touch the parser. LoadAndValidateLicense, ValidateLicense and
        /// ProcessActionComplete overwrite it, and UpdateLicenseManager passes it on when it builds
        /// status text and the parser.
        /// </summary>
        private bool m_bLicenseValid = false;
        /// <summary>
        /// Timestamp passed to SoftwareLicenseManager.IsDateOlderThanThreshold in ValidateLicense.
        /// It is reset after startup, after a successful revalidation and after each completed GUI
        /// action, so the threshold window restarts from each of those points.
        /// </summary>
        private DateTime m_TimeLastErrorLogged = DateTime.Now;

        #region Implementation

        /// <summary>
        /// Replaced on every InitializeLicensingObjects, InitializeLicensingObjectsInternal and
        /// evaluation-reset in OnStartUp, and possibly by ProcessActionComplete through its ref
        /// argument. Code holding the value returned by GetLicenseManager can therefore end up with
        /// an older instance than the one the form now uses.
        /// </summary>
        private SoftwareLicenseManager m_License;
        /// <summary>
        /// If running in Vista or Win7, the user must have elevated 
        /// privleges to save manual registrations.  This will check if
        /// the current user has the necessary privliges by either running
        /// as an administrator or standard user with Run As.  If there are
        /// problems groveling the privlidge level, this method will return
        /// false.
        /// </summary>
        /// <returns></returns>
        private bool IsUserElevated()
        {
            // Stays false unless the role check completes. A SecurityException or
            // ArgumentNullException raised while reading the current identity is swallowed and
            // counts as not elevated. The same result disables the update and load-license buttons
            // when the form is built, and it gates every call that opens the licensing GUI dialog.
            bool returnValue = false;
            try
            {
                // Builds a principal from the current process token and checks membership in the
                // built-in Administrators role.
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                returnValue = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (System.ArgumentNullException)
            {
            }
            
            return returnValue;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds the form controls before anything else, because the GUI component assigned here
        /// is created in InitializeComponent. Licensing objects are not created here, so
        /// InitializeLicensingObjects or one of the queries must run before the dialog is shown,
        /// since the Load and Shown handlers read m_License.
        /// </summary>
        public SoftwareLicense(string iconPath, string splashScreen)
        {
            this.InitializeComponent();
            try
            {
                // Branding is applied only when both paths are given. If either is null or empty,
                // the default splash image and icons stay. A missing file raises
                // FileNotFoundException, which is swallowed, so branding can end up partly
                // applied.
                if(!string.IsNullOrEmpty(iconPath) && !string.IsNullOrEmpty(splashScreen))
                {
                    // The same icon file is loaded twice, once for this form and once for the
                    // GUI's management dialog, so each keeps its own Icon instance.
                    this.m_LicenseManagerGUI.SplashImage = Image.FromFile(splashScreen) as Bitmap;
                    Icon = new Icon(iconPath);
                    this.m_LicenseManagerGUI.ManagementDialogCustomIcon = new Icon(iconPath);
                }
            }
            catch (System.IO.FileNotFoundException) { }
        }

        /// <summary>
        /// Exposes the current manager to other classes in this assembly. The instance changes
        /// whenever the licensing objects are rebuilt.
        /// </summary>
        internal SoftwareLicenseManager GetLicenseManager() { return this.m_License; }

        /// <summary>
        /// Creates an instance of the License manager object and the LicensingGui object to
        /// provide the control for the license check and display.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="productIds"></param>
        /// <param name="brandIds"></param>
        public void InitializeLicensingObjects(string licensePath, IEnumerable<int> brandIds, IEnumerable<int> productIds)
        {
            // The data file path in LicenseSettings changes only for a non-empty licensePath.
            // Otherwise the previously stored path is kept and used by the load in OnStartUp.
            if (!String.IsNullOrEmpty(licensePath))
            {
                LicenseSettings.SetDataFilePath(licensePath);
            }
            // Product ids become the primary ids and brand ids the secondary ids. Both sequences
            // are copied into new lists, so they must be non-null.
            LicenseSettings.SetPrimaryIds(new List<int>(productIds));
            LicenseSettings.SetSecondaryIds(new List<int>(brandIds));

            // Create the License Manager Object.
            this.m_License = SoftwareLicenseManager.CreateFromGui(this.m_LicenseManagerGUI);
            // Two-way link: the manager is created from the GUI, and the GUI is then pointed back
            // at the manager so its actions operate on this instance.
            this.m_LicenseManagerGUI.ApplicationLicense = this.m_License;

            // Seeds for trigger codes and the second registration key come from LicenseSettings,
            // so the manual-request codes depend on the configured service port and product id.
            this.m_LicenseManagerGUI.TriggerCodeSeed = LicenseSettings.GetServicePort();
            this.m_LicenseManagerGUI.RegKey2Seed = LicenseSettings.GetProductId();

            // Manual trigger code entry is turned off, and the GUI's activation, license-file,
            // license, network-floating and manual-request endpoints are set to fixed addresses
            // used by its online and manual actions.
            this.m_LicenseManagerGUI.AllowManualTriggerCode = false;
            this.m_LicenseManagerGUI.InternetAutoDetectionUri = new Uri("http://licensing.example/ActivationService/activate.aspx");
            this.m_LicenseManagerGUI.XmlActivationServiceUri = new Uri("http://licensing.example/ActivationService/activate.aspx");
            this.m_LicenseManagerGUI.XmlLicenseFileServiceUri = new Uri("http://licenseserver.example/LicenseFileService/LicenseFile.asmx");
            this.m_LicenseManagerGUI.XmlLicenseServiceUri = new Uri("http://licensing.example:8090/WebLicenseService_3.7/WebLicense.aspx");
            this.m_LicenseManagerGUI.XmlNetworkFloatingServiceUri = new Uri("http://licenseserver.example/NetworkFloatingService/NetworkFloating.asmx");
            this.m_LicenseManagerGUI.ManualRequestUri = new Uri("http://licensing.example/ClientContent/1323966318-ApplicationManual.pdf");

            // The completion handler refreshes validity and the display after any GUI action. The
            // load and save handlers route the manual request file contents through
            // SoftwareLicenseManager's read and write helpers. Each call runs again on the same
            // GUI, so the handlers are removed first and every event is handled once.
            this.m_LicenseManagerGUI.LicenseManagementActionComplete -= license_LicenseManagementActionComplete;
            this.m_LicenseManagerGUI.ManualActionLoadRequested -= m_LicenseManagerGUI_ManualActionLoadRequested;
            this.m_LicenseManagerGUI.ManualActionSaveRequested -= m_LicenseManagerGUI_ManualActionSaveRequested;
            this.m_LicenseManagerGUI.LicenseManagementActionComplete += new EventHandler<LicenseManagementActionCompleteEventArgs>(license_LicenseManagementActionComplete);
            this.m_LicenseManagerGUI.ManualActionLoadRequested += new EventHandler<ManualActionLoadRequestedEventArgs>(m_LicenseManagerGUI_ManualActionLoadRequested);
            this.m_LicenseManagerGUI.ManualActionSaveRequested += new EventHandler<ManualActionSaveRequestedEventArgs>(m_LicenseManagerGUI_ManualActionSaveRequested);

            // Loads and validates right away, so m_bLicenseValid reflects the stored license as
            // soon as this method returns.
            OnStartUp(this, null);
        }

        /// <summary>
        /// Checks the license file path and will attempt to do an offline validate if it does not exist.
        /// </summary>
        /// <param name="licensePath">
        /// Current license file location that will be used for validation.
        /// </param>
        /// <param name="brandIds">
        /// Brand IDs to consider.  Should match the installed product.
        /// </param>
        /// <param name="productIds">
        /// Product IDs to consider.  Should match the installed product.
        /// </param>
        /// <param name="showDialog">
        /// True if the license manager dialog should be displayed if the license is invalid..
        /// </param>
        /// <returns>
        /// True if the license file is valid/expired and...
        /// The license file is valid/expired,
        /// The license file is not valid/expired converted to a manual request file,
        /// or the license file  is valid but nearly expired (time limited)
        /// </returns>
        /// 

        public bool IsLicenseValid(ref string licensePath,
            int brandId, IEnumerable<int> productIds,
            bool showDialog = false)
        {
            // Single-brand overloads wrap the brand in a one-element list and delegate to the list
            // overload. This pattern repeats for the other public queries.
            var brands = new List<int>()
            {
                brandId
            };
            return IsLicenseValid(ref licensePath, brands, productIds, showDialog);
        }

        /// <summary>
        /// Checks the license file path and will attempt to do an offline validate if it does not exist.
        /// </summary>
        /// <param name="licensePath">
        /// Current license file location that will be used for validation.
        /// </param>
        /// <param name="brandIds">
        /// Brand IDs to consider.  Should match the installed product.
        /// </param>
        /// <param name="productIds">
        /// Product IDs to consider.  Should match the installed product.
        /// </param>
        /// <param name="showDialog">
        /// True if the license manager dialog should be displayed if the license is invalid..
        /// </param>
        /// <returns>
        /// True if the license file is valid/expired and...
        /// The license file is valid/expired,
        /// The license file is not valid/expired converted to a manual request file,
        /// or the license file  is valid but nearly expired (time limited)
        /// </returns>
        /// 
        public bool IsLicenseValid(ref string licensePath,
            IEnumerable<int> brandIds, IEnumerable<int> productIds,
            bool showDialog = false)
        {       
            // Rebuilds the licensing objects on every call, because the helper always returns
            // true, so validity is re-read from disk each time.
            if(this.FileExistsWithLicenseVersionMismatch(licensePath, brandIds, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brandIds, productIds);
            }

            // The dialog appears only for a valid license whose time-limited warning is due, and
            // only when the caller asked for it. An invalid license never opens it here.
            if (this.m_License != null && this.m_bLicenseValid)
            {
                if (this.m_License.IsTimeLimitedWarningDue() && showDialog)
                {
                    this.ShowDialog();
                    // licensePath is updated only when the dialog was shown, because the user may
                    // have loaded or activated a different file. A null or empty stored path
                    // becomes an empty string.
                    licensePath = !String.IsNullOrEmpty(LicenseSettings.GetDataFilePath()) ? LicenseSettings.GetDataFilePath() : string.Empty;
                }
            }

            // Returns the validity left by the rebuild, or by any action taken in the dialog. The
            // caller's licensePath is unchanged unless the dialog ran.
            return this.m_bLicenseValid;
        }

        /// <summary>
        /// This is the main call used to determine if a license is needed or validate a current one.  
        /// Will be called by the InFocus module in the main application.
        /// </summary>
        /// <param name="licensePath">
        /// The full path to a license file. If this is empty or the file does not exist, the licensing dialog will be displayed.
        /// </param>
        /// <param name="brandId">
        /// The brand ID to check for.
        /// </param>
        /// <param name="productIds">
        /// The product ID's to check for.
        /// </param>
        public string DisplayDialog(string licensePath, int brandId, IEnumerable<int> productIds)
        {
            var brands = new List<int>()
            {
                brandId
            };
            return this.DisplayDialog(licensePath, brands, productIds);
        }

        /// <summary>
        ///  This is the main call used to determine if a license is needed or validate a current one.  
        ///  Will be called by the InFocus module in the main application.
        /// </summary>
        /// <param name="licensePath">
        /// The full path to a license file. If this is empty or the file does not exist, the licensing dialog will be displayed.
        /// </param>
        /// <param name="brandIds">
        /// The brand ID's to check for.
        /// </param>
        /// <param name="productIds">
        /// The product ID's to check for.
        /// </param>
        public string DisplayDialog(string licensePath, IEnumerable<int> brandIds, IEnumerable<int> productIds)
        {
            // Always reinitializes from licensePath before showing the dialog modally. Shown then
            // revalidates and may open the GUI dialog.
            if(this.FileExistsWithLicenseVersionMismatch(licensePath, brandIds, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brandIds, productIds);
            }

            this.ShowDialog();
            // Returns the data file path as it stands after the dialog closes, which may have
            // changed through a file load or UpdateLicenseManagerPaths. Null becomes an empty
            // string.
            return !String.IsNullOrEmpty(LicenseSettings.GetDataFilePath()) ? LicenseSettings.GetDataFilePath() : string.Empty;
        }

        /// <summary>
        /// Returns the SOLRAVIK feature enabled.
        /// </summary>
        /// <param name="licensePath">
        /// The license path.
        /// </param>
        /// <param name="brand">
        /// The brand.
        /// </param>
        /// <param name="productIds">
        /// The product ids.
        /// </param>
        /// <param name="featureId">
        /// The feature id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsSOLRAVIKFeatureEnabled(string licensePath, int brand, IEnumerable<int> productIds, int featureId)
        {
            var brands = new List<int>()
            {
                brand
            };
            return this.IsSOLRAVIKFeatureEnabled(licensePath, brands, productIds, featureId);
        }

        /// <summary>
        /// Returns the SOLRAVIK feature enabled.
        /// </summary>
        /// <param name="licensePath">
        /// The license path.
        /// </param>
        /// <param name="brands">
        /// The brands.
        /// </param>
        /// <param name="productIds">
        /// The product ids.
        /// </param>
        /// <param name="featureId">
        /// The feature id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsSOLRAVIKFeatureEnabled(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds, int featureId)
        {
            // featureId is passed straight through as the selector for DACR. Only 0 (DACR flag), 2
            // (control) and 5 (supplementary traffic) can produce 1, and any other id yields
            // false.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.DACR, licensePath, brands, productIds, featureId) == 1;
        }

        /// <summary>
        /// This method is now obsolete.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brand"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public int ReadNumberOfRCAllowed(string licensePath, int brand, IEnumerable<int> productIds)
        {
            // The -1 selector is ignored for non-DACR features. The count comes directly from the
            // parser, or 0 when the license is invalid.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.RemoteClientAllowed, licensePath, brand, productIds, -1);
        }

        /// <summary>
        /// This method is now obsolete.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brands"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public int ReadNumberOfRCAllowed(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // Same lookup as the single-brand overload, with the caller's brand list used as is.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.RemoteClientAllowed, licensePath, brands, productIds, -1);
        }

        /// <summary>
        /// This method is now obsolete.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brand"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public int ReadNumberOf3RDPartiesAllowed(string licensePath, int brand, IEnumerable<int> productIds)
        {
            // Reads ThirdPartyClientAllowed from the parser. The result is 0 when the license is
            // invalid or no parser exists.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.ThirdPartyClientAllowed, licensePath, brand, productIds, -1);
        }

        /// <summary>
        /// This method is now obsolete.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brands"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public int ReadNumberOf3RDPartiesAllowed(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // Same lookup as the single-brand overload, with the caller's brand list used as is.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.ThirdPartyClientAllowed, licensePath, brands, productIds, -1);
        }

        /// <summary>
        /// Returns mobile connections.
        /// </summary>
        /// <param name="licensePath">
        /// The license path.
        /// </param>
        /// <param name="brand">
        /// The brand.
        /// </param>
        /// <param name="productIds">
        /// The product ids.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int ReadNumberOfMobileConnections(string licensePath, int brand, IEnumerable<int> productIds)
        {
            var brands = new List<int>()
            {
                brand
            };
            // Reads MobileConnectionsAllowed. As with the other counts, 0 means either none
            // allowed or no valid license.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.MobileConnectionsAllowed, licensePath, brands, productIds, -1);
        }

        /// <summary>
        /// Returns mobile connections.
        /// </summary>
        /// <param name="licensePath">
        /// The license path.
        /// </param>
        /// <param name="brands">
        /// The brands.
        /// </param>
        /// <param name="productIds">
        /// The product ids.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int ReadNumberOfMobileConnections(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // Same lookup as the single-brand overload, with the caller's brand list used as is.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.MobileConnectionsAllowed, licensePath, brands, productIds, -1);
        }

        /// <summary>
        /// Reads a the SOLRAVIK version
        /// </summary>
        /// <param name="licensePath">
        /// The license path.
        /// </param>
        /// <param name="brand">
        /// The brand.
        /// </param>
        /// <param name="productIds">
        /// The product ids.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string ReadSOLRAVIKVersion(string licensePath, int brand, IEnumerable<int> productIds)
        {
            var brands = new List<int>()
            {
                brand
            };
            // Delegates to the list overload, which rebuilds the licensing objects before reading
            // the version.
            return this.ReadSOLRAVIKVersion(licensePath, brands, productIds);
        }

        /// <summary>
        /// Reads a the SOLRAVIK version
        /// </summary>
        /// <param name="licensePath">
        /// The license path.
        /// </param>
        /// <param name="brands">
        /// The brands.
        /// </param>
        /// <param name="productIds">
        /// The product ids.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string ReadSOLRAVIKVersion(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // Stays empty when the license is invalid, when there is no parser, or when the
            // parser's SOLRAVIKVersion is null or empty. Callers cannot tell these cases apart.
            string returnValue = string.Empty;
            if (this.FileExistsWithLicenseVersionMismatch(licensePath, brands, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brands, productIds);
            }

            if (this.m_License != null && this.m_bLicenseValid)
            {
                var currentcustomPropertiesParser = this.m_License.CustomParametersParser;
                if ((currentcustomPropertiesParser != null) && !string.IsNullOrEmpty(currentcustomPropertiesParser.SOLRAVIKVersion))
                {
                    returnValue = currentcustomPropertiesParser.SOLRAVIKVersion;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Checks the license with respect to SMA.  Please refer to the GetSMADetails method in the ISoftwareLicense.cs file.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brand"></param>
        /// <param name="productIds"></param>
        /// <returns>NULL if there are no SMA keys in the license*</returns>
        public SMADetails GetSMADetails(string licensePath, int brand, IEnumerable<int> productIds)
        {
            // Wraps the brand in an array rather than a list. The list overload accepts any
            // sequence.
            return this.GetSMADetails(licensePath, new int[] { brand }, productIds);
        }

        /// <summary>
        /// Gets the SMA details for the license.
        /// </summary>
        /// <param name="licensePath">
        /// The license path.
        /// </param>
        /// <param name="brands">
        /// The brands.
        /// </param>
        /// <param name="productIds">
        /// The product ids.
        /// </param>
        /// <returns>
        /// The SMADetails.
        /// </returns>
        public SMADetails GetSMADetails(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // Compared against SMAActive, which is checked for null below. A null value means the
            // license carries no SMA keys.
            const bool ActiveSMA = true;
            // Returned as built, with its default field values, when the license is invalid, there
            // is no parser, or SMAActive is null. Callers therefore receive an object in every
            // case.
            SMADetails smaDetails = new SMADetails();
            
            if (this.FileExistsWithLicenseVersionMismatch(licensePath, brands, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brands, productIds);
            }

            if (this.m_License != null && this.m_bLicenseValid)
            {
                var customPropertiesParser = this.m_License.CustomParametersParser;
                if (customPropertiesParser != null && customPropertiesParser.SMAActive != null)
                {
                    // Once SMA keys exist, the default is inactive. Only a true flag together with
                    // a non-empty end date can move the state to active.
                    smaDetails.State = SMAState.InactiveSMA;

                    if (customPropertiesParser.SMAActive == ActiveSMA && !string.IsNullOrEmpty(customPropertiesParser.SMAEndDate))
                    {
                        smaDetails.State = SMAState.ActiveSMA;

                        try
                        {
                            // The parsed end date is converted to UTC and one day is added, so the
                            // whole end day counts as covered. If 36 hours remain against UtcNow,
                            // the state stays active and TimeUntilExpiration is 36 hours; at zero
                            // or less it becomes inactive with TimeUntilExpiration set to zero.
                            smaDetails.EndDate = DateTime.Parse(customPropertiesParser.SMAEndDate).ToUniversalTime() + TimeSpan.FromDays(1.0);
                            var timeSpan = smaDetails.EndDate - DateTime.UtcNow;
                            smaDetails.State = timeSpan > TimeSpan.Zero ? SMAState.ActiveSMA : SMAState.InactiveSMA;
                            smaDetails.TimeUntilExpiration = smaDetails.State == SMAState.ActiveSMA ? timeSpan : TimeSpan.Zero;
                        }
                        catch(ArgumentNullException)
                        {
                            // A null or unparsable end date marks the agreement inactive with
                            // DateTime.MinValue and a -1 day span. That span separates the
                            // bad-date case from a merely expired agreement, whose span is zero.
                            smaDetails.State = SMAState.InactiveSMA;
                            smaDetails.EndDate = DateTime.MinValue;
                            smaDetails.TimeUntilExpiration = TimeSpan.FromDays(-1.0);
                        }
                        catch(FormatException)
                        {
                            smaDetails.State = SMAState.InactiveSMA;
                            smaDetails.EndDate = DateTime.MinValue;
                            smaDetails.TimeUntilExpiration = TimeSpan.FromDays(-1.0);
                        }
                    }
                }
            }

            return smaDetails;
        }

        /// <summary>
        /// Checks if the basic controls can be used in SOLRAVIK.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brand"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public bool IsBasicControlEnabled(string licensePath, int brand, IEnumerable<int> productIds)
        {
            // The ControlEnabled selector reads the parser's ControlEnabled flag, so the result is
            // true only for a valid license with control enabled.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.DACR, licensePath, brand, productIds, (int)SOLRAVIKFeature.ControlEnabled) == 1;
        }

        /// <summary>
        /// Checks if the basic controls can be used in SOLRAVIK.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brands"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public bool IsBasicControlEnabled(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // Same ControlEnabled lookup as the single-brand overload.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.DACR, licensePath, brands, productIds, (int)SOLRAVIKFeature.ControlEnabled) == 1;
        }

        /// <summary>
        /// Gets the current product's Id( aka SOLRAVIK, Program mode, RC Standard) for a given license file.  
        /// </summary>
        /// <param name="productIds"> All of the product/license Ids that correspond to a brand/model. ie: if the brand is TWX and the product being used is SOLRAVIK, then the
        /// value of this parameter should be {32,156,157} </param>
        /// <param name="licensePath"> The file path for the license </param>
        /// <param name="brand"> Brand Id, ie a specific model id of a panel or TWX version ( V2.34)</param>
        /// <returns>0 for invalid license or 157 - for SOLRAVIK...</returns>
        public int GetCurrentProductId(string licensePath, int brand, IEnumerable<int> productIds)
        {
            var brands = new List<int>()
            {
                brand
            };
            return this.GetCurrentProductId(licensePath, brands, productIds);
        }

        /// <summary>
        /// Returns 0 for an invalid license or when the manager has no Product. Otherwise it
        /// returns the product id the loaded license was issued for, which is not necessarily one
        /// of the ids passed in.
        /// </summary>
        public int GetCurrentProductId(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            int returnValue = 0;
            if (this.FileExistsWithLicenseVersionMismatch(licensePath, brands, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brands, productIds);
            }
            // Product is null-checked because a manager can exist with no product attached.
            // Reading ProductID without the check would throw.
            if (this.m_License != null && this.m_bLicenseValid && this.m_License.Product != null)
                returnValue = this.m_License.Product.ProductID;
            return returnValue;
        }

        public int GetSOLRAVIKSerialNumber(string licensePath, int brand, IEnumerable<int> productIds)
        {
            // Reads the parser's SerialNumber through the shared lookup. GetSerialNumber reaches
            // the same field directly.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.SerialNumber, licensePath, brand, productIds, -1);
        }

        public int GetSOLRAVIKSerialNumber(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // Same SerialNumber lookup as the single-brand overload.
            return this.GetLicenseInfoValue(SOLRAVIKFeature.SerialNumber, licensePath, brands, productIds, -1);
        }

        /// <summary>
        /// Determines if the license is covered under time limited license.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brand"></param>
        /// <param name="productIds"></param>
        /// <returns>True if the license is covered under time limited</returns>
        public bool IsTimeLimitedWarning(string licensePath, int brand, IEnumerable<int> productIds)
        {
            var brands = new List<int>()
            {
                brand
            };
            // Delegates to the list overload, which rebuilds the licensing objects before checking
            // the warning.
            return this.IsTimeLimitedWarning(licensePath, brands, productIds);
        }

        /// <summary>
        /// Determines if the license is covered under time limited license.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brands"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public bool IsTimeLimitedWarning(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // Reports IsTimeLimitedWarningDue only for a valid license. An invalid or expired one
            // returns false, not a warning.
            bool returnValue = false;
            if (this.FileExistsWithLicenseVersionMismatch(licensePath, brands, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brands, productIds);
            }
            if (this.m_License != null && this.m_bLicenseValid)
            {
                returnValue = this.m_License.IsTimeLimitedWarningDue();
            }
            return returnValue;
        }

        /// <summary>
        /// Format feature codes string.
        /// </summary>
        /// <param name="licensePath">
        /// The license path.
        /// </param>
        /// <param name="brand">
        /// The brand.
        /// </param>
        /// <param name="productIds">
        /// The product ids.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string FormatFeatureCodes(string licensePath, int brand, IEnumerable<int> productIds)
        {
            var brands = new List<int>()
            {
                brand
            };
            return this.FormatFeatureCodes(licensePath, brands, productIds);
        }

        /// <summary>
        /// Format feature codes string.
        /// </summary>
        /// <param name="licensePath">
        /// The license path.
        /// </param>
        /// <param name="brands">
        /// The brands.
        /// </param>
        /// <param name="productIds">
        /// The product ids.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string FormatFeatureCodes(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // For a valid license, builds six comma-terminated fields: version, DACR,
            // supplementary traffic, remote clients, third-party clients and control. For example
            // version V, DACR on, traffic off, 4 remote, 2 third-party and control on gives
            // "V,1,0,4,2,1,". An invalid license gives an empty string.
            string returnValue = string.Empty;
            if (this.FileExistsWithLicenseVersionMismatch(licensePath, brands, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brands, productIds);
            }
            if (this.m_License != null && this.m_bLicenseValid)
            {
                // Each field query below rebuilds the licensing objects again, so one call reloads
                // the license seven times in all. Every field reads the state left by its own
                // reload.
                returnValue += this.ReadSOLRAVIKVersion(licensePath, brands, productIds);
                returnValue += ",";
                returnValue += this.GetLicenseInfoValue(SOLRAVIKFeature.DACR, licensePath, brands, productIds, (int)SOLRAVIKFeature.DACR);
                returnValue += ",";
                returnValue += this.GetLicenseInfoValue(SOLRAVIKFeature.DACR, licensePath, brands, productIds, (int)SOLRAVIKFeature.SuppTraffic);
                returnValue += ",";
                returnValue += this.GetLicenseInfoValue(SOLRAVIKFeature.RemoteClientAllowed, licensePath, brands, productIds, -1);
                returnValue += ",";
                returnValue += this.GetLicenseInfoValue(SOLRAVIKFeature.ThirdPartyClientAllowed, licensePath, brands, productIds, -1);
                returnValue += ",";
                returnValue += this.GetLicenseInfoValue(SOLRAVIKFeature.DACR, licensePath, brands, productIds, (int)SOLRAVIKFeature.ControlEnabled);
                returnValue += ",";
            }

            return returnValue;
        }

        /// <summary>
        /// Maps program feature ids to parser flags: 0 and 3 through 11 each read one flag. Ids 1,
        /// 2 and anything unknown fall to the default and return false, as does an invalid license.
        /// </summary>
        public bool ProgIsFeatureEnabled(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds, int featureId)
        {
            bool returnValue = false;
            if (this.FileExistsWithLicenseVersionMismatch(licensePath, brands, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brands, productIds);
            }
            if (this.m_License != null && this.m_bLicenseValid)
            {
                // Reads the parser property once into a local, so every case below uses the same
                // parser instance.
                if (this.m_License.CustomParametersParser != null)
                {
                    var licenseValues = this.m_License.CustomParametersParser;
                    if(licenseValues != null)
                    {
                        switch (featureId)
                        {
                            case (int)ProgFeature.FullFunction:
                                returnValue = licenseValues.ProgFullFunction;
                                break;

                            case (int)ProgFeature.PortVector:
                                returnValue = licenseValues.ProgPortVector;
                                break;

                            case (int)ProgFeature.Operators:
                                returnValue = licenseValues.ProgOperators;
                                break;

                            case (int)ProgFeature.SMPL:
                                returnValue = licenseValues.ProgSMPL;
                                break;

                            case (int)ProgFeature.WalkTest:
                                returnValue = licenseValues.ProgWalkTest;
                                break;

                            case (int)ProgFeature.Passcode:
                                returnValue = licenseValues.ProgPasscode;
                                break;

                            case (int)ProgFeature.JobSpecific:
                                returnValue = licenseValues.ProgJobSpecific;
                                break;

                            case (int)ProgFeature.AudioRecord:
                                returnValue = licenseValues.ProgAudioRecord;
                                break;

                            case (int)ProgFeature.RestrictUser:
                                returnValue = licenseValues.ProgRestrictUser;
                                break;

                            case (int)ProgFeature.CustomLabelEdit:
                                returnValue = licenseValues.ProgCustomLabelEdit;
                                break;

                            default:
                                returnValue = false;
                                break;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns GetXmlIntValue from the manager for a valid license, and 0 otherwise. Unlike the
        /// other getters, it does not check the parser.
        /// </summary>
        public int GetJobType(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            int returnValue = 0;
            if (this.FileExistsWithLicenseVersionMismatch(licensePath, brands, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brands, productIds);
            }
            if (this.m_License != null && this.m_bLicenseValid)
            {
                returnValue = this.m_License.GetXmlIntValue();
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the current license's serial number.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brands"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public int GetSerialNumber(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // Reads SerialNumber directly from the parser for a valid license. 0 is returned when
            // the license is invalid or no parser exists.
            int serialNumber = 0;
            if (this.FileExistsWithLicenseVersionMismatch(licensePath, brands, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brands, productIds);
            }

            if (this.m_License != null && this.m_bLicenseValid && this.m_License.CustomParametersParser != null)
            {
                serialNumber = this.m_License.CustomParametersParser.SerialNumber;
            }

            return serialNumber;
        }

        /// <summary>
        /// Returns the license ID of the License File.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brand"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public int GetCurrentLicenseId(string licensePath, int brand, IEnumerable<int> productIds)
        {
            var brands = new List<int>()
            {
                brand
            };
            return this.GetCurrentLicenseId(licensePath, brands, productIds);
        }

        /// <summary>
        /// Returns the license ID of the License File.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brands"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        public int GetCurrentLicenseId(string licensePath, IEnumerable<int> brands, IEnumerable<int> productIds)
        {
            // Returns the manager's LicenseID for a valid license. 0 is returned otherwise, so
            // callers cannot tell an invalid license from an id of zero.
            int returnValue = 0;
            if (this.FileExistsWithLicenseVersionMismatch(licensePath, brands, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brands, productIds);
            }
            if (this.m_License != null && this.m_bLicenseValid)
            {
                returnValue = this.m_License.LicenseID;
            }
            return returnValue;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event that is triggered when user selects the "Close" button on the licensing dialog box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCloseDialog(object sender, EventArgs e)
        {
            // Closing the form raises FormClosing, whose handler is OnFormClosed.
            this.Close();
        }

        /// <summary>
        /// Bound to FormClosing in the designer. It only calls SoftwareLicenseManager.NoOperation
        /// and never cancels the close.
        /// </summary>
        private void OnFormClosed(object sender, FormClosingEventArgs e)
        {
            SoftwareLicenseManager.NoOperation();
        }

        /// <summary>
        /// Occurs when the form is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoadForm(object sender, EventArgs e)
        {
            // Runs on Load, before Shown. It needs m_License to exist already, so licensing
            // objects must have been initialized before ShowDialog. A pending
            // ErrorNeedWriteLicense is reported in a right-aligned warning box with its number and
            // text.
            if (this.m_License.LastError.ErrorNumber == ErrorNeedWriteLicense)
            {
                MessageBox.Show(
                        SoftwareLicensingResources.LicenseStatus[Constants.PROMPT_LICENSEWARNINGCAPTION] + @" " + @"Error: " + this.m_License.LastError.ErrorNumber + @" " + this.m_License.LastError.ErrorString,
                        SoftwareLicensingResources.LicenseStatus[Constants.PROMPT_LICENSEWARNINGCAPTION],
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.RightAlign);
            }

            // Non-administrators skip the GUI's startup dialog entirely. The form itself still
            // opens, with the update and load buttons disabled.
            if (this.IsUserElevated())
            {
                this.m_LicenseManagerGUI.ShowDialog(LicensingGuiDialog.Startup);
            }
        }

        /// <summary>
        /// Occurs when license form's shown event is triggered.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnShown(object sender, EventArgs e)
        {
            // Refreshes labels, paths and the parser first, so the GUI dialog opened below sees
            // the current status entries.
            this.UpdateLicenseManager();

            // If application is not licensed and license didn't expire then the application is running unlicensed. Force the dialog to appear so the user knows that
            // he/she is running unlicened
            if (!this.m_bLicenseValid || this.m_License.GetLicenseType() == LicenseType.Unlicensed || (this.m_bLicenseValid && this.m_License.IsTimeLimitedWarningDue()) ||
                File.Exists(LicenseSettings.GetUserDataFilePath()))
            {
                if (this.IsUserElevated())
                {
                    this.m_LicenseManagerGUI.ShowDialog(LicensingGuiDialog.Default, this, FormStartPosition.CenterParent);
                }
            }
        }

        /// <summary>
        /// Start method of the license manager.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void license_Start(object sender, EventArgs e)
        {
            // Wired to the update button, which is enabled only for administrators.
            this.ValidateLicense();
        }

        /// <summary>
        /// Occurs when user selects a manual request file to be loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_LicenseManagerGUI_ManualActionLoadRequested(object sender, ManualActionLoadRequestedEventArgs e)
        {
            // Fills the GUI's load request with the manual action data read by the manager helper.
            // Where the data comes from is up to that helper.
            e.Contents = SoftwareLicenseManager.ReadManualActionData();
        }

        /// <summary>
        /// Used after the user picks a license file. It rebuilds the manager from the GUI, reloads,
        /// and refreshes the display. Unlike InitializeLicensingObjects, it does not reset ids,
        /// endpoints or event handlers, so the earlier wiring stays in place.
        /// </summary>
        private void InitializeLicensingObjectsInternal()
        {
            // Create the License Manager Object.
            this.m_License = SoftwareLicenseManager.CreateFromGui(this.m_LicenseManagerGUI);
            this.m_LicenseManagerGUI.ApplicationLicense = this.m_License;

            this.m_bLicenseValid = this.m_License.LoadAndValidateLicense();
            this.UpdateLicenseManager();

            // An evaluation option whose first user-defined date is still DateTime.MinValue is
            // revalidated right away. This may open the GUI dialog for an administrator.
            if (this.m_License.ProductOption.OptionType == LicenseProductOption.ProductOptionType.Evaluation
                && this.m_License.GetUserDefinedDate1() == DateTime.MinValue)
            {
                this.ValidateLicense();
            }
        }

        /// <summary>
        /// Occurs when a manual request file is being saved.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_LicenseManagerGUI_ManualActionSaveRequested(object sender, ManualActionSaveRequestedEventArgs e)
        {
            // Hands the GUI's manual request contents to the manager helper for writing. Saving
            // manual requests needs elevated rights, and elevation also gates the buttons that
            // lead here.
            SoftwareLicenseManager.WriteManualActionData(e.Contents);
        }

        /// <summary>
        /// Occurs when a management action is saved..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void license_LicenseManagementActionComplete(object sender, LicenseManagementActionCompleteEventArgs e)
        {
            // The helper may replace the manager, the GUI reference and the event args, and it
            // sets validity through its out parameter. The timer reset and display refresh must
            // follow it so both reflect the new state.
            SoftwareLicenseManager.ProcessActionComplete(ref this.m_License, ref this.m_LicenseManagerGUI, ref e, out this.m_bLicenseValid);
            this.m_TimeLastErrorLogged = DateTime.Now;
            this.UpdateLicenseManager();
        }

        /// <summary>
        /// Updates the paths for the license manager.
        /// </summary>
        private void UpdateLicenseManagerPaths()
        {
            // Moves the data path off the unlicensed placeholder once a license identifies its
            // product and option. For product P and option Q, the new path is the base directory
            // plus P_Q and the license extension. The option and product names are also stored in
            // LicenseSettings.
            string unlicensedFile = Path.Combine(LicenseSettings.GetBaseDirectory(), Constants.sUnlicensedLicense);
            if ((LicenseSettings.GetDataFilePath().Equals(unlicensedFile)) && !string.IsNullOrEmpty(this.m_License.ProductOption.OptionName) && !string.IsNullOrEmpty(this.m_License.Product.ProductName))
            {
                LicenseSettings.SetConfigValue(this.m_License.ProductOption.OptionName);
                LicenseSettings.SetLastLoadedKey(this.m_License.Product.ProductName);
                LicenseSettings.SetDataFilePath(Path.Combine(LicenseSettings.GetBaseDirectory(), LicenseSettings.GetLastLoadedKey() + @"_" + LicenseSettings.GetConfigValue() + Constants.m_sLicenseFileExtension));
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Determines whether the licensing objects have to be initialized before the license is read.
        /// </summary>
        /// <param name="licensePath"></param>
        /// <param name="brandIds"></param>
        /// <param name="productIds"></param>
        /// <returns></returns>
        private bool FileExistsWithLicenseVersionMismatch(string licensePath, IEnumerable<int> brandIds, IEnumerable<int> productIds)
        {
            // Always true, so every caller reinitializes the licensing objects and reloads the
            // license before reading anything.
            return true;
        }

        /// <summary>
        /// Reads a value from the license's custom parameters for a single brand.
        /// </summary>
        /// <param name="valueType"></param>
        /// <param name="licensePath"></param>
        /// <param name="brand"></param>
        /// <param name="productIds"></param>
        /// <param name="featureId"></param>
        /// <returns></returns>
        private int GetLicenseInfoValue(SOLRAVIKFeature valueType, string licensePath,
            int brand, IEnumerable<int> productIds, int featureId)
        {
            // Wraps the brand in a list and delegates, so callers with a single brand share the
            // list overload's lookup.
            var brands = new List<int>()
            {
                brand
            };
            return this.GetLicenseInfoValue(valueType, licensePath, brands, productIds, featureId);
        }

        /// <summary>
        /// Reads a value from the license's custom parameters.
        /// </summary>
        /// <param name="valueType"></param>
        /// <param name="licensePath"></param>
        /// <param name="brands"></param>
        /// <param name="productIds"></param>
        /// <param name="featureId"></param>
        /// <returns></returns>
        private int GetLicenseInfoValue(SOLRAVIKFeature valueType, string licensePath,
            IEnumerable<int> brands, IEnumerable<int> productIds, int featureId)
        {
            // 0 is the fallback for an invalid license, a missing parser, an unknown feature, or a
            // DACR selector other than 0, 2 or 5. Boolean flags are reported as 1 or 0.
            int returnValue = 0;
            if (this.FileExistsWithLicenseVersionMismatch(licensePath, brands, productIds))
            {
                this.InitializeLicensingObjects(licensePath, brands, productIds);
            }
            if (this.m_License != null && this.m_bLicenseValid)
            {
                var customPropertiesParser = this.m_License.CustomParametersParser;
                if (customPropertiesParser != null)
                {
                    switch (valueType)
                    {
                        case SOLRAVIKFeature.DACR:                            
                            // For DACR, featureId chooses the flag: 0 gives DACR itself, 2
                            // gives ControlEnabled and 5 gives SuppTrafficEnabled. For example,
                            // selector 5 with traffic enabled returns 1, while selector 3 returns
                            // 0.
                            if (featureId == (int)SOLRAVIKFeature.DACR)
                                returnValue = customPropertiesParser.DACR ? 1 : 0;
                            else if (featureId == (int)SOLRAVIKFeature.ControlEnabled)
                                returnValue = customPropertiesParser.ControlEnabled ? 1 : 0;
                            else if (featureId == (int)SOLRAVIKFeature.SuppTraffic)
                                returnValue = customPropertiesParser.SuppTrafficEnabled ? 1 : 0;
                            break;
                        
                        case SOLRAVIKFeature.RemoteClientAllowed:
                            returnValue = customPropertiesParser.RemoteClientAllowed;
                            break;
                        
                        case SOLRAVIKFeature.ThirdPartyClientAllowed:
                            returnValue = customPropertiesParser.ThirdPartyClientAllowed;
                            break;

                        case SOLRAVIKFeature.SerialNumber:
                            returnValue = customPropertiesParser.SerialNumber;
                            break;
                        
                        case SOLRAVIKFeature.MobileConnectionsAllowed:
                            returnValue = customPropertiesParser.MobileConnectionsAllowed;
                            break;

                        default:
                            break;
                    }
                }
            }

            return returnValue;
        }
        
        /// <summary>
        /// An author-key error other than 0 or ErrorNeedWriteLicense is copied onto the license and
        /// validity is left as it was. Otherwise, once the threshold since m_TimeLastErrorLogged
        /// has passed, the license is marked invalid with ErrorNoLicenseLoaded. Within the
        /// threshold, it is revalidated unless the last error is ErrorSkipReload.
        /// </summary>
        private void ValidateLicense()
        {
            // License file contains errors
            if (LicenseSettings.CreateAuthorKey().LastError.ErrorNumber != 0 && LicenseSettings.CreateAuthorKey().LastError.ErrorNumber != ErrorNeedWriteLicense)
            {
                this.m_License.LastError = LicenseSettings.CreateAuthorKey().LastError;
            }
            else
            {
                // See if the threshold has passed since the last message was displayed
                bool bPrintErrorMsg = SoftwareLicenseManager.IsDateOlderThanThreshold(this.m_TimeLastErrorLogged);

                // If the threshold has passed then re-initialize the last error message
                if (bPrintErrorMsg)
                {
                    this.m_bLicenseValid = false;
                    this.m_License.LastError = new LicenseError(ErrorNoLicenseLoaded);
                }

                // Otherwise validate the license again.
                else
                {
                    // Timer has not expired and we have been called by client twice so skip reload
                    if (this.m_License.LastError.ErrorNumber != ErrorSkipReload)
                    {
                        // Only a real revalidation restarts the threshold window. The invalidating
                        // branch leaves the timestamp as it was.
                        this.m_bLicenseValid = this.m_License.ValidateLicense();
                        this.m_TimeLastErrorLogged = DateTime.Now;
                    }
                }
            }

            // Refreshes the display whatever branch ran, so the labels always match the current
            // validity and error.
            this.UpdateLicenseManager();

            // Opens the GUI dialog after every update press, but only for administrators.
            if (this.IsUserElevated())
            {
                this.m_LicenseManagerGUI.ShowDialog(LicensingGuiDialog.Default, this, FormStartPosition.CenterParent);
            }
        }
        
        /// <summary>
        /// Updates the license information.
        /// </summary>
        private void UpdateLicenseManager()
        {
            // Order matters. Status text and labels come first. The path update follows and needs
            // m_License.Product and ProductOption to be non-null. The status entries and parser
            // are rebuilt last, so the parser matches m_bLicenseValid for the queries.
            string sLicenseStatus, sPackageType, sLicenseEndDate, sOptionInfo, sNumericalSerial;

            // Update corresponding license information
            this.m_License.GetLicenseStatusText(this.m_bLicenseValid, out sLicenseStatus, out sPackageType, out sLicenseEndDate, out sOptionInfo, out sNumericalSerial);
            this.DisplayLicenseInformation(sLicenseStatus, sPackageType, sLicenseEndDate, sOptionInfo, sNumericalSerial);

            // Update directory paths
            this.UpdateLicenseManagerPaths();

            this.m_License.PopulateLicenseStatusEntries(this.m_bLicenseValid, this.m_LicenseManagerGUI);
            // Every query reads this parser, so until this runs it reflects whatever validity held
            // when it was last built.
            this.m_License.CustomParametersParser = this.m_License.CreateCustomParametersParser(this.m_bLicenseValid);
        }

        /// <summary>
        /// Shows the license information on the form.
        /// </summary>
        /// <param name="licenseStatus"></param>
        /// <param name="packageType"></param>
        /// <param name="licenseEndDate"></param>
        /// <param name="productInfo"></param>
        /// <param name="numericalSerial"></param>
        private void DisplayLicenseInformation(string licenseStatus, string packageType, string licenseEndDate, string productInfo, string numericalSerial)
        {
            // All value and caption labels are hidden first, so a value left empty on this call
            // does not leave the previous call's text showing.
            this.m_TSLicenseEndDateLabel.Visible = false;
            this.m_TSSoftwareVariantLabel.Visible = false;
            this.m_LicenseStatusLabel.Visible = false;

            this.m_Product_PropertiesInfLabel.Visible = false;
            this.m_LicenseNumericalSerialNumberLabel.Visible = false;
            this.m_LD_LicenseEndDateLabel.Visible = false;

            // The status line is always written, even when empty. Each other value shows only when
            // non-empty, together with its caption label.
            this.m_LicenseInfoLabel.Text = licenseStatus;
            if (!string.IsNullOrEmpty(packageType))
            {
                // The package type goes in the variant label, and its caption is the label named
                // for the end date, whose text is the software-variant resource.
                this.m_TSLicenseEndDateLabel.Visible = true;
                this.m_TSSoftwareVariantLabel.Visible = true;
                this.m_TSSoftwareVariantLabel.Text = packageType;
            }

            if (!string.IsNullOrEmpty(licenseEndDate))
            {
                // The end date goes in the product-properties value label, and its caption is the
                // label named for license status.
                this.m_LicenseStatusLabel.Visible = true;
                this.m_Product_PropertiesInfLabel.Visible = true;
                this.m_Product_PropertiesInfLabel.Text = licenseEndDate;
            }

            if (!string.IsNullOrEmpty(productInfo))
            {
                this.m_LicenseNumericalSerialNumberLabel.Visible = true;
                this.m_LicenseNumericalSerialNumberLabel.Text = productInfo;
            }

            if (!string.IsNullOrEmpty(numericalSerial))
            {
                this.m_LD_LicenseEndDateLabel.Visible = true;
                this.m_LD_LicenseEndDateLabel.Text = numericalSerial;
            }
        }

        /// <summary>
        /// Loads and validates the stored license. ErrorSkipReload is cleared after a successful
        /// load, so a later ValidateLicense does not skip revalidation.
        /// </summary>
        void OnStartUp(object sender, EventArgs e)
        {
            this.m_bLicenseValid = this.m_License.LoadAndValidateLicense();
            if (this.m_bLicenseValid && this.m_License.LastError.ErrorNumber == ErrorSkipReload)
            {
                this.m_License.LastError = new LicenseError(0);
            }

            // An invalid evaluation license, when content updates are not supported, has its
            // license file deleted and is then reloaded from scratch. The license file path is
            // preferred, and the data file path is used when it does not exist.
            if (!this.m_bLicenseValid && !SoftwareLicenseManager.SupportsContentUpdate()
                && this.m_License.ProductOption.OptionType == LicenseProductOption.ProductOptionType.Evaluation)
            {
                string licensePath = File.Exists(LicenseSettings.GetLicenseFilePath()) ? LicenseSettings.GetLicenseFilePath() : LicenseSettings.GetDataFilePath();
                try
                {
                    // An IOException during delete or reload is swallowed, which keeps the
                    // validity and manager from the first load.
                    File.Delete(licensePath);

                    // Create the License Manager Object.
                    this.m_License = SoftwareLicenseManager.CreateFromGui(this.m_LicenseManagerGUI);
                    this.m_LicenseManagerGUI.ApplicationLicense = this.m_License;
                    this.m_bLicenseValid = this.m_License.LoadAndValidateLicense();
                }
                catch (IOException)
                {

                }
            }

            // Restarts the threshold window for ValidateLicense at the end of every startup load.
            this.m_TimeLastErrorLogged = DateTime.Now;
        }
        #endregion
    }
}
