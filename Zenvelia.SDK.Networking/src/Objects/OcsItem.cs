/*
 * A plain data holder for a share-like OCS item: its owner, path, item and MIME types, URL and
 * file id.
 */
namespace Zenvelia.SDK.Networking.Objects
{
    public class OcsItem
    {
        public string Id {
            get;
            set;
        }

        public string Owner { get; set; }

        /// <summary>
        /// Nullable, so an item with no expiration can be told apart from one set to DateTime's
        /// default.
        /// </summary>
        public System.DateTime? Expiration {
            get;
            set;
        }

        public string Path { get; set; }

        public string ItemType {
            get;
            set;
        }

        public string MimeType {
            get;
            set;
        }

        public string Url { get; set; }

        public string FileId {
            get;
            set;
        }
    }
}
