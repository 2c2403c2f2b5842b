/*
 * Plain data holder with no behaviour: every member is a public auto-property, so a caller or
 * deserializer can fill any subset, and unset strings stay null.
 */
using System;

namespace Zenvelia.SDK.Networking.Objects
{
    /// <summary>
    /// The signed-in user's profile; Id is the name in the WebDAV paths.
    /// </summary>
    public class User
    {
        public string Id { get; set; }

        /// <summary>
        /// Defaults to false when never assigned.
        /// </summary>
        public bool Enabled { get; set; }

        public string StorageLocation { get; set; }

        /// <summary>
        /// Defaults to DateTime.MinValue when never assigned, since DateTime is a value type.
        /// </summary>
        public DateTime LastLogin { get; set; }

        public string Backend { get; set; }

        public string Email { get; set; }

        public string Displayname { get; set; }

        public string Phone { get; set; }

        public string Address { get; set; }

        public string Website { get; set; }

        public string Twitter { get; set; }

        public string Language { get; set; }

        public string Locale { get; set; }
    }
}
