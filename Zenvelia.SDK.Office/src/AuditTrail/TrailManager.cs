/*
 * Runs one audit trail for a mail item. The constructor picks the destination by location: a JSON
 * file in the default folder, or a post to the server. Send gathers the trail through a
 * TrailCollector and hands it to that destination. Dispose releases the item only while the field
 * is still set, and Send clears that field once the collector has released the item.
 */
using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Office.AuditTrail.Objects;
using Zenvelia.SDK.Office.AuditTrail.Sender;
using Zenvelia.SDK.Support;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Zenvelia.SDK.Office.AuditTrail
{
    /// <summary>
    /// Manager class for Audit Trail
    /// </summary>
    public class TrailManager : IDisposable
    {
        private MailItem _item;

        IAuditTrail _auditTrail;

        /// <summary>
        /// Create <see cref="TrailManager"/>
        /// </summary>
        /// <param name="item">Mail item</param>
        /// <param name="loc">Location</param>
        public TrailManager(MailItem item, AuditTrailLocation loc = AuditTrailLocation.File)
        {
            _item = item;
            if (loc == AuditTrailLocation.File)
            {
                _auditTrail = new FileTrail("");
            }
            else if (loc == AuditTrailLocation.Http)
            {
                _auditTrail = new HttpTrail();
            }
         }

        public void Send()
        {
            Trace.WriteLine("Audit Trail. Start, sending later as " + _auditTrail.GetType().ToString());
            MailTrailObject result;
            using (var collector = new TrailCollector(_item))
            {
                result = collector.Gather();
            }
            // The collector's Dispose has already released the COM object, so clearing the field
            // stops this class's Dispose from releasing it a second time.
            _item = null;
            if (result == null)
            {
                Trace.WriteLine("Audit Trail. Error after attempting to collect the information.");
                return;
            }
            _auditTrail.Send(result);
            Trace.WriteLine("Audit Trail. Sent");
        }


        /// <summary>
        /// Releases _item unless Send's TrailCollector has already released it.
        /// </summary>
        public void Dispose()
        {
            if (_item != null) Marshal.ReleaseComObject(_item);
        }

    }
}
