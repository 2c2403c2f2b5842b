using System;
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Valvatec.Services;

namespace Zenvelia.Outlook
{
    public partial class ThisAddIn
    {
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            var initializer = new AddinInitializer(Application);
            Container.Collection.AddSingleton(initializer);
            initializer.Init();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            Trace.WriteLine("Add-in shut down");
            Trace.Flush();
        }

        private void InternalStartup()
        {
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }
    }
}
