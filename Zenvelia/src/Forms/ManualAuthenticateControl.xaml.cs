/*
 * Collects a username and password, checks the stored URL, and fetches configuration on a
 * background thread, closing the host window on success or showing a translated message on
 * failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zenvelia.Data;

namespace Zenvelia.Forms
{
    /// <summary>
    /// Interaction logic for ManualAuthenticateControl.xaml
    /// </summary>
    public partial class ManualAuthenticateControl : UserControl
    {
        public ManualAuthenticateControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns silently when either field is empty or the stored URL is not a well-formed
        /// absolute URI.
        /// </summary>
        private async void btConnect_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(tbUsername.Text) && !string.IsNullOrEmpty(tbPassword.Password))
            {
                if (Uri.IsWellFormedUriString(DynamicSettings.Settings.Url, UriKind.Absolute))
                {
                    pgBar.Visibility = Visibility.Visible;
                    string _url = ValidateUrl.Format(DynamicSettings.Settings.Url);
                    // The username is trimmed and lowercased, while the password is passed exactly
                    // as typed.
                    string _username = tbUsername.Text.Trim().ToLower();
                    string _password = tbPassword.Password;

                    ZenveliaApiResult _napir = new ZenveliaApiResult(_url, _username, _password);
                    // Task.Run keeps the UI thread responsive during the call, and the await
                    // resumes on it so the window can close.
                    if (await System.Threading.Tasks.Task.Run(() => _napir.GetConfiguration()))
                        Window.GetWindow(this).Close();
                    else MessageBox.Show(Zenvelia.Data.Language.Translations.setupIncorrect);
                }
            }
        }
    }
}
