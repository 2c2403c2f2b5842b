/*
 * Wraps a mail opened in an inspector. Its Send event goes through MailEventHandler, and a send
 * that goes ahead marks the item isHandled. With the activity tracker licensed, a mail that
 * already carries a zenveliashareid gets an activity pane docked on top. The pane is sized to the
 * screen's DPI and shown again whenever it is hidden.
 */
using Microsoft.Office.Core;
using Zenvelia.Outlook.TaskPane;
using Zenvelia.SDK.Licensing;
using Zenvelia.SDK.Logging;
using Zenvelia.SDK.Office;
using Zenvelia.SDK.Office.Mail;
using Zenvelia.SDK.Office.Recipients;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.ContentBody;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI;
using Zenvelia.SDK.UI.Content.Language;
using Newtonsoft.Json;


using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace Zenvelia.Outlook
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    public class MailWrapperItem : InspectorWrapper
    {

        public MailWrapperItem(Outlook.Inspector inspector) : base(inspector)
        {
            // The cast throws for an inspector whose CurrentItem is not a MailItem.
            Item = (Outlook.MailItem)inspector.CurrentItem;
            ((Outlook.ItemEvents_10_Event)Item).Send += Send_Mail;
            if (LicenseManager.Instance.IsActivityTrackerEnabled)
                AddTaskPane(inspector);
        }

        /// <summary>
        /// The activity pane of a shared mail, docked on top at the screen's scale.
        /// </summary>
        private void AddTaskPane(Outlook.Inspector inspector)
        {
            try
            {
                // The share id is written by MailShareResultWrapper.ParseResult, so only mails
                // that were already shared get a pane.
                if (string.IsNullOrEmpty(new StorageItem(WrapperItem).GetProperty("zenveliashareid")))
                    return;
                taskPane = Globals.ThisAddIn.CustomTaskPanes.Add(new ZenveliaActivityTaskPane(Item), "Zenvelia", inspector);
                taskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionTop;
                // The restriction keeps the pane from being moved away from the top.
                taskPane.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
                // A height of 50 is scaled by GetFactor; for example, at 120 dpi 50 × 1.25 = 62.5,
                // which the int cast cuts to 62.
                taskPane.Height = (int)(50 * GetFactor());
                taskPane.VisibleChanged += TaskPane_VisibleChanged;
                ShowTaskPane();
            }
            catch (Exception ex)
            {
                // A failure only skips the pane; the Send handler was attached before this and
                // stays in place.
                Trace.WriteLine("MailWrapperItem: task pane " + ex.Message);
            }
        }

        public Outlook.MailItem Item { get; private set; }

        public bool IsSecureMail = false;
        public bool IsSecureMailEnforced = false;

        private float GetFactor()
        {
            // The device context of the whole screen (window handle zero) is read for its DPI;
            // GetHdc must be matched by ReleaseHdc before Dispose.
            Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
            IntPtr desktop = graphics.GetHdc();
            int LogicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.VERTRES);
            int PhysicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.DESKTOPVERTRES);
            int LogicalPixelsPerInch = GetDeviceCaps(desktop, (int)DeviceCap.LOGPIXELSY);
            float ScreenScalingFactor = (float)PhysicalScreenHeight / (float)LogicalScreenHeight; // 1.25 = 125%
            // Only the DPI ratio is returned: 96 dpi gives 1 and 144 dpi gives 1.5.
            float f = LogicalPixelsPerInch / 96f; // 1.25 => 120dpi = 125%
            graphics.ReleaseHdc();
            graphics.Dispose();

            return f;
        }

        public enum DeviceCap
        {
            /// <summary>
            /// Logical pixels inch in Y
            /// </summary>
            LOGPIXELSY = 90,

            /// <summary>
            /// Vertical height in pixels
            /// </summary>
            VERTRES = 10,

            /// <summary>
            /// Vertical height of entire desktop in pixels
            /// </summary>
            DESKTOPVERTRES = 117
        }

        /// <summary>
        /// Native GDI call that returns the capability selected by a DeviceCap value for the given
        /// device context.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);


        /// <summary>
        /// Whenever the task pane is hidden it is made visible again, so the user cannot close it.
        /// The pane is shown again on the UI thread once this event has returned.
        /// </summary>
        private void TaskPane_VisibleChanged(object sender, EventArgs e)
        {
            if (!taskPane.Visible)
            {
                taskPane.Control.BeginInvoke(new Action(() =>
                {
                    taskPane.Visible = true;
                }));
            }
        }

        protected override void Activate()
        {
            base.Activate();
        }

        private void Send_Mail(ref bool Cancel)
        {
            MailEventHandler mailEventHandler = new MailEventHandler();
            // Cancel follows SendMail: true keeps the mail from being sent, and false lets it go
            // and stamps isHandled = 1 on the item.
            Cancel = mailEventHandler.SendMail(WrapperItem, IsSecureMail);
            if (!Cancel)
            {
                using (StorageItem storageItem = new StorageItem(Item))
                {
                    storageItem.SetProperty("isHandled", "1");
                }
            }
        }

        private void ShowTaskPane()
        {
            taskPane.Visible = true;
        }
    }
}
