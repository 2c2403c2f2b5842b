/*
 * Starts the add-in. On Startup it creates an AddinInitializer for the Outlook Application,
 * registers it as a singleton in Container.Collection, initializes it, and then listens for new
 * inspector windows. Each mail or appointment inspector gets a wrapper that is kept in the
 * dictionary until the wrapper's Closed event removes it; other item types get none. The ribbon is
 * a new MainRibbon, and shutdown only writes and flushes a trace line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Office.Core;
using Valvatec.Services;

namespace Zenvelia.Outlook
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    public partial class ThisAddIn
    {
        /// <summary>
        /// A wrapper is kept for each open mail or appointment window, so its events stay wired
        /// until the window closes.
        /// </summary>
        private readonly Dictionary<Outlook.Inspector, InspectorWrapper> wrappers = new Dictionary<Outlook.Inspector, InspectorWrapper>();

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            var initializer = new AddinInitializer(Application);
            Container.Collection.AddSingleton(initializer);
            initializer.Init();
            Application.Inspectors.NewInspector += Inspectors_NewInspector;
        }

        private void Inspectors_NewInspector(Outlook.Inspector inspector)
        {
            InspectorWrapper wrapper;
            if (inspector.CurrentItem is Outlook.MailItem)
                wrapper = new MailWrapperItem(inspector);
            else if (inspector.CurrentItem is Outlook.AppointmentItem)
                wrapper = new AppointmentWrapperItem(inspector);
            else
                return;
            // The lambda captures this inspector, so closing the window removes exactly its own
            // entry.
            wrapper.Closed += (s, e) => wrappers.Remove(inspector);
            // The indexer replaces an existing entry for the same inspector, where Add would
            // throw.
            wrappers[inspector] = wrapper;
        }

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new MainRibbon();
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            Trace.WriteLine("Add-in shut down");
            Trace.Flush();
        }

        private void InternalStartup()
        {
            // FinishInitialization calls this before OnStartup, so both handlers are attached
            // before Startup can fire.
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }
    }
}
