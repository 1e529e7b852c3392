/*
 * Decides whether User Account Control should be treated as on by reading policy values from the
 * local machine registry. IsEnabled starts from OperatingSystem.IsVista() as its default and lets
 * the EnableLUA value override it. Only when that value is on does it read two more values, which
 * can turn the answer back to off. Any of the registry failures caught below yields true.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security;
using Microsoft.Win32;

namespace SylaRen.WFWCommon.Tools
{
    /// <summary>
    /// Functions for determining whether User Account Control (UAC) is enabled,
    /// and whether an application is being run elevated.
    /// </summary>
    public static class UserAccountControl
    {
        /// <summary>
        /// Registry key which stores the UAC configuration.
        /// </summary>
        private const string RegistryKeyName =
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";
        /// <summary>
        /// Registry value which indicates whether UAC is enabled.
        /// </summary>
        private const string RegEnableLUA = "EnableLUA";
        /// <summary>
        /// Registry value which says what UAC does for admins.
        /// </summary>
        private const string RegConsentPromptBehaviorAdmin =
            "ConsentPromptBehaviorAdmin";
        /// <summary>
        /// Registry value which says whether UAC secure desktop is enabled.
        /// </summary>
        private const string RegPromptOnSecureDesktop =
            "PromptOnSecureDesktop";

        /// <summary>
        /// Determines whether UAC is present and enabled on the local machine.
        /// </summary>
        /// <returns>
        /// True if the LUA bit is enabled by any of:
        ///  - Security policy
        ///  - Machine policy
        ///  - Windows installer runasadmin patches
        /// False if the LUA bit is disabled.
        /// </returns>
        public static bool IsEnabled()
        {
            // Default used when the policy key or the EnableLUA value is absent.
            bool uacIsEnabled = OperatingSystem.IsVista();

            try
            {
                // Read EnableLUA, ConsentPromptBehaviorAdmin, and
                // PromptOnSecureDesktop from the registry
                using (RegistryKey keyCurrent =
                    Registry.LocalMachine.OpenSubKey(RegistryKeyName))
                {
                    // OpenSubKey returns null for a missing key; then nothing below runs and the
                    // default from above is returned.
                    if (keyCurrent != null)
                    {
                        // EnableLUA is normally a DWORD, and Convert.ToBoolean maps any nonzero
                        // number to true; if the value is missing, GetValue hands back the bool
                        // default, which converts to itself.
                        uacIsEnabled = Convert.ToBoolean(
                            keyCurrent.GetValue(
                                RegEnableLUA,
                                uacIsEnabled),
                            CultureInfo.InvariantCulture);

                        // Example: EnableLUA 1, ConsentPromptBehaviorAdmin 0 and
                        // PromptOnSecureDesktop 0 give false; the same with
                        // ConsentPromptBehaviorAdmin 5 gives true. With EnableLUA 0 the other two
                        // values are never read.
                        if (uacIsEnabled)
                        {
                            // Zero defaults mean a missing value counts as the off setting for
                            // that value.
                            int consentPromptBehaviorAdmin = 0;
                            int promptOnSecureDesktop = 0;

                            // The casts assume both values are stored as DWORDs, which GetValue
                            // returns as int.
                            consentPromptBehaviorAdmin =
                                (int)keyCurrent.GetValue(
                                    RegConsentPromptBehaviorAdmin,
                                    consentPromptBehaviorAdmin);
                            promptOnSecureDesktop =
                                (int)keyCurrent.GetValue(
                                    RegPromptOnSecureDesktop,
                                    promptOnSecureDesktop);

                            // UAC is only _really_ disabled if LUA is on and
                            // ConsentPromptBehaviorAdmin==0 and
                            // PromptOnSecureDesktop==0
                            uacIsEnabled = consentPromptBehaviorAdmin != 0 ||
                                promptOnSecureDesktop != 0;
                        }
                    }
                }
            }
            catch (SecurityException)
            {
                // We can't read the registry key, so assume it's on
                uacIsEnabled = true;
            }
            catch (ObjectDisposedException)
            {
                // We can't read the registry key, so assume it's on
                uacIsEnabled = true;
            }
            catch (IOException)
            {
                // We can't read the registry key, so assume it's on
                uacIsEnabled = true;
            }
            catch (UnauthorizedAccessException)
            {
                // We can't read the registry key, so assume it's on
                uacIsEnabled = true;
            }

            // Only the four exception types above are turned into true; any other exception
            // propagates to the caller.
            return uacIsEnabled;
        }
    }
}
