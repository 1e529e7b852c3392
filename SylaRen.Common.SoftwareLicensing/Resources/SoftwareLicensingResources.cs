/*
 * The licence dialog's texts, looked up by the keys in Constants. A key that is not held gives
 * null, never an exception.
 */
using System.Collections.Generic;

namespace SylaRen.Common.SoftwareLicensing.Resources
{
    public static class SoftwareLicensingResources
    {
        private static readonly ResourceTable licenseStatus = new ResourceTable(new Dictionary<string, string>
        {
            { Constants.WINDOW_CAPTION, "Software License" },
            { Constants.BUTTON_UPDATE, "Update" },
            { Constants.BUTTON_CLOSE, "Close" },
            { Constants.BUTTON_LOADLICENSE, "Load license file..." },
            { Constants.PRODUCT_PROPERTIES, "Product properties:" },
            { Constants.SOFTWARE_VARIANT, "Software variant:" },
            { Constants.PACKAGE_TYPE, "Package type:" },
            { Constants.OPTION_NAME, "Option name" },
            { Constants.PRODUCT_INFO, "Product information" },
            { Constants.SERIAL_NUMBER, "Serial number" },
            { Constants.PROMPT_LICENSEWARNINGCAPTION, "License warning" },
            { Constants.LICENSE_FILE_FILTER, "License files (*" + Constants.m_sLicenseFileExtension + ")|*" + Constants.m_sLicenseFileExtension + "|All files (*.*)|*.*" },
        });

        /// <summary>
        /// Gets the licence status texts.
        /// </summary>
        public static ResourceTable LicenseStatus
        {
            get { return licenseStatus; }
        }

        /// <summary>
        /// Texts by key.
        /// </summary>
        public sealed class ResourceTable
        {
            private readonly Dictionary<string, string> texts;

            internal ResourceTable(Dictionary<string, string> texts)
            {
                this.texts = texts;
            }

            /// <summary>
            /// Gets the text for a key, or null when the key is not held.
            /// </summary>
            public string this[string key]
            {
                get
                {
                    string text;
                    return key != null && this.texts.TryGetValue(key, out text) ? text : null;
                }
            }
        }
    }
}
