/*
 * Wraps an appointment opened in an inspector and sends its Send event through MailEventHandler,
 * which may upload the attachments and decides whether the send goes ahead. When the send goes
 * ahead, the item is marked isHandled.
 */
using Zenvelia.SDK.Logging;
using Zenvelia.SDK.Office.Mail;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Settings;



using Zenvelia.SDK.UI;

namespace Zenvelia.Outlook
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    public class AppointmentWrapperItem : InspectorWrapper
    {

        public AppointmentWrapperItem(Outlook.Inspector inspector) : base(inspector)
        {
            Item = (Outlook.AppointmentItem)inspector.CurrentItem;
            ((Outlook.ItemEvents_10_Event)Item).Send += Send_Mail;
        }

        public Outlook.AppointmentItem Item { get; private set; }

        public bool IsSecureMail = false;
        public bool IsSecureMailEnforced = false;

        protected override void Activate()
        {
            base.Activate();
        }

        private void Send_Mail(ref bool Cancel)
        {
            MailEventHandler mailEventHandler = new MailEventHandler();
            // SendMail returns true to stop the send, so Cancel is whatever it decides.
            // IsSecureMail picks the secure mail path.
            Cancel = mailEventHandler.SendMail(WrapperItem, IsSecureMail);
            if (!Cancel)
            {
                using (StorageItem storageItem = new StorageItem(WrapperItem))
                {
                    storageItem.SetProperty("isHandled", "1");
                }
            }
        }
    }
}
