/*
 * Runs the browser login. Init points HttpManager at the server and starts an OcsApiLogin, whose
 * Login event delivers the outcome. On success, the returned URL, user name and app password are
 * checked by ZenveliaApiResult.GetConfiguration on a worker thread. Then, on the UI thread, a
 * failure shows a message, and the hosting window closes in either case.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Zenvelia.Data;
using Zenvelia.SDK.Networking;

namespace Zenvelia.Forms
{
    /// <summary>
    /// Login in the browser (OcsApiLogin); the app password it gives is set up as a manual login is.
    /// </summary>
    public partial class AuthenticateControl : UserControl
    {
        public AuthenticateControl()
        {
            InitializeComponent();
        }

        public void Init(string url)
        {
            HttpManager.Initialize(url);
            var login = new OcsApiLogin();
            login.Login += Login_Login;
            login.Start();
        }

        private async void Login_Login(object sender, LoginEventArgs e)
        {
            var result = false;
            if (e.IsSuccess == SuccesEnum.Yes)
            {
                var napir = new ZenveliaApiResult(ValidateUrl.Format(e.Url), e.Username, e.Password);
                // Task.Run keeps the blocking configuration call off the thread that raised the
                // event.
                result = await Task.Run(() => napir.GetConfiguration());
            }

            // Marshals to the control's own thread, whatever thread the handler resumed on.
            await Dispatcher.InvokeAsync(() =>
            {
                if (!result)
                {
                    MessageBox.Show(Zenvelia.Data.Language.Translations.setupIncorrect);
                }
                // The null check avoids an error when the control is not hosted in a window.
                Window.GetWindow(this)?.Close();
            });
        }
    }
}
