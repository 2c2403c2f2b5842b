/*
 * Describes one WebDAV file or folder by its identifiers, location, type, size and change time.
 */
using System;

namespace Zenvelia.SDK.Networking.Objects
{
    public class WebDavItem
    {
        /// <summary>
        /// The ID in case the item where shared
        /// </summary>
        public string Id { get; set; }

        public string FileId { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public string MimeType { get; set; }

        /// <summary>
        /// Nullable but starts at 0, so it is null only when explicitly set to null.
        /// </summary>
        public long? Length { get; set; } = 0;

        public bool IsCollection { get; set; }

        public DateTime LastModified { get; set; }

        public override string ToString()
        {
            // Produces text such as "WebDavItem report.pdf /docs (False) application/pdf".
            return string.Format("WebDavItem {0} {1} ({2}) {3}", Name, Path, IsCollection, MimeType);
        }
    }
}
