/*
 * Checks upload items for local files that another process holds open and, when the user chooses,
 * swaps each locked file for a readable copy in the temp folder. CheckFiles asks about each locked
 * file with an Abort/Retry/Ignore box: Abort returns false at once and leaves Files unchanged,
 * Retry tests the lock again, and Ignore makes the copy. On success Files becomes a rebuilt list
 * with local entries first, then server files, then server folders.
 */
using Zenvelia.SDK.Support.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataObject = Zenvelia.SDK.Support.Objects.DataObject;

namespace Zenvelia.SDK.Support
{
    public class FileLockCheck
    {
        public List<DataObject> Files;
        private string Translation;
        private string TranslationException;

        public FileLockCheck(List<DataObject> files, string translation, string translationException)
        {
            Translation = translation;
            TranslationException = translationException;
            Files = files;
        }

        public bool CheckFiles()
        {
            var replaceFiles = new List<DataObject>();
            foreach (var file in Files.Where(x => x.Source == SourceType.LocalFile).ToList())
            {
                var fileInfo = new FileInfo(file.Path);
                var handled = false;
                // Loops until the file opens without a lock or Ignore makes a copy; a failed copy
                // shows a message, and then the lock is tested again.
                while (IsFileLocked(fileInfo))
                {
                    // Translation is a format string whose {0} receives the file path.
                    var res = MessageBox.Show(string.Format(Translation, file.Path), "Error", MessageBoxButtons.AbortRetryIgnore);
                    switch (res)
                    {
                        case DialogResult.Abort:
                            return false;

                        case DialogResult.Ignore:
                            // GetTempPath ends in a separator, so path + name is a file in the
                            // temp folder; locked files with the same name in different folders
                            // get the same copy path.
                            var path = System.IO.Path.GetTempPath();
                            try
                            {
                                byte[] contents;
                                // FileShare.ReadWrite lets this read succeed while the other
                                // process still has the file open.
                                using (var stream = new FileStream(file.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                using (var reader = new BinaryReader(stream))
                                {
                                    contents = reader.ReadBytes((int)stream.Length);

                                    File.WriteAllBytes(path + fileInfo.Name, contents);
                                }

                                using (var stream = new FileStream(path + fileInfo.Name, FileMode.Create, FileAccess.Write))
                                using (var writer = new BinaryWriter(stream))
                                {
                                    writer.Write(contents);
                                }

                                var newTempFilePath = path + fileInfo.Name;
                                replaceFiles.Add(new DataObject(SourceType.LocalFile, newTempFilePath, true, 0));
                                handled = true;
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(string.Format("File {0} is in use and locked. Please close the file or abort the upload.", file.Path), "Error", MessageBoxButtons.OK);
                            }
                            break;
                    }
                    if (handled)
                    {
                        break;
                    }
                }
                if (!handled)
                {
                    // Files that were never locked, and files whose lock cleared on Retry, are
                    // rebuilt with their original path.
                    replaceFiles.Add(new DataObject(SourceType.LocalFile, file.Path, true, 0));
                }
            }
            replaceFiles.AddRange(Files.Where(x => x.Source == SourceType.ServerFile).ToList());
            replaceFiles.AddRange(Files.Where(x => x.Source == SourceType.ServerFolder).ToList());
            Files = replaceFiles;
            return true;
        }

        private bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // FileShare.None fails with an IOException while any other handle is open;
                // FileNotFoundException derives from IOException, so a missing file also counts as
                // locked.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                stream?.Close();
            }

            return false;
        }
    }
}
