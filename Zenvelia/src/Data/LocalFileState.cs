using System.Linq;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Objects;

namespace Zenvelia.Data
{
    /// <summary>
    /// Checks the share's local files before the upload (FileLockCheck): a file that another
    /// program holds is retried, replaced by a copy in the temp folder, or stops the share.
    /// </summary>
    public class LocalFileState
    {
        private readonly NextObject _no;

        public LocalFileState(NextObject no)
        {
            _no = no;
        }

        public bool GetFiles()
        {
            string text = Language.Translations.fileLocked;
            var check = new FileLockCheck(_no.Files.Select(x => new DataObject(SourceType.LocalFile, x, true)).ToList(), text, text);
            if (!check.CheckFiles())
            {
                return false;
            }
            _no.Files = check.Files.Select(x => x.Path).ToList();
            return true;
        }
    }
}
