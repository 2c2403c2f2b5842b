/*
 * Wraps one Outlook inspector window. The constructor builds an OutlookWrapperItem from the
 * window's current item and subscribes to the inspector's Activate and Close events. Close
 * unsubscribes both handlers, removes the task pane from the add-in's collection if one was set,
 * and then raises Closed so the owner can drop this wrapper. Subclasses override Activate.
 */
using System;
using Zenvelia.SDK.Support;

namespace Zenvelia.Outlook
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Keeps an opened item's window, the item and its task pane while the window is open.
    /// </summary>
    public abstract class InspectorWrapper
    {
        protected Outlook.Inspector Inspector { get; }
        protected OutlookWrapperItem WrapperItem { get; }
        protected Microsoft.Office.Tools.CustomTaskPane taskPane;

        public event EventHandler Closed;

        protected InspectorWrapper(Outlook.Inspector inspector)
        {
            Inspector = inspector;
            // Any item that is not a MailItem is cast to AppointmentItem, so another item type
            // throws here.
            if (inspector.CurrentItem is Outlook.MailItem mail)
                WrapperItem = new OutlookWrapperItem(mail);
            else
                WrapperItem = new OutlookWrapperItem((Outlook.AppointmentItem)inspector.CurrentItem);
            ((Outlook.InspectorEvents_10_Event)inspector).Activate += Activate;
            ((Outlook.InspectorEvents_10_Event)inspector).Close += Close;
        }

        protected virtual void Activate()
        {
        }

        private void Close()
        {
            ((Outlook.InspectorEvents_10_Event)Inspector).Activate -= Activate;
            ((Outlook.InspectorEvents_10_Event)Inspector).Close -= Close;
            if (taskPane != null)
                Globals.ThisAddIn.CustomTaskPanes.Remove(taskPane);
            // Raised last, after both handlers are detached, so the owner drops a wrapper that no
            // longer receives inspector events.
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
