using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Office.AuditTrail.Objects;
using Zenvelia.SDK.Office.Objects;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Settings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Exception = System.Exception;

namespace Zenvelia.SDK.Office.AuditTrail
{
    /// <summary>
    /// Builds a MailTrailObject from a mail item; it releases that item when disposed.
    /// </summary>
    public class TrailCollector : IDisposable
    {
        private MailItem _item;

        public TrailCollector(MailItem item) => _item = item;

        /// <summary>
        /// Collects the sent mail: its attachments that are not embedded, the recipients checked
        /// against the domain lists, the sender and the share stored on the item. Returns null
        /// when the item cannot be read.
        /// </summary>
        public MailTrailObject Gather(bool isSecureMail = false)
        {
            try
            {
                var item = new OutlookWrapperItem(_item);
                var holder = RegistryManager.Instance.Holder;
                var sender = new Office.Sender(item).Get();
                var path = Property("zenveliapath");

                List<IFile> files;
                using (var attachments = new Attachments.Attachments(item))
                {
                    files = attachments.Get();
                }

                return new MailTrailObject
                {
                    Subject = item.Subject,
                    Body = item.Body,
                    Attachments = files.Where(x => !x.IsEmbedded).Select(x => new Networking.Objects.File { Name = x.Name, Type = x.Mime }).ToList(),
                    Recipients = new Recipients.Recipients(item, holder.InternalMails?.Split(';').ToList(), holder.ExternalMails?.Split(';').ToList()).Check(),
                    From = new MailTrailFrom(sender.Name, sender.Mail, holder.Username),
                    Sent = DateTime.Now,
                    Details = string.IsNullOrEmpty(path) ? null : new MailTrailShare(path, isSecureMail: isSecureMail || Property("zenveliasharetype") == OutlookMailSendType.SecureMail.ToString())
                };
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Audit Trail. Collecting failed: {ex.Message} {ex.StackTrace}");
                return null;
            }
        }

        private string Property(string key)
        {
            var property = _item.UserProperties.Find(key, true);
            return property == null ? "" : (string)property.Value;
        }

        /// <summary>
        /// Releases the MailItem; a TrailManager that has sent does not release it again.
        /// </summary>
        public void Dispose() => Marshal.ReleaseComObject(_item);

    }
}
