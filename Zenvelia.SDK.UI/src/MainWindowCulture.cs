using System.Globalization;

namespace Zenvelia.SDK.UI
{
    /// <summary>
    /// The culture of the operating system, whatever culture the add-in set on its threads.
    /// </summary>
    public static class MainWindowCulture
    {
        public static CultureInfo SystemCulture => CultureInfo.InstalledUICulture;
    }
}
