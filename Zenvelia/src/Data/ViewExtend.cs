/*
 * Creates a share on the server for the current mail and, for file shares, uploads the files and
 * inserts the share into the mail. Start drives the whole flow: it fills in a password through
 * EnforcePassword, checks the local files with LocalFileState, calls CreateShare on a worker
 * thread, records the returned path and share type on the mail when activity tracking is on, and
 * then hands off to OutlookMail. The upload's progress and completion events are forwarded to
 * handlers attached to this class's own events.
 */
using Zenvelia.Forms;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Zenvelia.Data
{
    public class ViewExtend
    {
        // ----- private members ----- //
        private NextObject _no;
        /// <summary>
        /// Created only when DisableActivity is false, and Start checks the same setting before
        /// using it.
        /// </summary>
        private OutlookMailboxAddon _oma;
        private FileTransfer _ft;

        public ViewExtend(NextObject no)
        {
            _no = no;

            if (Convert.ToBoolean(DynamicSettings.Settings.DisableActivity) == false)
            {
                _oma = new OutlookMailboxAddon();
            }
        }

        /// <summary>
        /// Returns false when the local file check fails, the share comes back empty, a file share
        /// has no URL or files, or the upload was canceled. Every other outcome returns true,
        /// including share types other than ShareFolder and ShareFiles.
        /// </summary>
        public async Task<bool> Start(NextType _type)
        {
            var result = false;
            // Must run before CreateShare, because it may put a generated password into
            // _no.Password, which is then sent with the share.
            result = EnforcePassword();
            LocalFileState lfs = new LocalFileState(_no);

            if (_no.Files != null &&  !lfs.GetFiles())
            {
                return false;
            }

            if (result)
            {
                ZenveliaApiResult napir = new ZenveliaApiResult(DynamicSettings.Settings.Url, DynamicSettings.Settings.WebDav, DynamicSettings.Settings.Username, DynamicSettings.Settings.Password);

                var uniqueName = _no.ShareName;
                // When the result is not empty, it must hold the "url" and "path" keys read below.
                var sr = await Task.Run(() => napir.CreateShare(uniqueName, _no.Password, _no.ExpirationDate, _type));

                // An empty result means no share was created, so the share has failed.
                if (sr.Count == 0)
                {
                    return false;
                }
                if (sr.Count > 0)
                {
                    _no.ShareUrl = sr["url"];

                    if (Convert.ToBoolean(DynamicSettings.Settings.DisableActivity) == false)
                    {
                        _oma.AddProperty(_no.CurrentMail, "zenveliapath", sr["path"]);
                        _oma.AddProperty(_no.CurrentMail, "zenveliasharetype", _type.ToString());
                    }

                    if (_type == NextType.ShareFolder)
                    {
                        OutlookMail om = new OutlookMail(_no);
                        om.InsertMail(NextType.ShareFolder);
                    }
                    else if (_type == NextType.ShareFiles)
                    {
                        if (!String.IsNullOrEmpty(_no.ShareUrl) && _no.Files != null && _no.Files.Count() > 0)
                        {
                            String gf = "";

                            if (DynamicSettings.Settings.DateAddition)
                            {
                                var d = DateTime.Now.ToString("yyyyMMdd");
                                // With pathUploadFiles "up/" and DateAddition on, gf becomes "up/"
                                // followed by the eight-digit date and "/", and the upload target
                                // is Url + "/" + WebDav + gf + ShareName.
                                gf = String.Format("{0}{1}/", DynamicSettings.Settings.pathUploadFiles, d);
                            }
                            else
                            {
                                gf = DynamicSettings.Settings.pathUploadFiles;
                            }

                            uniqueName = String.Format("{0}{1}", gf, uniqueName);

                            _ft = new FileTransfer
                            (
                                String.Format("{0}/{1}{2}", DynamicSettings.Settings.Url, DynamicSettings.Settings.WebDav, uniqueName),
                                DynamicSettings.Settings.Username,
                                DynamicSettings.Settings.Password,
                                _no.Files
                            );

                            // Adding the events here copies the handlers attached to
                            // FileTransferProgress and FileDone at this moment. Subscribers must
                            // therefore attach before Start is called, because later ones are not
                            // forwarded.
                            _ft.FileProgress += FileTransferProgress;
                            _ft.FileDoneProgress += FileDone;
                            await Task.Run(() => _ft.Start());

                            OutlookMail om = new OutlookMail(_no);
                            om.InsertMail(NextType.ShareFiles);

                            // Removes any file with the same name from the temp folder, after the
                            // upload and the mail insert have finished.
                            foreach (string file in _no.Files)
                            {
                                FileInfo fi = new FileInfo(file);
                                string t = Path.GetTempPath();

                                if (File.Exists(t + fi.Name))
                                {
                                    File.Delete(t + fi.Name);
                                }
                            }

                            // The cancel flag is checked only after the mail is inserted and the
                            // temp files are removed. A canceled upload therefore still leaves the
                            // share in the mail, but Start reports false.
                            if (FileUpload.IsCanceled)
                            {
                                return false;
                            }

                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private bool EnforcePassword()
        {
            // Enforcement is on when OverridePP is true; otherwise DefaultEnforcePassword decides,
            // so in effect the test is OverridePP or DefaultEnforcePassword.
            if (Convert.ToBoolean(DynamicSettings.Settings.OverridePP) == true ? Convert.ToBoolean(DynamicSettings.Settings.OverridePP) : Convert.ToBoolean(DynamicSettings.Settings.DefaultEnforcePassword))
            {
                if (!String.IsNullOrEmpty(_no.Password))
                {
                    return true;
                }
                else
                {
                    // An existing password is kept, and only a null or empty one is replaced.
                    _no.Password = Data.Password.Generate();
                    return true;
                }
            }

            return true;
        }

        // ----- Events ----- //
        public event EventHandler<ProgressEventArgs> FileTransferProgress;
        public event EventHandler<CurrentFileEventArgs> FileDone;
    }
}
