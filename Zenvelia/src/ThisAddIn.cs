using System;
using System.Diagnostics;
using System.IO;
using Zenvelia.Data;
using Zenvelia.Data.Logging;
using Zenvelia.Forms;
using Zenvelia.SDK.Logging;

namespace Zenvelia
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// Time between two activity syncs with the server, in milliseconds.
        /// </summary>
        private const int ActivityInterval = 5 * 60 * 1000;

        /// <summary>
        /// Held for the add-in's life, so that its timer is not collected.
        /// </summary>
        private ActivityBackground activityBackground;

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            if (DynamicSettings.Settings.DebugMode)
            {
                var logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenveliaOutlook", "Zenvelia.log");
                Trace.Listeners.Add(new ValvatecListener(CoreAssembly.Version.ToString(), Application.Version, Environment.OSVersion.VersionString, logPath));
            }

            Language.Init(DynamicSettings.Settings.SetLanguage);
            try
            {
                InitViews();
            }
            catch (Exception ex)
            {
                // Where WPF is missing the views can't be built; the add-in runs on without them.
                Logger.TraceLine($"{ex.Message} {ex.InnerException}");
            }

            if (!DynamicSettings.Settings.DisableActivity)
            {
                activityBackground = new ActivityBackground(ActivityInterval);
            }
            Logger.TraceLine("Add-in started");
        }

        /// <summary>
        /// The windows the explorer's buttons open; MainRibbonv2 adds those of a mail.
        /// </summary>
        private void InitViews()
        {
            Wrapper.Init();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            Logger.TraceLine("Add-in shut down");
            Logger.ForceFlush();
        }

        /// <summary>
        /// The explorer's HomeRibbon is built on the ribbon factory (Globals.Ribbons.HomeRibbon);
        /// the compose windows get MainRibbonv2's markup.
        /// </summary>
        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            new HomeRibbon();
            return new MainRibbonv2();
        }

        private void InternalStartup()
        {
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }
    }
}
