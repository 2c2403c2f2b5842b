namespace Zenvelia.SDK.Office
{
    /// <summary>
    /// Outcome of <see cref="OutlookMailSend.CancelSend"/>, or the ribbon's share; the name is
    /// stored on the item as its share type.
    /// </summary>
    public enum OutlookMailSendType
    {
        SettingsOpen,
        MailSend,
        SecureMail,
        UploadFiles,
        ExternalMail,
        PublicShare
    }
}
