using System.Diagnostics;
using System.Linq;
using Zenvelia.SDK.Licensing;
using Zenvelia.SDK.Office.Attachments;
using Zenvelia.SDK.Office.Recipients;
using Zenvelia.SDK.Support;

namespace Zenvelia.SDK.Office
{
    public partial class OutlookMailSend
    {
        private OutlookWrapperItem _currentMailItem;

        /// <summary>
        /// Decides what happens on send: an item already handled, or one that needs no
        /// interception, goes out as it is (SettingsOpen); a secure mail, asked for or enforced,
        /// goes through the secure mailbox; attachments that the recipients and the intercept mode
        /// hold back are uploaded instead. Fills <see cref="Files"/> and
        /// <see cref="foundRecipients"/>, marking the files to remove from the item.
        /// </summary>
        public OutlookMailSendType CancelSend(bool isSecureMail)
        {
            var handled = _currentMailItem.UserProperties?.Find("isHandled", true);
            if (handled != null && handled.Value == "1")
            {
                Trace.WriteLine("OutlookMailSend: Item already handled.");
                return OutlookMailSendType.SettingsOpen;
            }

            _attachments = new Attachments.Attachments(_currentMailItem);
            Files = _attachments.Get();

            _sdkRecipientsCheck = new Recipients.Recipients(_currentMailItem, _settings.InternalMails, _settings.ExternalMails);
            foundRecipients = _sdkRecipientsCheck.Check(_currentMailItem.IsAppointment);

            if ((isSecureMail || _settings.SecureMailEnforced) && LicenseManager.Instance.IsSecureMailEnabled)
            {
                Trace.WriteLine("OutlookMailSend: Secure mail.");
                MarkForUpload();
                return OutlookMailSendType.SecureMail;
            }

            if (!LicenseManager.Instance.IsInterceptMailEnabled)
            {
                Trace.WriteLine("OutlookMailSend: Intercepting mail is not licensed.");
                return OutlookMailSendType.SettingsOpen;
            }

            _attachmentsIntercept = new AttachmentsIntercept(Files, _settings);
            if (!new RecipientsIntercept(foundRecipients).Intercept() || !_attachmentsIntercept.Intercept())
            {
                return OutlookMailSendType.SettingsOpen;
            }

            MarkForUpload();
            return OutlookMailSendType.UploadFiles;
        }

        private void MarkForUpload()
        {
            foreach (var file in Files.Where(x => !x.IsEmbedded))
            {
                file.Remove = true;
            }
        }
    }
}
