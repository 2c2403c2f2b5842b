namespace Zenvelia.SDK.UI.Guests
{
    /// <summary>
    /// A recipient offered a guest account. AlreadyExists: the server knows the address already.
    /// Share: a guest account is to be made.
    /// </summary>
    public class AccountObject
    {
        public bool AlreadyExists { get; set; }
        public string DisplayName { get; set; }
        public string MailAddress { get; set; }
        public bool Share { get; set; }
    }
}
