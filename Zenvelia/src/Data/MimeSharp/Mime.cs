using System.IO;
using System.Web;

namespace Zenvelia.Data.MimeSharp
{
    public static class Mime
    {
        /// <summary>
        /// The MIME type of a file by its extension, "application/octet-stream" when unknown.
        /// </summary>
        public static string Lookup(string filePath)
        {
            return MimeMapping.GetMimeMapping(Path.GetFileName(filePath));
        }
    }
}
