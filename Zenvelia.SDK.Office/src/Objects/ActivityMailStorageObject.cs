namespace Zenvelia.SDK.Office.Objects
{
    /// <summary>
    /// One stored record: the account hash plus the ids kept for that account, as encoded by
    /// ActivityMailStorageItemConvert.
    /// </summary>
    public class ActivityMailStorageObject
    {
        /// <summary>
        /// Hash based on <see cref="Support.Extensions.ShortHash(string, int)"/> of the host and the username
        /// </summary>
        public string Hash { get; set; }
        /// <summary>
        /// List of (Transfer/Secure Mail) Ids 
        /// </summary>
        public string[] Id { get; set; }
    }
}
