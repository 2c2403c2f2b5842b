/*
 * Creates a new, empty directory with a random name under the system temp path and returns its
 * full path.
 */
using System.IO;

namespace Zenvelia.SDK.Support
{
    public static class Folder
    {
        public static string GetTempFolder()
        {
            string folder;

            // Random names are drawn again until one does not already exist, so the returned
            // folder has not been used before.
            do
            {
                folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            } while (Directory.Exists(folder));

            Directory.CreateDirectory(folder);

            return folder;
        }
    }
}
