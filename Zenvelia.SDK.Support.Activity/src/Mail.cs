/*
 * Data shapes for an activity mail: a subject, the kind of activity and a collection of
 * recipients, each tagged with the kind of address it uses.
 */
using System.Collections.Generic;

namespace Zenvelia.SDK.Support.Activity
{
    public class ActivityMail
    {
        public int Id { get; set; }
        public string Subject { get; set; }
        public ICollection<MailRecipient> Recipients { get; set; }
        public MailActivityType Type { get; set; }
    }

    public class MailRecipient
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public MailRecipientType Type { get; set; }
    }

    public enum MailActivityType
    {
        FileUpload = 0,
        PublicShare = 1,
        SecureMailbox = 2
    }

    public enum MailRecipientType
    {
        /// <summary>
        /// These members have no explicit values, so they take 0, 1 and 2 in declaration order, and
        /// reordering them changes their numeric values.
        /// </summary>
        Mail, ZenveliaUser, ZenveliaGuest
    }
}
