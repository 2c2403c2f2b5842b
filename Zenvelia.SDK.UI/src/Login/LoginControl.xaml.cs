using System.Globalization;
using System.Windows;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI.Base;
using Zenvelia.SDK.UI.Content.Language;

namespace Zenvelia.SDK.UI.Login
{
    /// <summary>
    /// Browser login (Login Flow v2) at the server typed in; a login that succeeds is saved to
    /// the settings and closes the window.
    /// </summary>
    public partial class LoginControl : BaseUserControl
    {
        public bool LoginSuccesful { get; private set; }

        public LoginControl(string windowsVersion, string addinVersion, CultureInfo culture)
        {
            InitializeComponent();

            btLogin.Content = OperationTranslations.ResourceManager.GetString("Login", culture);
            lblVersion.Text = $"Add-in {addinVersion}, Windows {windowsVersion}";
            tbServerUrl.Text = RegistryManager.Instance.Holder.Url;
        }

        private void BtLogin_Click(object sender, RoutedEventArgs e)
        {
            btLogin.IsEnabled = false;
            // The login flow starts anonymously at the server typed in.
            HttpManager.Initialize(tbServerUrl.Text);
            var login = new OcsApiLogin();
            login.Login += Login_Login;
            login.Start();
        }

        /// <summary>
        /// Raised from the poll timer's thread.
        /// </summary>
        private void Login_Login(object source, LoginEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                if (e.IsSuccess == SuccesEnum.Yes)
                {
                    var holder = RegistryManager.Instance.Holder;
                    holder.Url = e.Url;
                    holder.Username = e.Username;
                    holder.AppPassword = e.Password;
                    holder.UserId = e.Username;
                    holder.Status = AddinStatus.LoggedIn;
                    RegistryManager.Instance.Write();
                    // Until the restart the requests go out with the new login, not anonymously.
                    HttpManager.Initialize(e.Url, e.Username, e.Password);

                    LoginSuccesful = true;
                    // The window may be closed already when the browser login ends late.
                    Window.GetWindow(this)?.Close();
                }
                else
                {
                    MessageBox.Show(StatusTranslations.LoginFailed);
                    btLogin.IsEnabled = true;
                }
            });
        }
    }
}
