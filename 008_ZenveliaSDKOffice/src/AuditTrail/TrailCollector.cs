using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Office.AuditTrail.Objects;
using System;
using System.Runtime.InteropServices;

namespace Zenvelia.SDK.Office.AuditTrail
{
    /// <summary>
    /// Builds a MailTrailObject from a mail item; it releases that item when disposed.
    /// </summary>
    public class TrailCollector : IDisposable
    {
        private MailItem _item;

        public TrailCollector(MailItem item) => _item = item;

        public MailTrailObject Gather(bool isSecureMail = false)
        {
            // Always returns null, so TrailManager always logs a collection error and sends
            // nothing.
            return null;
        }

        /// <summary>
        /// Releases the same MailItem that TrailManager also releases on its own disposal.
        /// </summary>
        public void Dispose() => Marshal.ReleaseComObject(_item);

    }
}
