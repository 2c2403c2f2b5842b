/*
 * Collects the files to share, shows them and runs the transfer into a share folder named by the
 * ShareSetting. StartUpload checks the login state and creates the folder over WebDav. It copies
 * server files into that folder when the stated rule applies, then hands the local file paths to a
 * FilesManager and listens for its progress events. Once every tracked upload is Done or
 * Cancelled, the progress handler either creates a share for the folder and closes the hosting
 * window, or shows an error and removes the folder. The constructors and the menu control fill
 * fileObjects, and Refresh redraws the list from it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Networking.Objects;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI.Base;
using Zenvelia.SDK.UI.Content.Language;
using Zenvelia.SDK.UI.Guests;
using DataObject = Zenvelia.SDK.Support.Objects.DataObject;

namespace Zenvelia.SDK.UI.FileTransfer
{
    /// <summary>
    /// Interaction logic for FileTransferExplorer.xaml
    /// </summary>
    public partial class FileTransferExplorer : BaseUserControl
    {
        /// <summary>
        /// Public so that the menu control and the WebDav picker can add to it. Callers must call
        /// Refresh after changing it, because nothing here watches the list.
        /// </summary>
        public List<DataObject> fileObjects = new List<DataObject>();
        private ShareSetting _shareSetting;

        /// <summary>
        /// Bound to the user id that the registry holder has when this control is created.
        /// </summary>
        private Networking.WebDav webdav = new Networking.WebDav(RegistryManager.Instance.Holder.UserId);

        /// <summary>
        /// Set only when every upload ends Done and share creation returns a non-null item, just
        /// before the window closes.
        /// </summary>
        public OcsItem ShareResult;
        private FilesManager filesManager;
        /// <summary>
        /// A new source is created on each StartUpload, and its token is passed to
        /// FilesManager.Start.
        /// </summary>
        public CancellationTokenSource cancellationTokenSource;
        public FileUploadStatus Status;

        public ShareSetting ShareSetting => _shareSetting;

        public FileTransferExplorer(ShareSetting sharesetting, List<string> files = null, List<AccountObject> recipients = null)
        {
            // menuControl.Init runs before the file list is drawn, so the menu holds the share
            // setting before any button can be used.
            InitializeComponent();

            _shareSetting = sharesetting;
            menuControl.Init(_shareSetting);

            if (files != null)
            {
                // Each plain path becomes a LocalFile DataObject with the same fixed arguments, so
                // later filters by Source put these files on the upload path.
                files.ForEach(x => fileObjects.Add(new DataObject(SourceType.LocalFile, x, true, 0L)));
            }

            ShowMenu();
            Refresh();

            if (recipients != null)
            {
                // The guest dialog is modal, so construction does not finish until the user closes
                // it.
                var guestWindow = new MainWindow(new GuestsExplorer(recipients), "Create Guest Accounts");
                guestWindow.ShowDialog();
            }

        }

        /// <summary>
        /// Files of any source; the explorer closes once shared, and the caller reads the result.
        /// An empty recipient list opens no guest dialog.
        /// </summary>
        public FileTransferExplorer(ShareSetting sharesetting, List<DataObject> files, List<AccountObject> recipients, bool useInternalNavigation)
            : this(sharesetting, null, recipients?.Count > 0 ? recipients : null)
        {
            // The chained constructor passed null files, so the list starts empty before these
            // objects are appended. The redraw is repeated because the chained constructor drew
            // the empty list.
            fileObjects.AddRange(files);
            Refresh();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        public void ShowMenu()
        {
            menuControl.Visibility = Visibility.Visible;
            progressControl.Visibility = Visibility.Hidden;
        }

        public void ShowProgress()
        {
            menuControl.Visibility = Visibility.Hidden;
            progressControl.Visibility = Visibility.Visible;
        }

        public async void StartUpload()
        {
            if (RegistryManager.Instance.Holder.Status == AddinStatus.LoggedIn)
            {
                // The target folder is created before Status changes or the progress panel
                // appears.
                await webdav.ValidateBasePath(_shareSetting.BasePath);
                await webdav.FolderCreate(_shareSetting.BasePath, _shareSetting.Name);

                Status = FileUploadStatus.InProgress;
                cancellationTokenSource = new CancellationTokenSource();

                ShowProgress();

                try
                {
                    // Copies of cloud files run only when there are two or more cloud files, or
                    // one cloud file together with local files; a single cloud file on its own is
                    // not copied. They end before the local uploads start, so the share made at
                    // the end of those holds the copies.
                    int filesOnZenvelia = fileObjects.Count(x => x.Source == SourceType.ServerFile);
                    
                        // Worked cases: one server file and two local files copy one file; three
                        // server files copy all three. A single server file alone copies nothing,
                        // and the FilesManager below then receives an empty path list.
                        if (filesOnZenvelia > 0)
                        {
                            if (filesOnZenvelia == 1)
                            {
                                if (fileObjects.Count(x => x.Source == SourceType.LocalFile) != 0)
                                {
                                    await WebDavCopyFiles();
                                }
                            }
                            else
                            {
                                await WebDavCopyFiles();
                            }
                        }

                    // Only LocalFile entries are uploaded here; server files reach the folder only
                    // through WebDavCopyFiles.
                    filesManager = new FilesManager(
                        RegistryManager.Instance.Holder.UserId,               
                        _shareSetting.BasePath + _shareSetting.Name,
                        fileObjects.Where(x => x.Source == SourceType.LocalFile).Select(x => x.Path).ToList()
                    );
                    // The handler is attached before Start is called.
                    filesManager.FilesProgress += FilesManager_FilesProgress;
                    filesManager.Start(cancellationTokenSource.Token);
                }
                catch (Exception)
                {
                    // A failed copy ends the transfer as a failed upload does.
                    Status = FileUploadStatus.Cancelled;
                    // CleanUp removes the whole target folder, including any copies already made
                    // in it.
                    MessageBox.Show(StatusTranslations.GenericErrorOnUpload);
                    CleanUp();
                }
            }
            else
            {
                MessageBox.Show("You are not authenticated with Zenvelia (" + RegistryManager.Instance.Holder.Status.ToString() + ")");

            }

        }

        /// <summary>
        /// Copies one file at a time, awaiting each. Every file keeps its cleaned name inside
        /// BasePath/Name. The first copy that throws stops the loop and propagates to the catch in
        /// StartUpload, so later files are not copied.
        /// </summary>
        private async Task WebDavCopyFiles()
        {
            foreach (var file in fileObjects.Where(x => x.Source == SourceType.ServerFile))
            {
                //let's ensure our path is cleaned up nicely! 
                await webdav.CopyFile(
                    file.CleanPath, 
                    file.CleanFileName, 
                    _shareSetting.BasePath + "/" + _shareSetting.Name, 
                    file.CleanFileName);
            }
        }


        /// <summary>
        /// Runs for each progress event. The progress bar is updated through the Dispatcher, and
        /// the completion check follows.
        /// </summary>
        private async void FilesManager_FilesProgress(object source, FileUploadEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                progressControl.progressBar.Value = e.Percentage();
            });

            // The transfer ends only when no manager is in any other state. Example: Done, Done,
            // Cancelled makes the overall Status Cancelled, which leads to the upload error and
            // cleanup.
            if (filesManager.managerList.All(x => x.Status == FileUploadStatus.Cancelled || x.Status == FileUploadStatus.Done))
            {

                Status = filesManager.managerList.Any(x => x.Status == FileUploadStatus.Cancelled)
                    ? FileUploadStatus.Cancelled
                    : FileUploadStatus.Done;

                if (Status == FileUploadStatus.Done)
                {
                    var osApi = new OcsApiShares();

                    // The share covers the same folder string as the uploads, using the password
                    // and expiration date from the settings dialogs.
                    var shareResult = await osApi.CreateUploadFilesShareAsync(
                        _shareSetting.BasePath + _shareSetting.Name,
                        _shareSetting.Password,
                        _shareSetting.ExpirationDate
                    );

                    if (shareResult != null)
                    {
                        ShareResult = shareResult;
                        this.Dispatcher.Invoke(() =>
                        {
                            // Closing the hosting window ends the explorer; the caller then reads
                            // ShareResult.
                            var window = Window.GetWindow(this);
                            window.Close();
                        });
                    }
                    else
                    {
                        // A failed share still removes the folder, so the uploaded files are
                        // deleted too.
                        MessageBox.Show(StatusTranslations.GenericErrorOnSharing);
                        CleanUp();
                    }
                }
                else
                {
                    MessageBox.Show(StatusTranslations.GenericErrorOnUpload);
                    CleanUp();
                }
            }
        }


        /// <summary>
        /// async void, so callers continue without waiting for the removal to finish.
        /// </summary>
        public async void CleanUp()
        {
            Trace.WriteLine("Attempting to remove folder: " + _shareSetting.BasePath + _shareSetting.Name);
            await webdav.Remove(_shareSetting.BasePath, _shareSetting.Name);
        }

        /// <summary>
        /// Rebuilds every FileItem from fileObjects, so removals and additions to the list both
        /// show.
        /// </summary>
        public void Refresh()
        {
            Explorer.Children.Clear();

            foreach (var x in fileObjects)
            {
                Explorer.Children.Add(new FileItem(x));
            }
        }
    }
}
