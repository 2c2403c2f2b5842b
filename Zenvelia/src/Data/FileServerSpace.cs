using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Zenvelia.Data
{
    /// <summary>
    /// The free space the server reports for the upload folder, and whether files fit into it.
    /// </summary>
    public class FileServerSpace
    {
        public static FileServerSpace Instance { get; } = new FileServerSpace();

        private long _free = -3;

        /// <summary>
        /// The server's quota-available-bytes; a negative value (-3: unlimited) or no answer sets no limit.
        /// </summary>
        public void SetQuota(string freeBytes)
        {
            if (!long.TryParse(freeBytes, out _free))
            {
                _free = -3;
            }
        }

        public Task<bool> SpaceAvailable(List<string> files)
        {
            return Task.FromResult(_free < 0 || files.Sum(x => new FileInfo(x).Length) < _free);
        }
    }
}
