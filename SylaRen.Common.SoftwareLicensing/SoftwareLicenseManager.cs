namespace SylaRen.Common.SoftwareLicensing
{
    #region Using Statements

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Security;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using Microsoft.Win32;
    using com.softwarekey.Client.Gui;
    using com.softwarekey.Client.Licensing;
    using com.softwarekey.Client.WebService.XmlLicenseFileService;
    using LicensingResources = SylaRen.Common.SoftwareLicensing.Resources.SoftwareLicensingResources;

    #endregion

    /// <summary>
    /// Extended license class.
    /// </summary>
    public class SoftwareLicenseManager : WritableLicense
    {
        /// <summary>
        /// Specifies the licensing gui.
        /// </summary>
        private LicensingGui licensingGui;

        /// <summary>
        /// The custom parameters parser.
        /// </summary>
        private CustomParametersParser customParametersParser;

        /// <summary>
        /// Initializes a new instance of the SoftwareLicenseManager class.
        /// </summary>
        /// <param name="licensingGui">The licensing gui.</param>
        internal SoftwareLicenseManager(LicensingGui licensingGui)
            : base(LicenseSettings.CreateAuthorKey(), true, true, 0, LicenseSettings.GetAssemblyVersion(), LicenseSettings.CreateSystemIdentifierAlgorithms())
        {         
            this.licensingGui = licensingGui;
            this.ThisListProductId = LicenseSettings.GetPrimaryIds();
            this.ThisListProductBrandId = LicenseSettings.GetSecondaryIds();

            this.ThisRefreshLicenseAttemptFrequency = 5;
            this.ThisTimeLimitedWarningDays = 10;
            this.ThisRefreshLicenseRequireFrequency = 90;
        }

        /// <summary>
        /// Gets the current product id.
        /// </summary>
        public IList<int> ThisListProductId { get; private set; }

        /// <summary>
        /// Gets the current product brand id.
        /// </summary>
        public IList<int> ThisListProductBrandId { get; private set; }

        /// <summary>
        /// Gets or sets the current license refresh attempt frequency.
        /// </summary>
        public int ThisRefreshLicenseAttemptFrequency { get; set; }

        /// <summary>
        /// Gets or sets the current time limited warning days.
        /// </summary>
        public int ThisTimeLimitedWarningDays { get; set; }

        /// <summary>
        /// Gets or sets the current license refresh required frequency.
        /// </summary>
        public int ThisRefreshLicenseRequireFrequency { get; set; }

        /// <summary>
        /// Gets the license custom date parser.
        /// </summary>
        public CustomParametersParser CustomParametersParser
        {
            get
            {
                return this.customParametersParser;
            }

            set
            {
                this.customParametersParser = value;
            }
        }

        /// <summary>
        /// Determines whether new license content is written to the license file path.
        /// </summary>
        /// <returns>Always true.</returns>
        internal static bool SupportsContentUpdate()
        {
            return true;
        }

        /// <summary>
        /// Que to and adjust the time format to local time.
        /// </summary>
        /// <returns>The date time.</returns>
        internal DateTime GetRefreshRequireDate()
        {
            DateTime localSignatureDate = this.SignatureDate.ToLocalTime();

            return localSignatureDate.AddDays(this.ThisRefreshLicenseRequireFrequency);
        }

        /// <summary>
        /// Que and determine when the license will expire.
        /// </summary>
        /// <returns>The refresh date time.</returns>
        internal TimeSpan GetTimeUntilRefreshRequired()
        {
            // Get refresh date time for local time zone.
            DateTime refreshDate = this.GetRefreshRequireDate();

            // Get time span between current date time and refresh date.
            return refreshDate.Subtract(DateTime.Now.Date);
        }

        /// <summary>
        /// Que and determine the days until refresh.
        /// </summary>
        /// <returns>String value with the amount of days left.</returns>
        internal string GetDaysUntilRefreshRequired()
        {
            TimeSpan refreshInterval = this.GetTimeUntilRefreshRequired();

            int totalDays = (int)refreshInterval.TotalDays;

            return totalDays.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Que and determine the lincese type.
        /// </summary>
        /// <returns>The license type value.</returns>
        internal LicenseType GetLicenseType()
        {
            return SoftwareLicenseManager.GetLicenseTypeFromTrigger(this);
        }
        
        /// <summary>
        /// Determins if the license must be refreshed based on the refresh attempt frequency and require refresh frequency.
        /// </summary>
        /// <returns>True if the license needs to be refreshed, otherwise false.</returns>
        internal bool IsRefreshRequired()
        {
            bool licenseNeedsToBeRefreshed = false;

            TimeSpan timePassedSinceRefresh = DateTime.Now.Subtract(this.SignatureDate.ToLocalTime());

            if (LicenseSettings.ShouldUseOfflineMode() ||
                (this.ThisRefreshLicenseAttemptFrequency > 0 &&
                timePassedSinceRefresh.TotalDays > this.ThisRefreshLicenseAttemptFrequency) ||
                (this.ThisRefreshLicenseRequireFrequency > 0 &&
                timePassedSinceRefresh.TotalDays > this.ThisRefreshLicenseRequireFrequency))
            {
                licenseNeedsToBeRefreshed = true;
            }

            return licenseNeedsToBeRefreshed;
        }

        /// <summary>
        /// Que and determine if refresh license is required.
        /// </summary>
        /// <returns>True if license refresh is required, otherwise false.</returns>
        internal bool IsRefreshRequireExceeded()
        {
            TimeSpan timePassedSinceRefresh = DateTime.Now.Subtract(this.SignatureDate.ToLocalTime());

            bool isRefreshLicenseRequired = LicenseSettings.ShouldUseOfflineMode() ||
                (this.ThisRefreshLicenseRequireFrequency > 0 &&
                timePassedSinceRefresh.TotalDays > this.ThisRefreshLicenseRequireFrequency);

            return isRefreshLicenseRequired;
        }

        /// <summary>
        /// Que and determine if refresh license warning.
        /// </summary>
        /// <returns>True if license refresh is required warning, otherwise false.</returns>
        internal bool IsTimeLimitedWarningDue()
        {
            // False if customer warning days frequency is less or equal zero.
            if (this.ThisTimeLimitedWarningDays <= 0)
            {
                return false;
            }
            else
            {
                // Get warning result value.
                return (this.ThisTimeLimitedWarningDays > 0) && this.GetTimeUntilRefreshRequired().TotalDays > 0 &&
                    (this.GetTimeUntilRefreshRequired().TotalDays < this.ThisTimeLimitedWarningDays);
            }
        }

        /// <summary>
        /// Que and determine effective date.
        /// </summary>
        /// <returns>DateTime value.</returns>
        internal DateTime GetUserDefinedDate1()
        {
            return this.UserDefinedDate1;
        }

        /// <summary>
        /// Set the effective date value.
        /// </summary>
        /// <param name="value">DateTime value.</param>
        internal void SetUserDefinedDate1(DateTime value)
        {
            this.UserDefinedDate1 = value;
        }

        /// <summary>
        /// Encrypts a string using AES (Rijndael)
        /// </summary>
        /// <param name="data">Clear text as the string input</param>
        /// <returns>Cyphtertext as the string output</returns>
        public static string EncryptManualActionData(string data)
        {
            string cypherText = string.Empty;

            RijndaelManaged cryptoProvider = null;

            CryptoStream cs;
            byte[] bdata;

            try
            {
                // convert clear text to a byte array
                bdata = Encoding.UTF8.GetBytes(data);

                // create an instance of AES (Rijadell) defaults to 256-bit key and 128-bit 
                // initialization vector (block size)
                cryptoProvider = new RijndaelManaged();

                // obtain the transofmration interface
                ICryptoTransform ct = cryptoProvider.CreateEncryptor(
                        Convert.FromBase64String(LicenseSettings.GetRegistrationText()),
                        Convert.FromBase64String(LicenseSettings.GetProductCode()));

                // specifies the output buffer
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    // setup the encryption stream
                    cs = new CryptoStream(msEncrypt, ct, CryptoStreamMode.Write);

                    // write clear text into the encryption stream
                    cs.Write(bdata, 0, bdata.Length);

                    // flush the last of the block to the output buffer
                    cs.FlushFinalBlock();

                    // return the encrypted text in base64
                    cypherText = Convert.ToBase64String(msEncrypt.ToArray());
                }
            }
            catch (ArgumentNullException)
            {
                cypherText = string.Empty;
            }
            catch (ArgumentException)
            {
                cypherText = string.Empty;
            }
            finally
            {
                // cleanup provider
                if (cryptoProvider != null)
                {
                    cryptoProvider.Dispose();
                }
            }

            return cypherText;
        }

        /// <summary>
        /// DeEncryptManualActionData using AES-256
        /// </summary>
        /// <param name="data">Cyphtertext as input string</param>
        /// <returns>Cleartext output as a string</returns>
        public static string DecryptManualActionData(string data)
        {
            string clearText = string.Empty;

            RijndaelManaged cryptoProvider = null;

            try
            {
                // convert cypher text from base64 back to byte array
                byte[] bcypher = Convert.FromBase64String(data);

                // create an instance of AES (Rijadell) defaults to 256-bit 
                // key and 128-bit initialization vector (block size)
                cryptoProvider = new RijndaelManaged();

                // get the decryption transform
                ICryptoTransform ct = cryptoProvider.CreateDecryptor(
                        Convert.FromBase64String(LicenseSettings.GetRegistrationText()),
                        Convert.FromBase64String(LicenseSettings.GetProductCode()));

                // stream to convert the cypher text back to clear
                using (MemoryStream msDecrypt = new MemoryStream(bcypher))
                {
                    // Create crypto stream for read operation on decrypt transform
                    CryptoStream cs = new CryptoStream(msDecrypt, ct, CryptoStreamMode.Read);

                    // Read from the crypto stream and convert to character array
                    byte[] btmp = new byte[bcypher.Length];
                    int count = cs.Read(btmp, 0, btmp.Length);

                    // convert from byte to character
                    StringBuilder sb = new StringBuilder();
                    foreach (char chr in Encoding.UTF8.GetChars(btmp, 0, count))
                    {
                        sb.Append(chr);
                    }

                    // return clear text to caller
                    clearText = sb.ToString();
                }
            }
            catch (ArgumentNullException)
            {
                clearText = string.Empty;
            }
            catch (ArgumentException)
            {
                clearText = string.Empty;
            }
            finally
            {
                // cleanup provider
                if (cryptoProvider != null)
                {
                    cryptoProvider.Dispose();
                }
            }

            return clearText;
        }

        #region Internal methods

        /// <summary>
        /// Get the license class.
        /// </summary>
        internal static SoftwareLicenseManager CreateFromGui(LicensingGui licensingGui)
        {
            return new SoftwareLicenseManager(licensingGui);
        }

        /// <summary>
        /// Determine the license type.
        /// </summary>
        /// <param name="license"> reference to license parameters.</param>
        /// <returns> license type.</returns>
        internal static LicenseType GetLicenseTypeFromTrigger(License license)
        {
            int triggerCode = license.TriggerCode;
            LicenseType licenseType = LicenseType.Unlicensed;
            switch (triggerCode)
            {
                // Verify if is any of the next trigger codes.
                case 1:
                case 6:
                case 18:
                case 28:
                    {
                        // Set license type to full non expitation.
                        licenseType = LicenseType.FullNonExpiring;
                    }

                    break;
                case 10:
                case 11:
                case 29:
                    {
                        // Set license type to time limited.
                        licenseType = LicenseType.TimeLimited;
                    }

                    break;
            }

            return licenseType;
        }

        /// <summary>
        /// Determine if clock tampering has taken place.
        /// </summary>
        /// <param name="signatureDate"> signature date.</param>
        /// <returns> boolean value.</returns>
        internal static bool IsDateOlderThanThreshold(DateTime signatureDate)
        {
            DateTime currentTime = DateTime.Now;

            TimeSpan timeDifference = currentTime.Subtract(signatureDate);

            return timeDifference.TotalSeconds <= (-1 * LicenseSettings.GetMaxIntervalSeconds());
        }

        /// <summary>
        /// Refresh the license information.
        /// </summary>
        internal static void ProcessActionComplete(ref SoftwareLicenseManager softwareLicenseManager, ref LicensingGui licensingGui, ref LicenseManagementActionCompleteEventArgs actionArgs, out bool refreshed)
        {
            // Verify action type.
            if (LicenseManagementActionTypes.LicenseFileAutomatedTransfer == actionArgs.ActionType)
            {
                // Verify if the license was activated.
                if (!softwareLicenseManager.ActivateLicense(actionArgs.LicenseID,
                    actionArgs.Password,
                    actionArgs.TriggerCodeNumber,
                    actionArgs.TriggerCodeEventData))
                {
                    actionArgs.PostProcessingSuccessful = false;
                    actionArgs.LastError = softwareLicenseManager.LastError;
                }

                if (softwareLicenseManager.LoadFile(LicenseSettings.GetDataFilePath()))
                {
                    refreshed = softwareLicenseManager.ValidateLicense();
                }
                else
                {
                    refreshed = false;
                }
            }
            else
            {
                if (actionArgs.LastError.ErrorNumber == 9102)
                {
                    if (SoftwareLicenseManager.IsTransientWebServiceError(softwareLicenseManager.LastError.ExtendedErrorNumber))
                    {
                        SoftwareLicenseManager.ReloadLicense(ref softwareLicenseManager, ref licensingGui);
                        refreshed = false;
                    }
                    else
                    {
                        actionArgs.PostProcessingSuccessful = false;
                        actionArgs.LastError = softwareLicenseManager.LastError;
                    }
                }
                else if (LicenseManagementActionTypes.LicenseFileDeactivation == actionArgs.ActionType ||
                    LicenseManagementActionTypes.LicenseFileManualDeactivation == actionArgs.ActionType)
                {
                    SoftwareLicenseManager.ReloadLicense(ref softwareLicenseManager, ref licensingGui);
                    refreshed = false;
                    return;
                }
                else if (actionArgs.ProcessedSuccessfully && (LicenseManagementActionTypes.LicenseFileActivation == actionArgs.ActionType ||
                         LicenseManagementActionTypes.LicenseFileManualActivation == actionArgs.ActionType ||
                         LicenseManagementActionTypes.LicenseFileUpgrade == actionArgs.ActionType ||
                         LicenseManagementActionTypes.LicenseFileManualUpgrade == actionArgs.ActionType))
                {
                    softwareLicenseManager.ApplyNewLicenseContent(ref actionArgs, out refreshed);
                }
            }

            refreshed = softwareLicenseManager.ValidateLicense();
        }

        /// <summary>
        /// Reset the license gui pane.
        /// </summary>
        /// <param name="softwareLicenseManager"> software license reference.</param>
        /// <param name="licensingGui"> gui application reference.</param>
        internal static void ReloadLicense(ref SoftwareLicenseManager softwareLicenseManager, ref LicensingGui licensingGui)
        {
            softwareLicenseManager.DeleteLicenseFile();
            softwareLicenseManager = SoftwareLicenseManager.CreateFromGui(licensingGui);
            softwareLicenseManager.LoadFile(LicenseSettings.GetDataFilePath());
            licensingGui.ApplicationLicense = softwareLicenseManager;
        }

        /// <summary>
        /// Read and delete the license activity log.
        /// </summary>
        /// <returns>Return license activity log.</returns>
        internal static string ReadManualActionData()
        {
            string activityLog = string.Empty;
            try
            {
                activityLog = File.ReadAllText(LicenseSettings.GetUserDataFilePath());
                File.Delete(LicenseSettings.GetUserDataFilePath());

                // Decrypt manual action data.
                activityLog = SoftwareLicenseManager.DecryptManualActionData(activityLog);
            }
            catch (IOException)
            {
                activityLog = string.Empty;
            }

            return activityLog;
        }

        /// <summary>
        /// Write licesne activity log.
        /// </summary>
        internal static void WriteManualActionData(string activityLog)
        {
            try
            {
                File.WriteAllText(LicenseSettings.GetUserDataFilePath(), SoftwareLicenseManager.EncryptManualActionData(activityLog));
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Verify error number against build in webservice error numbers.
        /// </summary>
        /// <param name="errorNumber"> webservice extended error number.</param>
        /// <returns>True if webservice error is one of the handled errors, otherwise false.</returns>
        internal static bool IsTransientWebServiceError(int errorNumber)
        {
            return errorNumber == 5010
                || (errorNumber >= 5015 && errorNumber <= 5017);
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        internal static void NoOperation()
        {
        }

        /// <summary>
        /// Delete key used in installation id.
        /// </summary>
        /// <param name="keyValue"> key value.</param>
        /// <param name="keyNodeToBeDeleted"> key node to be deleted.</param>
        /// <returns> delete status.</returns>
        internal static bool DeleteRegistryValue(string keyValue, string keyNodeToBeDeleted)
        {
            // Value to return indicating whether the operation succeeded.
            bool retVal = false;

            if (!string.IsNullOrEmpty(keyValue) && !string.IsNullOrEmpty(keyNodeToBeDeleted))
            {
                RegistryKey rkey = null;

                try
                {
                    rkey = Registry.CurrentUser.OpenSubKey(keyValue, true);
                    if (rkey != null)
                    {
                        rkey.DeleteValue(keyNodeToBeDeleted, false);
                        rkey.Close();
                        retVal = true;
                    }

                    rkey = Registry.LocalMachine.OpenSubKey(keyValue, true);
                    if (rkey != null)
                    {
                        rkey.DeleteValue(keyNodeToBeDeleted, false);
                        rkey.Close();
                        retVal = true;
                    }
                }
                catch (ArgumentException)
                {
                }
                catch (SecurityException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Load and validate the license file.
        /// </summary>
        /// <returns>Load license file status.</returns>
        internal bool LoadAndValidateLicense()
        {
            // Load license file.
            bool loadLicenseFile = base.LoadFile(File.Exists(LicenseSettings.GetLicenseFilePath()) ? LicenseSettings.GetLicenseFilePath() : LicenseSettings.GetDataFilePath());
            
            // Verify license file has been loaded.
            if (loadLicenseFile)
            {
                // License file has been valid.
                loadLicenseFile = this.ValidateLicense();

                this.CustomParametersParser = this.CreateCustomParametersParser(loadLicenseFile);
            }
            else
            {
                loadLicenseFile = false;
            }

            return loadLicenseFile;
        }

        /// <summary>
        /// Create the custom data parser for the license custom data.
        /// </summary>
        /// <param name="isLicenseValid">Is license valid?</param>
        /// <returns>Custom parameters parser object if validation is successful.</returns>
        internal CustomParametersParser CreateCustomParametersParser(bool isLicenseValid)
        {
            CustomParametersParser customParametersParserResult = null;

            bool parserLocalCustomDataRequired = isLicenseValid && !string.IsNullOrEmpty(this.LicenseCustomData);

            if (parserLocalCustomDataRequired)
            {
                customParametersParserResult = new CustomParametersParser(this.LicenseCustomData);
            }

            return customParametersParserResult;
        }

        /// <summary>
        /// Add license manual action for activation.
        /// </summary>
        /// <param name="licenseId">License id value.</param>
        /// <param name="password">Password value.</param>
        /// <param name="triggerCodeNumber">Trigger code value.</param>
        /// <param name="eventData">Event number value.</param>
        /// <returns>Boolean value.</returns>
        internal bool ActivateLicense(int licenseId, string password, int triggerCodeNumber, int eventData)
        {
            bool setLicenseProcessSucceeded = true;
            bool configurationStepSucceeded = true;

            // Verify if valid license ID has been found.
            if (licenseId > 0)
            {
                // Set license ID value.
                this.LicenseID = licenseId;
            }

            // Verify if valid setting has been completed successfully.
            switch (triggerCodeNumber)
            {
                case 1:
                    {
                        // Set trigger code value.
                        this.TriggerCode = 1;

                        // Set base product id.
                        base.ThisProductID = this.Product.ProductID;

                        LicenseSettings.SetDataFilePath(SoftwareLicenseManager.GetLicenseFileName(SoftwareLicenseManager.GetControlSystemAndApplicationKeyString(this.Product.ProductName, this.ProductOption.OptionName)));

                        this.SetUserDefinedDate1(DateTime.Now);

                        // Save installation timestamp into registry.
                        this.StoreInstallationTimestamp();

                        // Set signature date to current local time.
                        this.SignatureDate = DateTime.Now;

                        // Update license file.
                        this.SaveLicenseFile();
                    }

                    break;
                default:
                    {
                        setLicenseProcessSucceeded = false;
                    }

                    break;
            }

            // Verify if configuration process succeeded.
            if (!setLicenseProcessSucceeded)
            {
                // Log last error.
                this.LastError = new LicenseError(9010);
                configurationStepSucceeded = false;
            }

            return configurationStepSucceeded;
        }

        /// <summary>
        /// Delete the license file and its installation registry value.
        /// </summary>
        /// <returns>Operation status.</returns>
        internal bool DeleteLicenseFile()
        {
            bool retVal = true;

            try
            {
                File.Delete(LicenseSettings.GetDataFilePath());
                LicenseSettings.SetDataFilePath(string.Empty);
                SoftwareLicenseManager.DeleteRegistryValue(StringLookup.DecryptString(-1491198726), this.InstallationID);
            }
            catch (IOException ioException)
            {
                this.LastError = new LicenseError(9209, ioException);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Write the license file to the license file path.
        /// </summary>
        /// <returns>Operation status.</returns>
        internal bool SaveLicenseFile()
        {
            return base.WriteLicenseFile(LicenseSettings.GetDataFilePath());
        }

        /// <summary>
        /// Verify license.
        /// </summary>
        /// <returns>License status.</returns>
        internal bool ValidateLicense()
        {
            this.LoadSettingsFromXml();

            if (this.ProductOption.OptionType == LicenseProductOption.ProductOptionType.DownloadableLicenseWithTriggerCodeValidation)
            {
                if (this.GetUserDefinedDate1() == DateTime.MinValue)
                {
                    this.LastError = new LicenseError(9202);
                    return false;
                }

                if (this.IsRefreshRequireExceeded())
                {
                    this.LastError = new LicenseError(9203);
                    return false;
                }
            }
            else if (this.IsRefreshRequired() &&
                this.ProductOption.OptionType != LicenseProductOption.ProductOptionType.VolumeLicense)
            {
                if (this.RefreshLicenseFromService())
                {
                    this.LoadSettingsFromXml();
                }
                else if (this.IsRefreshRequireExceeded())
                {
                    return false;
                }
            }

            List<SystemValidation> lstValidations = new List<SystemValidation>();
            lstValidations.Add(new SystemClockValidation());
            lstValidations.Add(new LicenseProductValidation(this, this.ThisListProductId));

            List<SystemIdentifier> currentIdentifiers = base.CurrentIdentifiers;

            if (this.ProductOption.OptionType == LicenseProductOption.ProductOptionType.VolumeLicense)
            {
                var licenseIdAlgorithm = new LicenseIDIdentifierAlgorithm();
                currentIdentifiers = licenseIdAlgorithm.GetIdentifier(this.LicenseID);
            }

            lstValidations.Add(new SystemIdentifierValidator(base.AuthorizedIdentifiers, currentIdentifiers, -1));

            if (this.GetLicenseType() == LicenseType.TimeLimited)
            {
                lstValidations.Add(new LicenseEffectiveDateValidation(this));
            }

            // Get license product brand ID's.
            IEnumerable<int> brandIds = this.GetProductBrandIdsFromXml();

            // Validate that user has purchased the right software brand.
            lstValidations.Add(new BrandValidation(this.ThisListProductBrandId, brandIds));

            lstValidations.Add(new SystemClockMoveValidation(this));

            bool retVal = true;

            foreach (SystemValidation objValidation in lstValidations)
            {
                if (!objValidation.Validate())
                {
                    this.LastError = objValidation.LastError;
                    retVal = false;
                    break;
                }
            }

            // If Current license passes all validations, write installation timestamp into registry.
            if (retVal)
            {
                this.StoreInstallationTimestamp();
            }

            return retVal;
        }

        /// <summary>
        /// Que and get brand identifier(s).
        /// </summary>
        /// <returns>Unique brand identifier(s).</returns>
        internal IEnumerable<int> GetProductBrandIdsFromXml()
        {
            int brandId = -1;
            IList<int> brands = new List<int>();

            XmlNode brandsParmMap = this.SelectCustomDataNode(StringLookup.DecryptString(-1491198800));

            if (brandsParmMap != null)
            {
                foreach (XmlNode singleBrand in brandsParmMap.ChildNodes)
                {
                    if (singleBrand.Attributes[StringLookup.DecryptString(-1491198811)] != null &&
                        int.TryParse(singleBrand.Attributes[StringLookup.DecryptString(-1491198811)].Value, out brandId))
                    {
                        brands.Add(brandId);
                    }
                }
            }
            
            return brands;
        }

        /// <summary>
        /// Save installation timestamp into registry.
        /// </summary>
        /// <returns>True is operation succeeded.</returns>
        internal bool StoreInstallationTimestamp()
        {
            bool retVal = false;

            // Get current date/time.
            DateTime currentDateTime = DateTime.Now;

            try
            {
                // Get date as a noramlized string.                
                string tempCurrentDateTime = currentDateTime.ToString(CultureInfo.CreateSpecificCulture(StringLookup.DecryptString(-1491198806)));

                // Encrypt data.
                string currentDateTimeData = SoftwareLicenseManager.EncryptManualActionData(tempCurrentDateTime);

                if (!string.IsNullOrEmpty(currentDateTimeData))
                {
                    Registry.SetValue(StringLookup.DecryptString(-1491198818), this.InstallationID, currentDateTimeData);
                    retVal = true;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (SecurityException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            return retVal;
        }

        /// <summary>
        /// Load the refresh and warning settings from the custom data.
        /// </summary>
        internal void LoadSettingsFromXml()
        {
            try
            {
                int tempGlobalUserValue = -1;
                XmlNode globalParameterMapNode = this.SelectCustomDataNode(StringLookup.DecryptString(-1491198141));
                if (globalParameterMapNode != null)
                {
                    bool tempGlobalParse = int.TryParse(globalParameterMapNode.InnerText, out tempGlobalUserValue);
                    if (tempGlobalParse && tempGlobalUserValue != -1)
                    {
                        // Set refresh attempt frequency.
                        this.ThisRefreshLicenseAttemptFrequency = tempGlobalUserValue;
                    }
                }

                tempGlobalUserValue = -1;
                globalParameterMapNode = this.SelectCustomDataNode(StringLookup.DecryptString(-1491198164));
                if (globalParameterMapNode != null)
                {
                    bool tempGlobalParse = int.TryParse(globalParameterMapNode.InnerText, out tempGlobalUserValue);
                    if (tempGlobalParse && tempGlobalUserValue != -1)
                    {
                        // Set time limited warning days.
                        this.ThisTimeLimitedWarningDays = tempGlobalUserValue;
                    }
                }

                tempGlobalUserValue = -1;
                globalParameterMapNode = this.SelectCustomDataNode(StringLookup.DecryptString(-1491198207));
                if (globalParameterMapNode != null)
                {
                    bool tempGlobalParse = int.TryParse(globalParameterMapNode.InnerText, out tempGlobalUserValue);
                    if (tempGlobalParse && tempGlobalUserValue != -1)
                    {
                        // Set refresh require frequency.
                        this.ThisRefreshLicenseRequireFrequency = tempGlobalUserValue;
                    }
                }
            }
            catch (XmlException)
            {
            }
        }

        /// <summary>
        /// Load product parameter value from custom string.
        /// </summary>
        /// <param name="matchKey"> key value.</param>
        /// <returns> array of custom data node(s).</returns>
        internal XmlNode SelectCustomDataNode(string matchKey)
        {
            XmlNode executableParameterMapNode = null;

            string customDataString = null;

            if (this.ProductOption != null)
            {
                customDataString = this.ProductOption.CustomData.ToString();
                if (!string.IsNullOrEmpty(customDataString))
                {
                    XmlDocument customDataParameterDoc = null;
                    try
                    {
                        customDataParameterDoc = SylaRen.Common.SoftwareLicensing.CustomParametersParser.GetDataXmlObject(customDataString) as XmlDocument;
                        if (customDataParameterDoc != null && customDataParameterDoc.DocumentElement != null)
                        {
                            executableParameterMapNode = customDataParameterDoc.DocumentElement.SelectSingleNode(matchKey);
                        }
                    }
                    catch (System.Xml.XPath.XPathException)
                    {
                    }
                }
            }

            return executableParameterMapNode;
        }

        /// <summary>
        /// Que and get the license status message.
        /// </summary>
        /// <returns> license status message.</returns>
        internal string BuildLicenseErrorMessage()
        {
            StringBuilder licenseStatus = new StringBuilder();

            switch (this.LastError.ErrorNumber)
            {
                case 9200:
                    licenseStatus.Append(this.LastError.ErrorNumber);
                    licenseStatus.Append(StringLookup.DecryptString(-1491197974));
                    licenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491197997)]);

                    break;
                case 9225:
                    licenseStatus.Append(this.LastError.ErrorNumber);
                    licenseStatus.Append(StringLookup.DecryptString(-1491197974));
                    licenseStatus.Append(this.ProductOption.OptionType ==
                        LicenseProductOption.ProductOptionType.VolumeLicense ?
                        LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198057)] :
                        LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198007)]);

                    break;
                case 9202:
                    licenseStatus.Append(this.LastError.ErrorNumber);
                    licenseStatus.Append(StringLookup.DecryptString(-1491197974));
                    if (this.ProductOption.OptionType == LicenseProductOption.ProductOptionType.DownloadableLicenseWithTriggerCodeValidation)
                    {
                        licenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198069)]);
                    }
                    else
                    {
                        licenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198368)]);

                        DateTime tempStartTime = this.EffectiveStartDate;
                        tempStartTime = tempStartTime.ToLocalTime();

                        int tempStartTimeInDays = (int)tempStartTime.Subtract(DateTime.Now.Date).TotalDays;
                        if (1 < tempStartTimeInDays)
                        {
                            licenseStatus.Append(tempStartTime.ToLongDateString());
                            licenseStatus.Append(StringLookup.DecryptString(-1491198394));
                            licenseStatus.Append(tempStartTimeInDays);
                            licenseStatus.Append(StringLookup.DecryptString(-1491198385) + LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198409)] + StringLookup.DecryptString(-1491198406));
                        }
                        else if (1 == tempStartTimeInDays)
                        {
                            licenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198429)]);
                        }
                        else
                        {
                            licenseStatus.Append(tempStartTime.ToShortTimeString() + StringLookup.DecryptString(-1491198385) + LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198446)] + StringLookup.DecryptString(-1491198458));
                        }
                    }

                    break;
                case 9203:
                    licenseStatus.Append(this.LastError.ErrorNumber);
                    licenseStatus.Append(StringLookup.DecryptString(-1491197974));
                    licenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198450)]);

                    break;
                case 9102:
                    licenseStatus.Append(this.LastError.ExtendedErrorNumber);
                    licenseStatus.Append(StringLookup.DecryptString(-1491197974));
                    licenseStatus.Append(LicenseError.GetWebServiceErrorMessage(this.LastError.ExtendedErrorNumber));

                    break;
                case 9101:
                    licenseStatus.Append(this.LastError.ErrorNumber);
                    licenseStatus.Append(StringLookup.DecryptString(-1491197974));
                    if (this.IsRefreshRequireExceeded())
                    {
                        licenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198240)]);
                    }

                    licenseStatus.Append(StringLookup.DecryptString(-1491198385) + this.LastError.ToString());

                    break;
                case 9009:
                    licenseStatus.Append(this.LastError.ErrorNumber);
                    licenseStatus.Append(StringLookup.DecryptString(-1491197974));
                    licenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198267)]);
                    licenseStatus.Append(StringLookup.DecryptString(-1491198385) + this.LastError.ToString());

                    break;
                default:
                    licenseStatus.Append(this.LastError.ErrorNumber);
                    licenseStatus.Append(StringLookup.DecryptString(-1491197974));
                    licenseStatus.Append(this.LastError.ToString());

                    break;
            }

            return licenseStatus.ToString();
        }

        /// <summary>
        /// Update the license status icon and message.
        /// </summary>
        /// <param name="verified"> license verification flag.</param>
        /// <param name="licensingGui"> gui refernece for user interface updates.</param>
        internal void PopulateLicenseStatusEntries(bool verified, LicensingGui licensingGui)
        {
            // Clear existing list of licenses being displayed
            licensingGui.LicenseStatusEntries.Clear();

            // Add the status that has been processed.
            List<LicenseStatusEntry> statusList = this.BuildLicenseStatusEntries(verified);

            // Add licenses to the list one by one.
            for (int i = 0; i < statusList.Count; i++)
            {
                licensingGui.LicenseStatusEntries.Add(statusList[i]);
            }

            // Determine and add the product status section according to license status.
            if (verified && this.IsTestLicense)
            {
                licensingGui.LicenseStatusEntries.Add(new LicenseStatusEntry(LicenseStatusIcon.Warning, LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491199275)], LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198279)]));
            }
        }

        /// <summary>
        /// Que and build the license status entries.
        /// </summary>
        /// <returns> license status entries.</returns>
        internal List<LicenseStatusEntry> BuildLicenseStatusEntries(bool isLicenseVerification)
        {
            StringBuilder licenseStatus = new StringBuilder();

            List<LicenseStatusEntry> licenseList = new List<LicenseStatusEntry>();

            LicenseStatusIcon icon;

            // If license is valid set icon to enable else set icon to disabled.
            if (isLicenseVerification)
            {
                icon = LicenseStatusIcon.Ok;
                if (this.GetLicenseType() == LicenseType.Unlicensed)
                {
                    licenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198306)]);
                }
                else
                {
                    licenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198321)]);
                }

                if (this.ProductOption.OptionType == LicenseProductOption.ProductOptionType.VolumeLicense)
                {
                    licenseStatus.Append(StringLookup.DecryptString(-1491198394) + LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205772)] + StringLookup.DecryptString(-1491198458));
                }
                else if (this.ProductOption.OptionType == LicenseProductOption.ProductOptionType.DownloadableLicenseWithTriggerCodeValidation)
                {
                    licenseStatus.Append(StringLookup.DecryptString(-1491198394) + LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205792)] + StringLookup.DecryptString(-1491198458));
                }

                if (this.ThisRefreshLicenseRequireFrequency > 0)
                {
                    var lRefreshDate = this.GetRefreshRequireDate();
                    // license refresh required - update license dialog date from now.
                    licenseStatus.Append(this.BuildRefreshDateMessage(lRefreshDate));

                    if (this.IsTimeLimitedWarningDue())
                    {
                        StringBuilder warningMessage = new StringBuilder();
                        string refreshLicenseWithin = this.BuildTrialRemainingMessage();
                        warningMessage.Append(refreshLicenseWithin);
                        licenseList.Add(new LicenseStatusEntry(LicenseStatusIcon.Warning, LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491199275)], warningMessage.ToString()));
                    }
                }
            }
            else
            {
                icon = LicenseStatusIcon.Error;

                licenseStatus.Append(this.BuildLicenseErrorMessage());
            }

            // Add status icon and message.
            licenseList.Add(new LicenseStatusEntry(icon, LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205800)], licenseStatus.ToString()));

            return licenseList;
        }

        /// <summary>
        /// Que and display the warning message.
        /// </summary>
        /// <returns> warning license message.</returns>
        internal string BuildTrialRemainingMessage()
        {
            StringBuilder warningLicenseStatus = new StringBuilder();

            TimeSpan refreshSpan = this.GetTimeUntilRefreshRequired();

            warningLicenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205814)] + StringLookup.DecryptString(-1491198385));

            if (1 > refreshSpan.TotalDays)
            {
                warningLicenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198446)]);
            }
            else if (1 == (int)refreshSpan.TotalDays)
            {
                warningLicenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198429)]);
            }
            else
            {
                warningLicenseStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205843)]);
                warningLicenseStatus.Append(StringLookup.DecryptString(-1491198385) + this.GetDaysUntilRefreshRequired() + StringLookup.DecryptString(-1491198385) + LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198409)] + StringLookup.DecryptString(-1491205870));
            }

            return warningLicenseStatus.ToString();
        }

        /// <summary>
        /// Display license refresh status with interval.
        /// </summary>
        /// <param name="refreshDate"> refresh date.</param>
        /// <returns> license refresh string.</returns>
        internal string BuildRefreshDateMessage(DateTime refreshDate)
        {
            StringBuilder licenseRefreshStatus = new StringBuilder();

            TimeSpan refreshSpan = refreshDate.Subtract(DateTime.Now.Date);

            licenseRefreshStatus.Append(StringLookup.DecryptString(-1491205862) + LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205888)] + StringLookup.DecryptString(-1491198385));

            if (1 > refreshSpan.TotalDays)
            {
                licenseRefreshStatus.Append(refreshDate.ToShortTimeString() + StringLookup.DecryptString(-1491198385) + LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198446)]);
            }
            else if (1 == (int)refreshSpan.TotalDays)
            {
                licenseRefreshStatus.Append(LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198429)]);
            }
            else
            {
                licenseRefreshStatus.Append(string.Format(CultureInfo.CurrentCulture, StringLookup.DecryptString(-1491205648), new object[] { refreshDate }));
                licenseRefreshStatus.Append(StringLookup.DecryptString(-1491198394) + this.GetDaysUntilRefreshRequired() + StringLookup.DecryptString(-1491198385) + LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198409)] + StringLookup.DecryptString(-1491198406));
            }

            return licenseRefreshStatus.ToString();
        }

        /// <summary>
        /// Que and get the license status dialog messages.
        /// </summary>
        /// <param name="verified"> license has been verified.</param>
        /// <param name="licenseStatus"> license status text.</param>
        /// <param name="productOption"> product and option name.</param>
        /// <param name="customerCompany"> customer company name.</param>
        /// <param name="customerName"> customer name.</param>
        /// <param name="testLicense"> test license to be displayed.</param>
        internal void GetLicenseStatusText(bool verified, out string licenseStatus, out string productOption, out string customerCompany, out string customerName, out string testLicense)
        {
            licenseStatus = string.Empty;
            productOption = string.Empty;
            customerCompany = string.Empty;
            customerName = string.Empty;
            testLicense = string.Empty;

            if (verified)
            {
                if (this.GetLicenseType() == LicenseType.Unlicensed)
                {
                    licenseStatus = LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198306)];
                }
                else if (this.Customer.Unregistered)
                {
                    licenseStatus = LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205675)] + StringLookup.DecryptString(-1491205691) + LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205686)];
                }
                else
                {
                    string licenseRefreshStatus = string.Empty;

                    if (this.ThisRefreshLicenseRequireFrequency > 0)
                    {
                        licenseRefreshStatus = this.BuildRefreshDateMessage(this.GetRefreshRequireDate());
                    }

                    // license refresh required - update license dialog date from now.
                    licenseStatus = LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205675)] + licenseRefreshStatus;

                    productOption = this.Product.ProductName + StringLookup.DecryptString(-1491205703) + this.ProductOption.OptionName;
                    string customerFullName = string.Empty;
                    if (!string.IsNullOrEmpty(this.Customer.FirstName))
                    {
                        customerFullName = this.Customer.FirstName;
                    }

                    if (!string.IsNullOrEmpty(this.Customer.LastName))
                    {
                        customerFullName = customerFullName + StringLookup.DecryptString(-1491198385) + this.Customer.LastName;
                    }

                    customerName = customerFullName.Trim();

                    if (!string.IsNullOrEmpty(this.Customer.CompanyName))
                    {
                        customerCompany = this.Customer.CompanyName;
                    }
                }

                if (this.IsTestLicense)
                {
                    testLicense = LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198279)];
                }
            }
            else if (this.ProductOption.OptionType == LicenseProductOption.ProductOptionType.DownloadableLicenseWithTriggerCodeValidation)
            {
                if (this.GetUserDefinedDate1() == DateTime.MinValue)
                {
                    licenseStatus += LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198069)];
                }
                else if (this.IsRefreshRequireExceeded())
                {
                    licenseStatus += LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491198450)];
                }
                else
                {
                    licenseStatus += LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205727)];
                }
            }
            else
            {
                licenseStatus += LicensingResources.LicenseStatus[StringLookup.DecryptString(-1491205727)];
            }
        }

        /// <summary>
        /// Store the new license content and update the license files.
        /// </summary>
        /// <param name="actionArgs"> action complete event arguments.</param>
        internal void ApplyNewLicenseContent(ref LicenseManagementActionCompleteEventArgs actionArgs, out bool refresh)
        {
            string newAppended = Path.Combine(LicenseSettings.GetBaseDirectory(), StringLookup.DecryptString(-1491205741));
            if (!this.WriteContentToFile(actionArgs.NewLicenseContent, newAppended))
            {
                actionArgs.PostProcessingSuccessful = false;
                actionArgs.LastError = this.LastError;
                refresh = false;
                return;
            }

            // Verify if operation succeeded.
            if (!this.LoadFile(newAppended))
            {
                // Unable to load file.
                refresh = false;
                return;
            }

            // Update license files.
            string licenseLocation = LicenseSettings.GetDataFilePath();
            if (actionArgs.ActionType != LicenseManagementActionTypes.LicenseFileManualActivation)
            {
                LicenseSettings.SetConfigValue(this.ProductOption.OptionName);
                LicenseSettings.SetLastLoadedKey(this.Product.ProductName);

                licenseLocation = Path.Combine(LicenseSettings.GetBaseDirectory(), LicenseSettings.GetLastLoadedKey() + StringLookup.DecryptString(-1491199310) + LicenseSettings.GetConfigValue() + StringLookup.DecryptString(-1491199302));

                // Keep existing license file.
                if (File.Exists(licenseLocation))
                {
                    licenseLocation = SoftwareLicenseManager.GetLicenseFileName(licenseLocation);
                }
            }

            if (!this.CopyLicenseFile(newAppended, licenseLocation))
            {
                refresh = false;
                return;
            }

            this.FinalizeLicenseFile(ref actionArgs);

            this.StoreInstallationTimestamp();

            refresh = this.ValidateLicense();
        }

        /// <summary>
        /// Move single file name.
        /// </summary>
        /// <param name="source">Source file name.</param>
        /// <param name="destination">Target file name.</param>
        internal bool CopyLicenseFile(string source, string destination)
        {
            // Move saved license.
            try
            {
                if (File.Exists(source) && !string.IsNullOrEmpty(destination))
                {
                    File.Copy(source, destination, true);
                    LicenseSettings.SetDataFilePath(destination);
                }
            }
            catch (IOException ioException)
            {
                // Log last error.
                this.LastError = new LicenseError(9201, ioException);
                return false;
            }
            finally
            {
                // Delete license.
                File.Delete(source);
            }

            return true;
        }

        /// <summary>
        /// Finalize the license files after new license content has been applied.
        /// </summary>
        /// <param name="actionArgs"> action complete event arguments.</param>
        internal void FinalizeLicenseFile(ref LicenseManagementActionCompleteEventArgs actionArgs)
        {
            if (this.ProductOption.OptionType != LicenseProductOption.ProductOptionType.VolumeLicense &&
                this.ProductOption.OptionType != LicenseProductOption.ProductOptionType.DownloadableLicenseWithTriggerCodeValidation)
            {
                try
                {
                    // Handle license backup copy in local directory.
                    if (File.Exists(LicenseSettings.GetLicenseFilePath()))
                    {
                        File.Delete(LicenseSettings.GetLicenseFilePath());
                    }
                }
                catch (IOException ioException)
                {
                    // Log last error.
                    actionArgs.LastError = new LicenseError(9209, ioException);
                    actionArgs.PostProcessingSuccessful = false;

                    // Reload the license.
                    this.LoadAndValidateLicense();
                }
            }
            else if (SoftwareLicenseManager.SupportsContentUpdate())
            {
                if (!this.WriteLicenseToTempFile(actionArgs.NewLicenseContent))
                {
                    actionArgs.LastError = this.LastError;
                    actionArgs.PostProcessingSuccessful = false;
                }
            }
            else
            {
                try
                {
                    File.Move(LicenseSettings.GetDataFilePath(), LicenseSettings.GetLicenseFilePath());
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Refresh the license through the license web service and reload it.
        /// </summary>
        internal bool RefreshLicenseFromService()
        {
            // Get license file content.
            string licenseContent = string.Empty;

            // Get license web service object.
            using (XmlLicenseFileService webService = this.licensingGui.CreateNewXmlLicenseFileServiceObject())
            {
                // Verify web service object.
                if (webService == null)
                {
                    // Log last error.
                    this.LastError = new LicenseError(9100);
                    return false;
                }

                if (!base.RefreshLicense(webService, ref licenseContent))
                {
                    bool showAlert = SoftwareLicenseManager.IsTransientWebServiceError(this.LastError.ExtendedErrorNumber);
                    if (showAlert)
                    {
                        // Delete license file.
                        this.DeleteLicenseFile();
                    }

                    return false;
                }
            }

            // Save file first.
            if (!this.WriteContentToFile(licenseContent, LicenseSettings.GetDataFilePath()))
            {
                return false;
            }

            if (!base.LoadFile(LicenseSettings.GetDataFilePath()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Save license content to the license file path.
        /// </summary>
        /// <param name="licenseContent"> license contant value.</param>
        /// <returns> operation status.</returns>
        internal bool SaveLicenseContent(string licenseContent)
        {
            return this.WriteContentToFile(licenseContent, LicenseSettings.GetDataFilePath());
        }

        /// <summary>
        /// Save text file at location provided.
        /// </summary>
        /// <param name="licenseContent"> license content.</param>
        /// <returns> operation status.</returns>
        internal bool WriteContentToFile(string licenseContent, string savePath)
        {
            bool fileSaved = true;

            try
            {
                if (!string.IsNullOrEmpty(savePath))
                {
                    File.WriteAllText(savePath, licenseContent);
                }
            }
            catch (UnauthorizedAccessException authException)
            {
                this.LastError = new LicenseError(9222, authException);
                fileSaved = false;
            }
            catch (IOException ioException)
            {
                this.LastError = new LicenseError(9201, ioException);
                fileSaved = false;
            }

            return fileSaved;
        }

        /// <summary>
        /// Write license content to the backup license file path.
        /// </summary>
        /// <param name="licenseContent"> license content.</param>
        /// <returns> operation status.</returns>
        internal bool WriteLicenseToTempFile(string licenseContent)
        {
            try
            {
                File.WriteAllText(LicenseSettings.GetLicenseFilePath(), licenseContent);
            }
            catch (IOException ioException)
            {
                this.LastError = new LicenseError(9201, ioException);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Que and get the license parser status value.
        /// </summary>
        /// <returns>License parser status value.</returns>
        internal int GetXmlIntValue()
        {
            int officeFlag = 0;

            XmlNode officeCustomData = this.SelectCustomDataNode(StringLookup.DecryptString(-1491205758));
            
            if (officeCustomData != null)
            {
                officeFlag = int.TryParse(officeCustomData.InnerText, out officeFlag) ? officeFlag : 0;
            }

            return officeFlag;
        }

        /// <summary>
        /// Ensures that the specified original file name is not in use, by adding a numeric suffix to the 
        /// filename if necessary.
        /// </summary>
        /// <param name="originalFileName">The file name to check.</param>
        /// <returns>Original file name with numeric suffix if necessary.</returns>
        private static string GetLicenseFileName(string originalFileName)
        {
            if (!string.IsNullOrEmpty(originalFileName) && File.Exists(originalFileName))
            {
                string extensionVerified = Path.GetExtension(originalFileName);
                
                int numericSuffix = 1;
                string oldSuffix = string.Empty;
                string newSuffix = string.Empty;

                while (File.Exists(originalFileName))
                {
                    if (numericSuffix == 1)
                    {
                        oldSuffix = extensionVerified;
                        newSuffix = StringLookup.DecryptString(-1491199310) + numericSuffix + extensionVerified;

                        originalFileName = originalFileName.Replace(oldSuffix, newSuffix);
                    }
                    else
                    {
                        oldSuffix = StringLookup.DecryptString(-1491199310) + (numericSuffix - 1) + extensionVerified;
                        newSuffix = StringLookup.DecryptString(-1491199310) + numericSuffix + extensionVerified;

                        originalFileName = originalFileName.Replace(oldSuffix, newSuffix);
                    }

                    numericSuffix++;
                }
            }

            return originalFileName;
        }

        /// <summary>
        /// Builds the license file path from the product and option names.
        /// </summary>
        /// <param name="controlSystemName">Product name.</param>
        /// <param name="applicationName">Product option name.</param>
        /// <returns>License file path, or an empty string if a name is missing.</returns>
        private static string GetControlSystemAndApplicationKeyString(string controlSystemName, string applicationName)
        {
            string pathForLicense = string.Empty;

            if (!string.IsNullOrEmpty(controlSystemName) && !string.IsNullOrEmpty(applicationName))
            {
                pathForLicense = Path.Combine(LicenseSettings.GetBaseDirectory(), controlSystemName + StringLookup.DecryptString(-1491199310) + applicationName + StringLookup.DecryptString(-1491199302));
            }

            return pathForLicense;
        }
        #endregion
    }
}
