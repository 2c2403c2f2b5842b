using Newtonsoft.Json;

namespace Zenvelia.SDK.Support.Objects
{
    /// <summary>
    /// Every setting of the add-in, as RegistryManager keeps it. The server app may overwrite most
    /// of them (ServerAppExtension); the defaults serve until it does.
    /// </summary>
    public class AddinSettings
    {
        /// <summary>
        /// Server root, ending in "/".
        /// </summary>
        public string Url { get; set; } = "";
        public string Username { get; set; } = "";
        public string UserId { get; set; } = "";

        /// <summary>
        /// The app password as stored: AES-encrypted, keyed on Username.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The plain app password, read and written through Password; set Username first.
        /// </summary>
        [SkipProperty]
        [JsonIgnore]
        public string AppPassword
        {
            get { return string.IsNullOrEmpty(Password) ? null : AES.Decrypt(Password, Username); }
            set { Password = string.IsNullOrEmpty(value) ? null : AES.Encrypt(value, Username); }
        }

        public AddinStatus Status { get; set; }
        public string DefaultLanguage { get; set; } = "en";
        public bool TalkEnabled { get; set; } = true;
        public bool GenerateTalkPassword { get; set; }

        public string HtmlSnippetPublicShare { get; set; } = "<p>You can upload your files to this folder: <a href=\"{URL}\">{URL}</a><br/>Password: {PASSWORD}<br/>Available until: {EXPIRATIONDATE}</p>";
        public string HtmlSnippetUploadFiles { get; set; } = "<p>Files shared with you:</p>{FILES}<p><a href=\"{URL}\">{URL}</a><br/>Password: {PASSWORD}<br/>Available until: {EXPIRATIONDATE}</p>";
        public string HtmlSnippetPassword { get; set; } = "<p>The password for the shared files: {PASSWORD}</p>";
        public string HtmlSnippetSecureMail { get; set; } = "<p>A secure mailbox has been opened for you: <a href=\"{URL}\">{URL}</a><br/>Password: {PASSWORD}</p>";

        public PasswordDialog PasswordDialog { get; set; }
        public string PathPublicShare { get; set; } = "Outlook/PublicShare/";
        public string PathUploadFiles { get; set; } = "Outlook/UploadFiles/";
        public string PathSecureMail { get; set; } = "Outlook/SecureMail/";

        public InterceptMode InterceptMode { get; set; }
        public PasswordSendMode SendMode { get; set; }
        public int Threshold { get; set; } = 10;
        /// <summary>
        /// ';'-separated domains or addresses.
        /// </summary>
        public string ExternalMails { get; set; } = "";
        public string InternalMails { get; set; } = "";
        public bool PopupExternalException { get; set; }

        public bool GuestAccountsEnabled { get; set; }
        public bool GuestAccountsEnforced { get; set; }
        public bool SecureMailEnabled { get; set; }
        public bool SecureMailEnforced { get; set; }
        public bool DisableSettings { get; set; }
        public bool DateAddition { get; set; }
        public bool InsertAtCursorEnabled { get; set; }
        public bool DebuggingEnabled { get; set; }
    }
}
