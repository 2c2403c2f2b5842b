/*
 * Copies mail-sending options from an AddinSettings instance into a flatter object. It splits the
 * semicolon-separated internal and external mail strings into lists, and it treats any enforced
 * feature as enabled.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenvelia.SDK.Support.Objects
{
    public class SendMailSettingsObject
    {
        
        public SendMailSettingsObject(AddinSettings settings)
        {
            // String.Split keeps empty entries, so "x;y;" gives three items with the last one
            // empty, and an empty string gives one empty item; a null string throws.
            InternalMails = settings.InternalMails.Split(';').ToList();
            ExternalMails = settings.ExternalMails.Split(';').ToList();
            InterceptMode = settings.InterceptMode;
            PasswordDialog = settings.PasswordDialog;
            Threshold = settings.Threshold;
            SecureMailEnforced = settings.SecureMailEnforced;
            // Enforced implies enabled: a true enforced flag forces the enabled flag to true,
            // whatever the stored enabled value says.
            SecureMailEnabled = settings.SecureMailEnabled || settings.SecureMailEnforced;
            GuestAccountsEnforced = settings.GuestAccountsEnforced;
            GuestAccountsEnabled = settings.GuestAccountsEnabled || settings.GuestAccountsEnforced;                   
        }

        public bool SecureMailEnabled { get; set; }
        public bool SecureMailEnforced { get; set; }
        public InterceptMode InterceptMode { get; set; }
        public int Threshold { get; set; }
        public List<string> InternalMails { get; set; }
        public List<string> ExternalMails { get; set; }
        public PasswordDialog PasswordDialog { get; set; }
        public bool GuestAccountsEnabled { get; set; }
        public bool GuestAccountsEnforced { get; set; }
    }
}
