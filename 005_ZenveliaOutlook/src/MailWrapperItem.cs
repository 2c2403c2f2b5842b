using Zenvelia.Extensions;
using Zenvelia.SDK.Logging;
using Zenvelia.SDK.Logging.Extensions;
using Zenvelia.SDK.Logging.Log4Net;
using Zenvelia.SDK.Office;
using Zenvelia.SDK.Office.ErrorTranslations;
using Zenvelia.SDK.Office.Mail;
using Zenvelia.SDK.Office.Recipients;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.ContentBody;
using Zenvelia.SDK.Support.CustomErrorPages;
using Zenvelia.SDK.Support.Notification;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI;
using Zenvelia.SDK.UI.Content.Language;
using Zenvelia.SDK.UI.FileShare;
using Zenvelia.SDK.UI.Resources;
using Newtonsoft.Json;

using Extensions = Zenvelia.Extensions;

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Controls;

namespace Zenvelia.Outlook
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// Inspector wrapper for mail items, with DPI lookup and task pane visibility handling.
    /// </summary>
    public class MailWrapperItem : InspectorWrapper
    {

        public MailWrapperItem(Outlook.Inspector inspector) : base(inspector)
        {
        }

        public Outlook.MailItem Item { get; private set; }

        public bool IsSecureMail = false;
        public bool IsSecureMailEnforced = false;

        /// <summary>
        /// Returns the DPI scale from vertical logical pixels per inch; at 120 dpi this is 120 / 96
        /// = 1.25, meaning 125%. The screen ratio computed alongside it is not returned.
        /// </summary>
        private float GetFactor()
        {
            Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
            IntPtr desktop = graphics.GetHdc();
            int LogicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.VERTRES);
            int PhysicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.DESKTOPVERTRES);
            int LogicalPixelsPerInch = GetDeviceCaps(desktop, (int)DeviceCap.LOGPIXELSY);
            float ScreenScalingFactor = (float)PhysicalScreenHeight / (float)LogicalScreenHeight; // 1.25 = 125%
            float f = LogicalPixelsPerInch / 96f; // 1.25 => 120dpi = 125%
            graphics.ReleaseHdc();

            return f;
        }

        /// <summary>
        /// Values are GDI GetDeviceCaps index constants and must keep these numbers.
        /// </summary>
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

        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);


        /// <summary>
        /// Whenever the task pane is hidden it is made visible again, so the user cannot close it.
        /// </summary>
        private void TaskPane_VisibleChanged(object sender, EventArgs e)
        {
            if (!taskPane.Visible)
            {
                new Thread(() =>
                {
                    taskPane.Visible = true;
                }).Start();
            }
        }

        protected override void Activate()
        {
            base.Activate();
        }

        /// <summary>
        /// Marks the item "isHandled" only when the send was not cancelled, so a cancelled item is
        /// processed again on the next send.
        /// </summary>
        private void Send_Mail(ref bool Cancel)
        {
            MailEventHandler mailEventHandler = new MailEventHandler();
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
