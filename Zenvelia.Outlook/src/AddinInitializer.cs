using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Zenvelia.SDK.Logging;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Office;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI;
using Zenvelia.SDK.UI.Content.Language;
using Zenvelia.SDK.UI.Login;
namespace Zenvelia.Outlook
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Starts the add-in's services. Settings reads windowsVersion and addinVersion by reflection.
    /// </summary>
    public class AddinInitializer
    {
        public string windowsVersion;
        public string addinVersion;
        public string logPath;

        private readonly Outlook.Application application;

        public AddinInitializer(Outlook.Application application)
        {
            this.application = application;
            windowsVersion = Environment.OSVersion.VersionString;
            addinVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zenvelia", "Logs", "Zenvelia.Outlook.log");
        }

        public void Init()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(logPath));
            Trace.AutoFlush = true;
            Trace.Listeners.Add(new ValvatecListener(addinVersion, application.Version, windowsVersion, logPath));
            // Run off the caller's thread, so the awaits inside don't wait for the thread that
            // blocks here.
            Task.Run(Connect).GetAwaiter().GetResult();

            try
            {
                new AttachmentLimitOverride().Override(application.Session);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("AddinInitializer: attachment limit " + ex.Message);
            }

            // Without a saved login the ribbon shows nothing, so the login window opens here.
            if (RegistryManager.Instance.Holder.Status != AddinStatus.LoggedIn)
            {
                try
                {
                    Login();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("AddinInitializer: login window " + ex.Message);
                }
            }
        }

        private void Login()
        {
            var culture = new CultureInfo(RegistryManager.Instance.Holder.DefaultLanguage);
            new MainWindow(new LoginControl(windowsVersion, addinVersion, culture), OperationTranslations.Login).ShowDialog();
        }

        /// <summary>
        /// Reads the saved settings and, when a server is saved, points HttpManager at it with the
        /// saved login and loads the server's policy and the licence. A failure is logged and the
        /// add-in starts without them.
        /// </summary>
        public async Task Connect()
        {
            try
            {
                RegistryManager.Instance.Read();
                var settings = RegistryManager.Instance.Holder;
                if (string.IsNullOrEmpty(settings.Url))
                {
                    Trace.WriteLine("AddinInitializer: no server saved");
                    return;
                }

                HttpManager.Initialize(settings.Url, settings.Username, settings.AppPassword);
                await ZenveliaSettingsCache.Init(settings.Status, addinVersion);
                Trace.WriteLine("AddinInitializer: connected to " + settings.Url);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("AddinInitializer: " + ex.Message);
            }
        }
    }
}
