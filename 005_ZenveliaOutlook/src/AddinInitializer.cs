using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Zenvelia.SDK.Logging;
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
        }
    }
}
