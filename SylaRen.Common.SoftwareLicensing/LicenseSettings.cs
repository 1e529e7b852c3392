/*
 * Settings of the licensing library, kept for the process: the values that the code sets (data
 * file path, product and brand ids, last loaded product and option) and the fixed ones. The licence,
 * data and user data files lie in the base directory, which is the folder of the data file path
 * last set, or the program's folder before any is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.softwarekey.Client.Licensing;

namespace SylaRen.Common.SoftwareLicensing
{
    public static class LicenseSettings
    {
        /// <summary>
        /// Port of the licence service; it also seeds the licensing GUI's trigger codes.
        /// </summary>
        private const int ServicePort = 8090;

        /// <summary>
        /// How far in the future, in seconds, a time may lie before the clock counts as moved.
        /// </summary>
        private const int MaxIntervalSeconds = 86400;

        /// <summary>
        /// Base64 of the 256-bit AES key and the 128-bit IV that protect manual action data.
        /// </summary>
        private const string RegistrationText = "NRYNhZmta01SK+EfBNzLxEBzk6PEK56JPgyYERsK/vI=";
        private const string ProductCode = "lFz5bA3MnRqy3SoyjsRqmA==";

        private const string LicenseFileName = "License" + Constants.m_sLicenseFileExtension;
        private const string UserDataFileName = "UserData.dat";

        private static string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        private static string dataFilePath = string.Empty;
        private static List<int> primaryIds = new List<int>();
        private static List<int> secondaryIds = new List<int>();
        private static string configValue = string.Empty;
        private static string lastLoadedKey = string.Empty;

        /// <summary>
        /// Creates the author key of the product's licence files. The key is not in these files.
        /// </summary>
        public static AuthorKey CreateAuthorKey()
        {
            return new AuthorKey();
        }

        public static List<SystemIdentifierAlgorithm> CreateSystemIdentifierAlgorithms()
        {
            return new List<SystemIdentifierAlgorithm> { new NetworkAdapterIdentifierAlgorithm() };
        }

        public static string GetAssemblyVersion()
        {
            return SylaRen.Tools.AssemblyInfo.AssemblyVersion;
        }

        public static string GetBaseDirectory()
        {
            return baseDirectory;
        }

        public static string GetDataFilePath()
        {
            return dataFilePath;
        }

        public static void SetDataFilePath(string path)
        {
            dataFilePath = path;
            if (!string.IsNullOrEmpty(path))
            {
                baseDirectory = Path.GetDirectoryName(Path.GetFullPath(path));
            }
        }

        /// <summary>
        /// Gets the path of the licence file, which is preferred to the data file when it exists.
        /// </summary>
        public static string GetLicenseFilePath()
        {
            return Path.Combine(baseDirectory, LicenseFileName);
        }

        /// <summary>
        /// Gets the path of the file that holds a saved manual request.
        /// </summary>
        public static string GetUserDataFilePath()
        {
            return Path.Combine(baseDirectory, UserDataFileName);
        }

        public static List<int> GetPrimaryIds()
        {
            return primaryIds;
        }

        public static void SetPrimaryIds(List<int> ids)
        {
            primaryIds = ids;
        }

        public static List<int> GetSecondaryIds()
        {
            return secondaryIds;
        }

        public static void SetSecondaryIds(List<int> ids)
        {
            secondaryIds = ids;
        }

        /// <summary>
        /// Gets the product id: the first of the primary ids, or 0 when none is set.
        /// </summary>
        public static int GetProductId()
        {
            return primaryIds.Count > 0 ? primaryIds[0] : 0;
        }

        public static int GetServicePort()
        {
            return ServicePort;
        }

        public static string GetConfigValue()
        {
            return configValue;
        }

        public static void SetConfigValue(string value)
        {
            configValue = value;
        }

        public static string GetLastLoadedKey()
        {
            return lastLoadedKey;
        }

        public static void SetLastLoadedKey(string value)
        {
            lastLoadedKey = value;
        }

        public static bool ShouldUseOfflineMode()
        {
            return false;
        }

        public static int GetMaxIntervalSeconds()
        {
            return MaxIntervalSeconds;
        }

        public static string GetRegistrationText()
        {
            return RegistrationText;
        }

        public static string GetProductCode()
        {
            return ProductCode;
        }
    }
}
