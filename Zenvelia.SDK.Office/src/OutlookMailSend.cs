/*
 * Holds an Outlook mail item with its send settings; on Dispose it tears down the attachment and
 * recipient helpers and releases the mail item's COM object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Office.Attachments;
using Zenvelia.SDK.Office.Objects;
using Zenvelia.SDK.Office.Recipients;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Objects;
using Exception = System.Exception;

namespace Zenvelia.SDK.Office
{
    public partial class OutlookMailSend : IDisposable
    {
        private Zenvelia.SDK.Support.Objects.SendMailSettingsObject _settings;
        private Attachments.Attachments _attachments;
        private AttachmentsIntercept _attachmentsIntercept;
        private Recipients.Recipients _sdkRecipientsCheck;

        public List<IFile> Files;
        public List<RecipientObject> foundRecipients;

        public OutlookMailSend(OutlookWrapperItem mailItem, Zenvelia.SDK.Support.Objects.SendMailSettingsObject settings)
        {
            _currentMailItem = mailItem;
            _settings = settings;
        }

        public void Dispose()
        {
            if (_attachments != null) _attachments.Dispose();
            // The intercept reference is only dropped, not disposed.
            _attachmentsIntercept = null;

            if (_sdkRecipientsCheck != null) _sdkRecipientsCheck.Dispose();

            // Releases the wrapper passed to the constructor, so nothing should touch the mail
            // item after Dispose.
            Marshal.ReleaseComObject(_currentMailItem);
        }
    }
}
