namespace Zenvelia.SDK.Office.Objects
{
    /// <summary>
    /// Sender object
    /// </summary>
    public class SenderObject
    {
        /// <summary>
        /// Initialize class. Empty constructor
        /// </summary>
        public SenderObject() { }

        /// <summary>
        /// Initialize class
        /// </summary>
        /// <param name="name">Name of recipient</param>
        /// <param name="mail">Mail of recipient</param>
        public SenderObject(string name, string mail)
        {
            // Either value may be null; no check is made here.
            Name = name;
            Mail = mail;
        }

        /// <summary>
        /// Name of recipient
        /// </summary>
        public string Name
        {
            // Used for the display name of the person.
            get; set;
        }
        /// <summary>
        /// Mail address of recipient
        /// </summary>
        public string Mail
        {
            // Primary address; AliasMail is separate and stays null unless set.
            get; set;
        }
        /// <summary>
        /// Alias mail address of recipient
        /// </summary>
        public string AliasMail
        {
            // Not set by either constructor.
            get; set;
        }
    }
}
