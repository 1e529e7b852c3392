/*
 * Tells which family and version of Windows the program runs on, from Environment.OSVersion.
 */
using System;

namespace SylaRen.WFWCommon.Tools
{
    /// <summary>
    /// Operating system version checks.
    /// </summary>
    public static class OperatingSystem
    {
        /// <summary>
        /// Determines whether the program runs on Windows Vista (Windows NT 6.0) or later.
        /// </summary>
        /// <returns>True on Windows NT 6.0 or later, false on any other system.</returns>
        public static bool IsVista()
        {
            var version = Environment.OSVersion;

            return version.Platform == PlatformID.Win32NT && version.Version.Major >= 6;
        }
    }
}
