/*
 * Turns the in-memory AddinSettings into bindable properties. Getters and setters pass straight
 * through to the Holder with no copy or validation, so any other reader of the Holder sees a
 * change at once. The read-only flags each ask RegistryMachineLevelSettings.IsEnabled with their
 * own property name through nameof, so renaming one of them changes the key it looks up. Username
 * and ServerUrl have no setter.
 */
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;

namespace Zenvelia.SDK.UI.Settings
{
    /// <summary>
    /// The settings panel's view of RegistryManager's Holder, under the server app's key names:
    /// a value set here is in the Holder, and RegistryManager.Instance.Write() saves it. Each
    /// XEnabled flag tells whether the administrator left that option open (see
    /// RegistryMachineLevelSettings.IsEnabled).
    /// </summary>
    public class GlobalSettings
    {
        /// <summary>
        /// Captured at construction: if RegistryManager.Instance.Holder is later replaced, this
        /// instance keeps working on the old object.
        /// </summary>
        private readonly AddinSettings _holder = RegistryManager.Instance.Holder;
        /// <summary>
        /// Each instance has its own reader, and every flag getter queries it again; nothing is
        /// cached here.
        /// </summary>
        private readonly RegistryMachineLevelSettings _machine = new RegistryMachineLevelSettings();

        public string Username => _holder.Username;
        public string ServerUrl => _holder.Url;
        /// <summary>
        /// The public names differ from the Holder's: AttachmentMode maps to InterceptMode.
        /// </summary>
        public InterceptMode AttachmentMode { get => _holder.InterceptMode; set => _holder.InterceptMode = value; }
        public PasswordSendMode SendMode { get => _holder.SendMode; set => _holder.SendMode = value; }
        /// <summary>
        /// Maps to Threshold with no range check, so any int, including zero or a negative value,
        /// is stored as given.
        /// </summary>
        public int AttachmentSize { get => _holder.Threshold; set => _holder.Threshold = value; }
        public bool DateAddition { get => _holder.DateAddition; set => _holder.DateAddition = value; }
        /// <summary>
        /// Maps to DebuggingEnabled.
        /// </summary>
        public bool DebugMode { get => _holder.DebuggingEnabled; set => _holder.DebuggingEnabled = value; }
        public bool DisableSettings { get => _holder.DisableSettings; set => _holder.DisableSettings = value; }
        public bool GuestAccountsEnabled { get => _holder.GuestAccountsEnabled; set => _holder.GuestAccountsEnabled = value; }
        public bool GuestAccountsEnforced { get => _holder.GuestAccountsEnforced; set => _holder.GuestAccountsEnforced = value; }
        /// <summary>
        /// Maps to the Holder's InsertAtCursorEnabled; the machine flag further down has that same
        /// name but is a different value.
        /// </summary>
        public bool InsertAtCursor { get => _holder.InsertAtCursorEnabled; set => _holder.InsertAtCursorEnabled = value; }
        /// <summary>
        /// Maps to the Holder's SecureMailEnabled, which is unrelated to the machine flag of that
        /// name below.
        /// </summary>
        public bool SecureMail { get => _holder.SecureMailEnabled; set => _holder.SecureMailEnabled = value; }
        public bool SecureMailEnforced { get => _holder.SecureMailEnforced; set => _holder.SecureMailEnforced = value; }
        public bool GenerateTalkPassword { get => _holder.GenerateTalkPassword; set => _holder.GenerateTalkPassword = value; }
        public bool TalkEnabled { get => _holder.TalkEnabled; set => _holder.TalkEnabled = value; }
        /// <summary>
        /// Maps to PasswordDialog.
        /// </summary>
        public PasswordDialog PasswordControlBehavior { get => _holder.PasswordDialog; set => _holder.PasswordDialog = value; }
        public string SecureMailHtml { get => _holder.HtmlSnippetSecureMail; set => _holder.HtmlSnippetSecureMail = value; }
        /// <summary>
        /// ShareFile maps to the upload-files snippet, and ShareFolder below maps to the
        /// public-share snippet.
        /// </summary>
        public string ShareFileHtml { get => _holder.HtmlSnippetUploadFiles; set => _holder.HtmlSnippetUploadFiles = value; }
        public string ShareFolderHtml { get => _holder.HtmlSnippetPublicShare; set => _holder.HtmlSnippetPublicShare = value; }
        public string PasswordHtml { get => _holder.HtmlSnippetPassword; set => _holder.HtmlSnippetPassword = value; }
        /// <summary>
        /// Maps to DefaultLanguage.
        /// </summary>
        public string SetLanguage { get => _holder.DefaultLanguage; set => _holder.DefaultLanguage = value; }

        /// <summary>
        /// nameof passes the flag's own name, here "AttachmentModeEnabled", not the name of the
        /// setting it guards.
        /// </summary>
        public bool AttachmentModeEnabled => _machine.IsEnabled(nameof(AttachmentModeEnabled));
        public bool SendmodeEnabled => _machine.IsEnabled(nameof(SendmodeEnabled));
        public bool AttachmentSizeEnabled => _machine.IsEnabled(nameof(AttachmentSizeEnabled));
        public bool DisableSettingsEnabled => _machine.IsEnabled(nameof(DisableSettingsEnabled));
        public bool GuestAccountsEnabledEnabled => _machine.IsEnabled(nameof(GuestAccountsEnabledEnabled));
        public bool GuestAccountsEnforcedEnabled => _machine.IsEnabled(nameof(GuestAccountsEnforcedEnabled));
        /// <summary>
        /// This is the machine-level key "InsertAtCursorEnabled", not the user setting that
        /// InsertAtCursor exposes.
        /// </summary>
        public bool InsertAtCursorEnabled => _machine.IsEnabled(nameof(InsertAtCursorEnabled));
        public bool PasswordControlBehaviorEnabled => _machine.IsEnabled(nameof(PasswordControlBehaviorEnabled));
        /// <summary>
        /// The machine-level key "SecureMailEnabled"; the user's value is read through SecureMail.
        /// </summary>
        public bool SecureMailEnabled => _machine.IsEnabled(nameof(SecureMailEnabled));
        public bool SecureMailEnforcedEnabled => _machine.IsEnabled(nameof(SecureMailEnforcedEnabled));
        public bool SecureMailHtmlEnabled => _machine.IsEnabled(nameof(SecureMailHtmlEnabled));
        public bool ShareFileHtmlEnabled => _machine.IsEnabled(nameof(ShareFileHtmlEnabled));
        public bool ShareFolderHtmlEnabled => _machine.IsEnabled(nameof(ShareFolderHtmlEnabled));
        public bool PasswordHtmlEnabled => _machine.IsEnabled(nameof(PasswordHtmlEnabled));
        /// <summary>
        /// No setting in this class is paired with this flag.
        /// </summary>
        public bool LogoutEnabled => _machine.IsEnabled(nameof(LogoutEnabled));
        public bool SetLanguageEnabled => _machine.IsEnabled(nameof(SetLanguageEnabled));
        public bool DebugModeEnabled => _machine.IsEnabled(nameof(DebugModeEnabled));
        public bool DateAdditionEnabled => _machine.IsEnabled(nameof(DateAdditionEnabled));
        public bool TalkEnabledEnabled => _machine.IsEnabled(nameof(TalkEnabledEnabled));
        public bool GenerateTalkPasswordEnabled => _machine.IsEnabled(nameof(GenerateTalkPasswordEnabled));

        /// <summary>
        /// The server changes through a new login only.
        /// </summary>
        public bool ServerUrlEnabled => false;
    }
}
