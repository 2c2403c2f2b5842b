/*
 * Compares the server's free space for a share folder with the summed sizes of the files to
 * upload, using a WebDav client built for the registry's current user.
 */
using Zenvelia.SDK.Support.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Zenvelia.SDK.Support
{
    public class FileSpaceAvailable
    {
        private Networking.WebDav webDav = new Networking.WebDav(Settings.RegistryManager.Instance.Holder.UserId);

        public async Task<bool> EnoughSpaceAvailable(List<DataObject> files, string basePath, string shareName)
        {
            var freeSpace = Convert.ToInt64(await webDav.FolderSpaceInfo(basePath, shareName));
            // A result of -3 skips the check and reports enough space.
            if (freeSpace == -3)
            {
                return true;
            }

            long totalSize = 0;
            foreach (var file in files)
            {
                totalSize += file.Size;
            }
            Trace.WriteLine(string.Format("Quota Test {0} > {1}", freeSpace, totalSize));
            // The test is strictly greater: 100 free against 100 needed returns false.
            if (freeSpace > totalSize)
            {
                return true;
            }
            return false;
        }
    }
}
