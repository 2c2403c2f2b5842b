/*
 * A WPF control for sharing a folder: it styles and labels its buttons from the settings and
 * translations, lets the user edit the shared NextObject's name, password and expiry through modal
 * dialogs, and uploads it through ViewExtend. The name, password and expiry dialogs and the upload
 * all receive the object passed to the constructor, so edits made in those dialogs carry into the
 * upload. During an upload the buttons are disabled. On success the hosting window closes, and on
 * failure the buttons are re-enabled.
 */
using Microsoft.CSharp.RuntimeBinder;
using Zenvelia.Data;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Zenvelia.Forms
{
    /// <summary>
    /// Interaction logic for ShareFolder.xaml
    /// </summary>
    public partial class ShareFolder : UserControl
    {
        /// <summary>
        /// The object that the dialogs edit and that StartUploading hands to ViewExtend.
        /// </summary>
        private NextObject _no;
        private bool FirstInitialized = true;

        public ShareFolder(NextObject no)
        {
            InitializeComponent();
            this._no = no;
            // The colour settings are strings that BrushConverter parses into brushes.
            btUpload.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor);
            btUpload.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.TextColor);
            btUpload.Content = Zenvelia.Data.Language.Translations.btUploadSF;
            lblExplanation.Text = Zenvelia.Data.Language.Translations.lblExplSF;
            btn_ShareName.Content = new TextBlock { TextWrapping = TextWrapping.Wrap, Text = Zenvelia.Data.Language.Translations.btShareName };
            btn_Password.Content = new TextBlock { TextWrapping = TextWrapping.Wrap, Text = Zenvelia.Data.Language.Translations.btPassword };
            btExpire.Content = new TextBlock { TextWrapping = TextWrapping.Wrap, Text = Zenvelia.Data.Language.Translations.btExpire };
            // The password and share-name buttons also stay disabled after a failed upload,
            // because EnableControls sets them false again.
            btn_Password.IsEnabled = false;
            btn_ShareName.IsEnabled = false;
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        private void TestConnection()
        {
            // GetConfiguration runs on the thread pool, and the callers go straight on to
            // StartUploading without waiting for it.
            ZenveliaApiResult napir = new ZenveliaApiResult(DynamicSettings.Settings.Url, DynamicSettings.Settings.Username, DynamicSettings.Settings.Password);
            Task.Run(() =>
            {
                return napir.GetConfiguration();
            });
        }

        private async void btUpload_Click(object sender, RoutedEventArgs e)
        {
            // When SetupState is 1, the setup dialog runs modally first, and the upload starts
            // only if the dialog leaves SetupState at 0. Otherwise nothing more happens.
            if (DynamicSettings.Settings.SetupState == 1)
            {
                MainWindow mw = new MainWindow("Setup", null);
                mw.ShowDialog();
                if (DynamicSettings.Settings.SetupState == 0)
                {
                    TestConnection();
                    StartUploading();
                }
            }
            else
            {
                TestConnection();
                StartUploading();
            }
        }

        private void btn_ShareName_Click(object sender, RoutedEventArgs e)
        {
            // A default name is filled in before the dialog opens, so the dialog shows a name
            // instead of an empty one.
            if (string.IsNullOrWhiteSpace(_no.ShareName)) _no.ShareName = SDK.Support.FolderNaming.FromDefault();
            MainWindow mw = new MainWindow("SetShareNameControl2", _no);
            mw.ShowDialog();
        }

        private async void StartUploading()
        {
            // Fills in a default name when none was set through the share-name dialog.
            if (string.IsNullOrWhiteSpace(_no.ShareName)) _no.ShareName = SDK.Support.FolderNaming.FromDefault();
            BlockControls();
            // The expiry default applies only when DefaultAlways converts to true, and only
            // replaces an unset date. For example, with DefaultDays "7" and no date chosen, the
            // share expires seven days from now.
            if (Convert.ToBoolean(DynamicSettings.Settings.DefaultAlways))
            {
                if (_no.ExpirationDate == DateTime.MinValue) _no.ExpirationDate = DateTime.Now.AddDays(Convert.ToInt32(DynamicSettings.Settings.DefaultDays));
            }
            ViewExtend ve = new ViewExtend(_no);
            // Start reports whether the upload succeeded, which decides between closing the window
            // and re-enabling the buttons.
            if (await ve.Start(NextType.ShareFolder))
            {
                Window.GetWindow(this).Close();
            }
            else
            {
                EnableControls();
            }
        }

        private void BlockControls()
        {
            btUpload.IsEnabled = false;
            btExpire.IsEnabled = false;
            btn_Password.IsEnabled = false;
            btExpire.IsEnabled = false;
            btn_ShareName.IsEnabled = false;
        }

        private void EnableControls()
        {
            btUpload.IsEnabled = true;
            btExpire.IsEnabled = true;
            btExpire.IsEnabled = true;
            btn_Password.IsEnabled = false;
            btn_ShareName.IsEnabled = false;
            btUpload.Visibility = Visibility.Visible;
        }

        private void btPassword_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mw = new MainWindow("Password", _no);
            mw.ShowDialog();
        }

        private void btExpire_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mw = new MainWindow("ExpirationDate", _no);
            mw.ShowDialog();
        }

        private void LoadPassword(object sender, EventArgs e)
        {

        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            // Hooks LoadPassword to the hosting window's ContentRendered event, which fires once
            // the window is first drawn.
            Window.GetWindow(this).ContentRendered += LoadPassword;
        }
    }
}
