using Zenvelia.SDK.Support.Objects;

namespace Zenvelia.SDK.Support.Settings
{
    /// <summary>
    /// The add-in's settings, kept under HKEY_CURRENT_USER\Software\Zenvelia.
    /// </summary>
    public static class RegistryManager
    {
        public static RegistryEngine<AddinSettings> Instance { get; } = new RegistryEngine<AddinSettings>(@"Software\Zenvelia");
    }
}
