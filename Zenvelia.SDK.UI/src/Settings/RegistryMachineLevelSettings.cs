using Microsoft.Win32;

namespace Zenvelia.SDK.UI.Settings
{
    /// <summary>
    /// What an administrator sets for every user of the machine, under HKLM\Software\Zenvelia.
    /// </summary>
    public class RegistryMachineLevelSettings
    {
        private const string KeyPath = @"Software\Zenvelia";

        /// <summary>
        /// The server every user of the machine logs in to; null when none is set.
        /// </summary>
        public string GetDefaultZenveliaUrl()
        {
            return Read("DefaultZenveliaUrl") as string;
        }

        /// <summary>
        /// An option is locked by a DWORD 0 named as its GlobalSettings flag.
        /// </summary>
        public bool IsEnabled(string name)
        {
            return !(Read(name) is int value) || value != 0;
        }

        private object Read(string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(KeyPath))
            {
                return key?.GetValue(name);
            }
        }
    }
}
