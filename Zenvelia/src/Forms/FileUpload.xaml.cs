/*
 * Lets the user assemble a list of files, shows each one as a grid row with a type icon, its name,
 * a remove button and a status image, and then uploads the list. The file list lives in
 * `_no.Files`. `GenerateFileGrid` rebuilds every row from that list, and later code finds row
 * controls by names that end in the list index. An upload runs `btUpload_Click`, then
 * `startUpload`, then `StartUploading`, which checks free space and awaits `ViewExtend.Start`.
 * While that runs, `FileProgress` and `FileDone` update the bar and the row images through the
 * Dispatcher. The window closes when the last file reports done, when `Start` returns true, or on
 * a `FileDone` event after a cancel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Zenvelia.Data;
using Zenvelia.Data.Logging;
using Zenvelia.Data.MimeSharp;
using Zenvelia.Data.MimeTranslate;
using WpfAnimatedGif;

namespace Zenvelia.Forms
{
    /// <summary>
    /// Interaction logic for FileUpload.xaml
    /// </summary>
    public partial class FileUpload : UserControl
    {
        /// <summary>
        /// Holds the file list and the share options. The same instance is handed to every dialog
        /// and to `ViewExtend`, so they all work on one object.
        /// </summary>
        private NextObject _no;
        private bool FirstInitialized = true;
        /// <summary>
        /// Static, so it is shared by every `FileUpload` instance. `btCancel_Click` sets it,
        /// `StartUploading` clears it, and `FileDone` reads it.
        /// </summary>
        public static bool IsCanceled;
        /// <summary>
        /// Created anew on each upload attempt; its progress and done events are wired to this
        /// control's handlers.
        /// </summary>
        private ViewExtend _ve;
        #region Construct.

        public FileUpload(NextObject no)
        {
            try
            {
                InitializeComponent();

                // A null list is replaced on the caller's own object, so later `Count`, `AddRange`
                // and `RemoveAt` calls have a list to work on and the caller sees the same list.
                if (no.Files == null)
                {
                    no.Files = new List<string>();
                }

                _no = no;

                #region Set Style.

                // BrushConverter parses the color strings from settings; an unparsable string
                // throws, and the catch below only logs it, leaving the rest of the setup undone.
                btUpload.Background = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor));
                btUpload.Foreground = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom(DynamicSettings.Settings.TextColor));

                pgBar.Foreground = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor));

                btFiles.Background = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor));
                btFiles.Foreground = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom(DynamicSettings.Settings.TextColor));

                #endregion Set Style.

                #region Translations.

                lblExplanation.Text = Zenvelia.Data.Language.Translations.lblExplFU;

                // The labels are wrapped in a `TextBlock` with wrapping so that long translated
                // texts break across lines instead of being clipped.
                btn_Password.Content = new TextBlock { Text = Zenvelia.Data.Language.Translations.btPassword, TextWrapping = TextWrapping.Wrap };
                btExpire.Content = new TextBlock { Text = Zenvelia.Data.Language.Translations.btExpire, TextWrapping = TextWrapping.Wrap };
                btFiles.Content = new TextBlock { Text = Zenvelia.Data.Language.Translations.btFiles, TextWrapping = TextWrapping.Wrap };
                btn_ShareName.Content = new TextBlock { Text = Zenvelia.Data.Language.Translations.btShareName, TextWrapping = TextWrapping.Wrap };

                // Upload.
                btUpload.Content = Zenvelia.Data.Language.Translations.btUploadFU;

                // Cancel.
                btCancel.Content = Zenvelia.Data.Language.Translations.btCancel;
                #endregion Translations.

                // Build the file grid if there is at least one file in the list.
                if (_no.Files != null && _no.Files.Count() != 0)
                {
                    // Passing false makes the upload button visible, because the list is known to
                    // be non-empty here.
                    GenerateFileGrid(false);
                }
                // Nothing in this class turns these two buttons on; `EnableControls` also sets
                // them to false.
                btn_Password.IsEnabled = false;
                btn_ShareName.IsEnabled = false;
            }
            catch (Exception ex)
            {
                // Any failure in construction, including one while building the grid, is logged
                // and swallowed, so the control is still created.
                Zenvelia.Data.Logging.Logger.TraceLine("FileUpload " + ex.Message);
            }
        }

        #endregion Construct.

        #region Generate File Grid.

        // Generate a file grid with all files in 'NextObject.Files'.
        private void GenerateFileGrid(bool wasCanceled)
        {
            // The progress reset goes through the Dispatcher, but the rest of the method touches
            // `FileGrid` directly, and every caller in this class runs on the UI thread.
            this.Dispatcher.Invoke(() =>
            {
                // Sets progress bar to zero.
                pgBar.Value = 0;
            });

            // Generate file grid.
            int row = 0;
            // Rebuilding from scratch keeps each control's name index equal to its file's current
            // position in `_no.Files`, even after a removal shifts the list.
            FileGrid.Children.Clear();

            // Caps the grid at 28 px per file; for example, 5 files give 140.
            FileGrid.MaxHeight = (28 * _no.Files.Count);

            if (_no.Files.Count == 0)
            {
                // Sets height to fixed 128 px.
                // Hides button to start upload when a removed file is the last item.
                FileGrid.Height = 128;
                btUpload.Visibility = Visibility.Hidden;
            }
            else
            {
                // After a cancel the upload button keeps the state the upload left it in instead
                // of reappearing.
                if (!wasCanceled)
                {
                    btUpload.Visibility = Visibility.Visible;
                }
            }

            for (int i = 0; i < _no.Files.Count; i++)
            {
                // With `GridUnitType.Auto` the 28 is ignored and each row sizes to its content.
                RowDefinition newRow = new RowDefinition() { Height = new GridLength(28, GridUnitType.Auto) };

                // After the loop the height is 28 times the file count, e.g. 84 for 3 files.
                FileGrid.Height = 28 * (i + 1);

                FileGrid.RowDefinitions.Add(newRow);

                // The file name is mapped to a MIME type and then to an icon name; if no PNG
                // exists under that name, the generic "file" icon is used.
                string mime = Mime.Lookup(_no.Files[i]);
                string name = ImageTranslation.Get(mime);

                if (!System.IO.File.Exists(string.Format(AppDomain.CurrentDomain.BaseDirectory + @"/Resources/Images/FileTypes/{0}.png", name)))
                {
                    name = "file";
                }

                Logger.TraceLine(string.Format("{0} - {1}", mime, name));

                // Remove button.
                Button btTemp = new Button()
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(0, 3, 0, 0),
                    Content = "X",
                    FontFamily = new System.Windows.Media.FontFamily("Calibri Light"),
                    FontWeight = FontWeights.Bold,
                    Foreground = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#ff0000")),
                    BorderBrush = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#ffffff")),
                    Background = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#ffffff")),
                    Width = 20
                };

                // Every remove button shares one handler, which reads the file index back from the
                // button's Name.
                btTemp.Click += _btTemp_Click;
                // The name has the form `fileGridButton_3`; `_btTemp_Click` splits it on the
                // underscore to get 3.
                btTemp.Name = "fileGridButton_" + i.ToString();

                // Extension label.
                Label lbTemp = new Label()
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    FontFamily = new System.Windows.Media.FontFamily("Calibri Light"),
                    Width = 280,
                    Name = "fileGridLabel_" + i.ToString(),
                    Content = System.IO.Path.GetFileName(_no.Files[i])
                };

                // Icon.
                System.Windows.Controls.Image imgMime = new System.Windows.Controls.Image()
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(0, 3, 0, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 20,
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(string.Format(AppDomain.CurrentDomain.BaseDirectory + @"/Resources/Images/FileTypes/{0}.png", name))),
                    Name = "fileGridMime_" + i.ToString(),
                    Visibility = Visibility.Visible
                };

                // Progress.
                System.Windows.Controls.Image imgState = new System.Windows.Controls.Image()
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(0, 3, 0, 0),
                    VerticalAlignment = VerticalAlignment.Top,
                    Width = 20,
                    Name = "fileGridImg_" + i.ToString(),
                    Visibility = Visibility.Hidden
                };

                // The loading GIF is assigned through `WpfAnimatedGif` so that it animates. The
                // image stays hidden until `FileDone` reports the file with `Visible` set.
                var image = new System.Windows.Media.Imaging.BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"/Resources/Images/loading.gif");
                image.EndInit();

                ImageBehavior.SetAnimatedSource(imgState, image);

                // Set Row and Columns.
                imgMime.SetValue(Grid.ColumnProperty, 0);
                // Columns run as icon 0, name 1, remove button 2 and status image 3.
                btTemp.SetValue(Grid.ColumnProperty, 2);
                lbTemp.SetValue(Grid.ColumnProperty, 1);
                imgState.SetValue(Grid.ColumnProperty, 3);

                // The row always equals `i`, so the row index and the name suffix match.
                imgMime.SetValue(Grid.RowProperty, row);
                btTemp.SetValue(Grid.RowProperty, row);
                lbTemp.SetValue(Grid.RowProperty, row);
                imgState.SetValue(Grid.RowProperty, row);

                // Add to grid.
                FileGrid.Children.Add(imgMime);
                FileGrid.Children.Add(btTemp);
                FileGrid.Children.Add(lbTemp);
                FileGrid.Children.Add(imgState);

                row++;
            }
        }

        #endregion Generate File Grid.

        #region Buttons.

        #region Upload.

        /// <summary>
        /// Does nothing with an empty list. If `SetupState` is 1, the setup dialog opens first, and
        /// the upload starts only if `SetupState` is 0 after the dialog closes. Any other value
        /// starts the upload directly.
        /// </summary>
        private async void btUpload_Click(object sender, RoutedEventArgs e)
        {
            if (_no.Files.Count != 0)
            {
                if (DynamicSettings.Settings.SetupState == 1)
                {
                    // Open setup dialogue.
                    MainWindow mw = new MainWindow("Setup", null);
                    mw.ShowDialog();

                    if (DynamicSettings.Settings.SetupState == 0)
                    {
                        startUpload();
                    }
                }
                else
                {
                    startUpload();
                }
            }
        }

        /// <summary>
        /// Shows the first status text, a small progress value and the cancel button, and hides the
        /// remove buttons before the space check runs. If that check fails, `EnableControls` shows
        /// them again.
        /// </summary>
        private void startUpload()
        {
            tbBar.Text = Zenvelia.Data.Language.Translations.btSetup;
            Logger.TraceLine("Uploading...");
            pgBar.Value = 0.1;

            // Cancel button visibility.
            btCancel.Visibility = Visibility.Visible;

            // Hide the X buttons.
            foreach (Button b in FileGrid.Children.OfType<Button>().Where(x => x.Name.Contains("fileGridButton_")).ToList())
            {
                b.Visibility = Visibility.Hidden;
            }

            // `StartUploading` is async void and is not awaited, so this method returns at its
            // first await.
            StartUploading();
        }

        #endregion Upload.

        #region X Files.

        // The 'X' button to remove the specific file from the list.
        private void _btTemp_Click(object sender, RoutedEventArgs e)
        {
            // For example, clicking `fileGridButton_2` removes the file at index 2; the rebuild
            // then renumbers the old row 3 as row 2.
            int index = Convert.ToInt32(((Button)sender).Name.Split('_')[1]);
            _no.Files.RemoveAt(index);
            GenerateFileGrid(false);
        }

        #endregion X Files.

        #region Password.

        // Event to open password window.
        private void btPassword_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets the same object that `StartUploading` later hands to `ViewExtend`.
            MainWindow mw = new MainWindow("Password", _no);
            mw.ShowDialog();
        }

        #endregion Password.

        #region Expiration date.

        // Event to open expiration date window.
        private void btExpire_Click(object sender, RoutedEventArgs e)
        {
            // `StartUploading` fills in a default expiration only while `ExpirationDate` is still
            // `default(DateTime)`.
            MainWindow mw = new MainWindow("ExpirationDate", _no);
            mw.ShowDialog();
        }

        #endregion Expiration date.

        #region Name Share

        // Event to open share name
        private void btn_ShareName_Click(object sender, RoutedEventArgs e)
        {
            // A blank share name is filled before the dialog opens so the dialog has a starting
            // value; `StartUploading` does the same if it is still blank.
            if (String.IsNullOrWhiteSpace(_no.ShareName))
            {
                _no.ShareName = SDK.Support.FolderNaming.FromDefault();
            }

            MainWindow mw = new MainWindow("SetShareNameControl", _no);
            mw.ShowDialog();
        }

        #endregion Name Share

        #region Close Button.

        // Closes the window on 'Close'-button event.
        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            // `GetWindow` returns the window that hosts this control; closing it ends the whole
            // upload form.
            Window win = Window.GetWindow(this);
            win.Close();
        }

        #endregion Close Button.

        #region Files.

        private void btFiles_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog() { Multiselect = true };
            // The dialog result is not checked, so the code below also runs when the user cancels,
            // with whatever `FileNames` holds.
            ofd.ShowDialog();

            // The selected files.
            List<string> selectedFiles = new List<string>();

            // Adds each selected file to the list (only filename).
            foreach (string file in ofd.FileNames)
            {
                // Names are compared without folders, so `C:\a\x.txt` and `D:\b\x.txt` count as
                // duplicates. A single match rejects the whole selection.
                selectedFiles.Add(Path.GetFileName(file));
            }

            // Files currently in NextObject.Files.
            List<string> currentFiles = new List<string>();

            foreach (string file in _no.Files)
            {
                currentFiles.Add(Path.GetFileName(file));
            }

            // Get duplicates.
            List<string> duplicate = currentFiles.Intersect(selectedFiles).ToList();

            if (duplicate.Count == 0)
            {
                // Full paths are stored, though only bare names were compared.
                _no.Files.AddRange(ofd.FileNames);

                tbBar.Text = Zenvelia.Data.Language.Translations.btSetup;

                // After the rebuild the upload button is visible exactly when the list is
                // non-empty, so space is only checked when there is something to upload.
                GenerateFileGrid(false);

                // Validate space available.
                if (btUpload.Visibility == Visibility.Visible)
                {
                    this.ValidateAvailableSpace();
                }
            }
            else
            {
                MessageBox.Show("Filename(s) already exist: " + String.Join(", ", duplicate) + ". Please change the filename to something unique.");
            }
        }

        #endregion Files.

        #region Validate Available Space.

        /// <summary>
        /// Builds a WebDav client from the stored settings, fetches the space info for the upload
        /// path, and passes it to the `FileServerSpace` singleton. It then asks whether the current
        /// files fit, returning false and hiding the upload button if they do not.
        /// </summary>
        private bool ValidateAvailableSpace()
        {
            Logger.TraceLine("Validating Available Space");

            Data.WebDav wd = new Data.WebDav(DynamicSettings.Settings.Url, DynamicSettings.Settings.WebDav, DynamicSettings.Settings.Username, DynamicSettings.Settings.Password);

            FileServerSpace.Instance.SetQuota(wd.SpaceInfo(DynamicSettings.Settings.pathUploadFiles));

            Logger.TraceLine(String.Format("Free, Quota: {0}, {1}", DynamicSettings.Settings.filefreebytes, DynamicSettings.Settings.filequotabytes));

            // `.Result` blocks the UI thread until the check finishes. Running the async call
            // through `Task.Run` keeps its continuations off the UI context, so the wait does not
            // hang on them. Failures arrive wrapped in an `AggregateException`.
            if (!Task.Run(async () => { return await FileServerSpace.Instance.SpaceAvailable(_no.Files); }).Result)
            {
                // With the upload button hidden, the user must change the list; adding or removing
                // a file rebuilds the grid and shows the button again.
                btUpload.Visibility = Visibility.Hidden;
                MessageBox.Show("Exceeding maximum allowed storage! Please remove some of the attached files...");
                return false;
            }

            return true;
        }

        #endregion Validate Available Space.

        #endregion Buttons.

        #region Events.

        #region File Progress.

        /// <summary>
        /// Marshals to the UI thread so it can be raised from any thread. `e.Result` is a
        /// percentage: 0 shows the setup text, while 42 shows the uploading text followed by 42%.
        /// The first positive value ends the indeterminate animation.
        /// </summary>
        public void FileProgress(object sender, ProgressEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (e.Result == 0)
                {
                    tbBar.Text = Zenvelia.Data.Language.Translations.btSetup;
                }
                else
                {
                    tbBar.Text = String.Format("{0} {1}", Zenvelia.Data.Language.Translations.UploadingFiles, e.Result + "%");
                }

                if (e.Result > 0)
                {
                    pgBar.IsIndeterminate = false;
                }

                pgBar.Value = Convert.ToDouble(e.Result);
            });
        }

        #endregion File Progress.

        #region File Done.

        /// <summary>
        /// Finds the status image whose name ends in `CurrentFileId`. An event with `Visible` set
        /// on a hidden image only reveals the spinner; any other event swaps in the checkmark.
        /// Exceptions are swallowed.
        /// </summary>
        private void FileDone(object sender, CurrentFileEventArgs e)
        {
            try
            {
                if (!IsCanceled)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        System.Windows.Controls.Image FileImage = FileGrid.Children.OfType<System.Windows.Controls.Image>().Where(x => x.Name.ToString() == "fileGridImg_" + e.CurrentFileId.ToString()).FirstOrDefault();
                        if (FileImage != null)
                        {
                            // When `Visible` is false, or the image is already shown, control
                            // falls through to the checkmark.
                            if (e.Visible && FileImage.Visibility == System.Windows.Visibility.Hidden)
                            {
                                FileImage.Visibility = Visibility.Visible;
                                return;
                            }

                            var image = new System.Windows.Media.Imaging.BitmapImage();
                            image.BeginInit();
                            image.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"/Resources/Images/checkmark.png");
                            image.EndInit();

                            // The animated-source setter also handles the static PNG, replacing
                            // the running GIF.
                            ImageBehavior.SetAnimatedSource(FileImage, image);

                            // With 3 files the ids are 0 to 2, so finishing id 2 (3 - 1) closes
                            // the window.
                            if (_no.Files.Count() - 1 == e.CurrentFileId)
                            {
                                Logger.TraceLine("Uploading FileDone Event Close Window... (upload finished - match file count file upload id)");
                                Window win = Window.GetWindow(this);
                                win.Close();
                            }
                        }
                    });
                }
                else
                {
                    // After a cancel, the next `FileDone` event closes the window instead of
                    // updating a row.
                    Logger.TraceLine("Uploading FileDone Event Close Window... (upload canceled)");

                    Window win = Window.GetWindow(this);
                    win.Close();
                }
            }
            catch
            {
            }
        }

        #endregion File Done.

        #endregion Events.

        /// <summary>
        /// Checks space, fills the share name and expiration defaults, locks the controls and
        /// awaits the transfer. It closes the window on success and restores the controls on
        /// failure.
        /// </summary>
        private async void StartUploading()
        {
            // If there is not enough space, nothing is blocked and the remove buttons come back.
            if (ValidateAvailableSpace())
            {
                // Generates unique file name if no file name has been set.
                if (String.IsNullOrWhiteSpace(_no.ShareName))
                {
                    // Done before `ViewExtend` is built so the upload always has a non-blank share
                    // name.
                    _no.ShareName = SDK.Support.FolderNaming.FromDefault();
                }

                // Block all controls.
                BlockControls();

                // Resets IsCanceled.
                IsCanceled = false;

                // `DefaultAlways` goes through `Convert.ToBoolean`, so "True" enables it; with
                // `DefaultDays` of 7, an unset expiration becomes now plus 7 days.
                if (Convert.ToBoolean(Data.DynamicSettings.Settings.DefaultAlways))
                {
                    if (_no.ExpirationDate == default(DateTime))
                    {
                        _no.ExpirationDate = DateTime.Now.AddDays(Convert.ToInt32(Data.DynamicSettings.Settings.DefaultDays));
                    }
                }

                // Hide upload button.
                btUpload.Visibility = Visibility.Hidden;

                // Show progress bar an textblock.
                pgBar.Visibility = Visibility.Visible;
                tbBar.Visibility = Visibility.Visible;
                // Stays indeterminate until `FileProgress` reports the first positive percentage.
                pgBar.IsIndeterminate = true;
                
                // A new `ViewExtend` per attempt, so handlers are attached to a fresh instance
                // each time.
                _ve = new ViewExtend(_no);
                _ve.FileTransferProgress += FileProgress;
                _ve.FileDone += FileDone;
                // The await keeps the UI thread free, so the progress and done events can update
                // the window meanwhile.
                bool sUpload = await _ve.Start(Data.NextType.ShareFiles);

                if (sUpload)
                {
                    Logger.TraceLine("Uploading succesful: " + sUpload.ToString());
                    // Close if succesful.
                    Window win = Window.GetWindow(this);
                    win.Close();
                }
                else
                {
                    // On failure, `EnableControls` brings back the upload button and the remove
                    // buttons and hides the progress elements, so the user can retry.
                    EnableControls();
                }
            }
            else
            {
                // The files must be removed, as the message asks, before the upload is shown again.
                EnableControls();
                btUpload.Visibility = Visibility.Hidden;
            }
        }

        #region Controls.

        // Blocks all controls.
        private void BlockControls()
        {
            // Buttons.
            btUpload.IsEnabled = false;
            // The remove buttons were already hidden by `startUpload`; disabling them here also
            // blocks clicks if they become visible again.
            btExpire.IsEnabled = false;
            btn_Password.IsEnabled = false;
            btExpire.IsEnabled = false;
            btFiles.IsEnabled = false;
            btn_ShareName.IsEnabled = false;

            // Remove buttons.
            foreach (Button b in FileGrid.Children.OfType<Button>().Where(x => x.Name.Contains("fileGridButton_")).ToList())
            {
                b.IsEnabled = false;
            }
        }

        // Enables all controls.
        private void EnableControls()
        {
            // Restores the pre-upload state and undoes both `startUpload` (remove buttons hidden,
            // cancel shown) and `BlockControls`.
            btUpload.IsEnabled = true;
            btExpire.IsEnabled = true;
            btExpire.IsEnabled = true;
            btFiles.IsEnabled = true;
            btn_Password.IsEnabled = false;
            btn_ShareName.IsEnabled = false;

            btUpload.Visibility = Visibility.Visible;
            pgBar.Visibility = Visibility.Hidden;
            tbBar.Visibility = Visibility.Hidden;
            btCancel.Visibility = Visibility.Hidden;

            // Remove buttons.
            foreach (Button b in FileGrid.Children.OfType<Button>().Where(x => x.Name.Contains("fileGridButton_")).ToList())
            {
                b.IsEnabled = true;
                b.Visibility = Visibility.Visible;
            }
        }

        #endregion Controls.

        #region Cancel.

        // Cancel button event.
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // The flag takes effect in `FileDone`, which closes the window on the next event it
            // receives.
            IsCanceled = true;

            btCancel.Visibility = Visibility.Hidden;

            // The rebuild resets the bar to 0 and hides every status image. It recreates the
            // remove buttons visible and enabled, while `BlockControls` keeps the other buttons
            // disabled; true keeps the upload button as it was.
            GenerateFileGrid(true);

            tbBar.Text = Zenvelia.Data.Language.Translations.UploadingFilesCancel;
        }

        #endregion Cancel.

        #region Load Password.

        private void LoadPassword(object sender, EventArgs e)
        {
        }

        #endregion Load Password.

        #region Grid Loaded.

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // The hosting window is available once the grid has loaded, which is why the
            // subscription happens here rather than in the constructor.
            var window = Window.GetWindow(this);

            window.ContentRendered += LoadPassword;
        }

        #endregion Grid Loaded.
    }
}
