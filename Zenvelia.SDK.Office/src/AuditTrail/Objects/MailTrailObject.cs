using System;
using System.Collections.Generic;
using Zenvelia.SDK.Networking.Objects;
using Zenvelia.SDK.Support.Objects;

namespace Zenvelia.SDK.Office.AuditTrail.Objects
{
    /// <summary>
    /// Unspecific collected mail trail object
    /// </summary>
    public class MailTrailObject
    {
        /// <summary>
        /// Subject
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Body content
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Attachments (excluding embedded/inline)
        /// </summary>
        public List<Networking.Objects.File> Attachments { get; set; }

        /// <summary>
        /// All Recipients (To/Cc/Bcc)
        /// </summary>
        public List<RecipientObject> Recipients { get; set; }

        /// <summary>
        /// Mail object details
        /// </summary>
        public MailTrailFrom From { get; set; }

        /// <summary>
        /// Time when message was send
        /// </summary>
        public DateTime Sent { get; set; }

        /// <summary>
        /// Share details
        /// </summary>
        public MailTrailShare Details { get; set; }
    }

    /// <summary>
    /// Share details
    /// </summary>
    public class MailTrailShare
    {
        /// <summary>
        /// Password only records whether one was set, not the value; expirationDate null means no
        /// expiry.
        /// </summary>
        public MailTrailShare(string name, bool password = false, DateTime? expirationDate = null, bool isSecureMail = false)
        {
            Name = name;
            Password = password;
            ExpirationDate = expirationDate;
            IsSecureMail = isSecureMail;
        }

        /// <summary>
        /// Has password
        /// </summary>
        public bool Password { get; set; }
        /// <summary>
        /// Expiration date
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// Name of share
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// IsSecureMail
        /// </summary>
        public bool IsSecureMail { get; set; }
    }

    /// <summary>
    /// From object
    /// </summary>
    public class MailTrailFrom
    {
        /// <summary>
        /// All three values are stored as given, with no checks.
        /// </summary>
        public MailTrailFrom(string name, string mail, string usernameZenvelia)
        {
            Name = name;
            Mail = mail;
            UsernameZenvelia = usernameZenvelia;
        }
        /// <summary>
        /// Name of sender
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Mail address of sender
        /// </summary>
        public string Mail { get; set; }
        /// <summary>
        /// Zenvelia username
        /// </summary>
        public string UsernameZenvelia { get; set; }
    }

    /// <summary>
    /// Has no members.
    /// </summary>
    public class MailTrailException
    {

    }

    /// <summary>
    /// Has no members.
    /// </summary>
    public class MailSettings
    {

    }
}
