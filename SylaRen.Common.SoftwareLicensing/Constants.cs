/*
 * Resource keys of the licence dialog's texts, the name of the unlicensed licence file and the
 * licence file extension.
 */
namespace SylaRen.Common.SoftwareLicensing
{
    public static class Constants
    {
        public const string WINDOW_CAPTION = "WINDOW_CAPTION";
        public const string BUTTON_UPDATE = "BUTTON_UPDATE";
        public const string BUTTON_CLOSE = "BUTTON_CLOSE";
        public const string BUTTON_LOADLICENSE = "BUTTON_LOADLICENSE";
        public const string PRODUCT_PROPERTIES = "PRODUCT_PROPERTIES";
        public const string SOFTWARE_VARIANT = "SOFTWARE_VARIANT";
        public const string PACKAGE_TYPE = "PACKAGE_TYPE";
        public const string OPTION_NAME = "OPTION_NAME";
        public const string PRODUCT_INFO = "PRODUCT_INFO";
        public const string SERIAL_NUMBER = "SERIAL_NUMBER";
        public const string PROMPT_LICENSEWARNINGCAPTION = "PROMPT_LICENSEWARNINGCAPTION";
        public const string LICENSE_FILE_FILTER = "LICENSE_FILE_FILTER";

        /// <summary>
        /// File name of the licence file that a product runs on before it is licensed.
        /// </summary>
        public const string sUnlicensedLicense = "Unlicensed" + m_sLicenseFileExtension;

        public const string m_sLicenseFileExtension = ".lic";
    }
}
