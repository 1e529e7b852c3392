/*
 * Checks how UserAccountControl.IsEnabled reads the UAC policy values from the machine registry
 * key. Each case rebuilds that key with only the given values, asks for the result and then
 * deletes the key again.
 */
using Microsoft.Win32;
using SylaRen.WFWCommon.Tools;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Writes the UAC policy values into the machine registry (Mono keeps its own) and removes them
    /// afterwards.
    /// </summary>
    public class UserAccountControlTests
    {
        private const string PolicyKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System";

        /// <summary>
        /// Takes alternating names and values and writes each value as a DWORD.
        /// </summary>
        private static bool IsEnabledWith(params object[] nameValuePairs)
        {
            // The key is deleted first so values from an earlier case cannot carry over, and
            // passing false means a missing key is not an error.
            Registry.LocalMachine.DeleteSubKeyTree(PolicyKey, false);
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(PolicyKey))
                {
                    for (int i = 0; i < nameValuePairs.Length; i += 2)
                    {
                        key.SetValue((string)nameValuePairs[i], nameValuePairs[i + 1], RegistryValueKind.DWord);
                    }
                }

                return UserAccountControl.IsEnabled();
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(PolicyKey, false);
            }
        }

        [Fact]
        public void IsEnabledFollowsThePolicyValues()
        {
            // EnableLUA 0 turns UAC off, and with EnableLUA 1, both prompt values at 0 still count
            // as off, while a non-zero ConsentPromptBehaviorAdmin or PromptOnSecureDesktop counts
            // as on.
            Assert.False(IsEnabledWith("EnableLUA", 0));
            Assert.False(IsEnabledWith("EnableLUA", 1, "ConsentPromptBehaviorAdmin", 0, "PromptOnSecureDesktop", 0));
            Assert.True(IsEnabledWith("EnableLUA", 1, "ConsentPromptBehaviorAdmin", 5));
            Assert.True(IsEnabledWith("EnableLUA", 1, "PromptOnSecureDesktop", 1));
        }

        [Fact]
        public void IsEnabledDefaultsToTheOperatingSystemWithoutThePolicyKey()
        {
            Registry.LocalMachine.DeleteSubKeyTree(PolicyKey, false);

            // Without the policy key, the result falls back to OperatingSystem.IsVista(), which is
            // false on this host.
            Assert.Equal(OperatingSystem.IsVista(), UserAccountControl.IsEnabled());
            Assert.False(OperatingSystem.IsVista());
        }
    }
}
