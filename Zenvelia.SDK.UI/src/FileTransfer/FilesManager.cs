using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zenvelia.SDK.Networking;

namespace Zenvelia.SDK.UI.FileTransfer
{
    /// <summary>
    /// One local file of an upload and how it ended.
    /// </summary>
    public class FileManager
    {
        public FileManager(string path)
        {
            Path = path;
            Size = new FileInfo(path).Length;
        }

        public string Path { get; }
        public long Size { get; }
        public FileUploadStatus Status { get; set; }
    }

    /// <summary>
    /// Uploads local files one after the other into a server folder through WebDav.
    /// </summary>
    public class FilesManager
    {
        private readonly Networking.WebDav _webDav;
        private readonly string _remoteFolder;

        public List<FileManager> managerList;
        public event FileUploadEventHandler FilesProgress;

        public FilesManager(string userId, string remoteFolder, List<string> files)
        {
            _webDav = new Networking.WebDav(userId);
            _remoteFolder = remoteFolder;
            managerList = files.Select(x => new FileManager(x)).ToList();
        }

        /// <summary>
        /// FilesProgress is raised once a file has ended, so the last event finds every file Done
        /// or Cancelled; with no file it is raised once. A cancel stops the files not yet begun,
        /// and a failed upload ends as Cancelled too, so that the transfer is cleaned up.
        /// </summary>
        public async Task Start(CancellationToken token)
        {
            long total = managerList.Sum(x => x.Size);
            long sent = 0;

            foreach (var file in managerList)
            {
                if (token.IsCancellationRequested)
                {
                    file.Status = FileUploadStatus.Cancelled;
                }
                else
                {
                    file.Status = FileUploadStatus.InProgress;
                    try
                    {
                        var response = await _webDav.UploadFile(_remoteFolder, System.IO.Path.GetFileName(file.Path), file.Path);
                        file.Status = response.IsSuccessful ? FileUploadStatus.Done : FileUploadStatus.Cancelled;
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("FilesManager: upload of " + file.Path + " failed: " + ex.Message);
                        file.Status = FileUploadStatus.Cancelled;
                    }

                    if (file.Status == FileUploadStatus.Done)
                        sent += file.Size;
                }

                FilesProgress?.Invoke(this, new FileUploadEventArgs(sent, total));
            }

            if (managerList.Count == 0)
                FilesProgress?.Invoke(this, new FileUploadEventArgs(0, 0));
        }
    }
}
