using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Zenvelia.Data.Logging;

namespace Zenvelia.Data
{
    /// <summary>
    /// Uploads local files one after the other into a WebDAV folder. FileDoneProgress tells when
    /// a file starts (Visible) and when it is done, by its index in the list; FileProgress gives
    /// the percentage of all bytes sent.
    /// </summary>
    public class FileTransfer
    {
        private readonly string _folderUrl;
        private readonly string _username;
        private readonly string _password;
        private readonly List<string> _files;

        public FileTransfer(string folderUrl, string username, string password, List<string> files)
        {
            // The legacy WebDAV path is read as the user's files path, as WebDav does.
            _folderUrl = folderUrl.Replace("/remote.php/webdav/", $"/remote.php/dav/files/{DynamicSettings.Settings.UserId}/");
            _username = username;
            _password = password;
            _files = files;
        }

        public event EventHandler<ProgressEventArgs> FileProgress;
        public event EventHandler<CurrentFileEventArgs> FileDoneProgress;

        public void Start()
        {
            long sent = 0;
            var buffer = new byte[81920];
            FileProgress?.Invoke(this, new ProgressEventArgs(0));

            // A failed file or request ends the transfer; like WebDav, it is only logged.
            try
            {
                long total = _files.Sum(x => new FileInfo(x).Length);
                for (int i = 0; i < _files.Count; i++)
                {
                    FileDoneProgress?.Invoke(this, new CurrentFileEventArgs(i, true));
                    var url = _folderUrl.TrimEnd('/') + "/" + Uri.EscapeDataString(Path.GetFileName(_files[i]));
                    Logger.TraceLine("FileTransfer: " + url);

                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = "PUT";
                    request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(_username + ":" + _password)));
                    request.Headers.Add("OCS-APIRequest", "true");
                    request.AllowWriteStreamBuffering = false;

                    using (var file = File.OpenRead(_files[i]))
                    {
                        request.ContentLength = file.Length;
                        using (var upload = request.GetRequestStream())
                        {
                            int read;
                            while ((read = file.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                upload.Write(buffer, 0, read);
                                sent += read;
                                FileProgress?.Invoke(this, new ProgressEventArgs(total == 0 ? 100 : (int)(sent * 100 / total)));
                            }
                        }
                    }
                    request.GetResponse().Close();

                    FileDoneProgress?.Invoke(this, new CurrentFileEventArgs(i, false));
                }
            }
            catch (Exception ex)
            {
                Logger.TraceLine("FileTransfer: " + ex.Message);
                return;
            }
            FileProgress?.Invoke(this, new ProgressEventArgs(100));
        }
    }
}
