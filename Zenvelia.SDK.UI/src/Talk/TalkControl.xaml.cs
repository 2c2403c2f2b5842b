/*
 * Hosts a form for creating a Talk room: the constructor keeps the subject and recipients, and the
 * create button sends them with the Password box's text to the OCS Talk API. A successful call
 * fills the public Success and Result fields and closes the window holding the control. A failure
 * or an empty subject shows a message instead. Password generation fills the box from the cached
 * password rules, and the mouse handlers swap button backgrounds on hover.
 */
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Networking.Objects;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.UI.Base;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenvelia.SDK.UI.Talk
{
    /// <summary>
    /// Interaction logic for TalkControl.xaml
    /// </summary>
    public partial class TalkControl : BaseUserControl
    {
        private OcsApiTalk ocsTalk;
                
        public string Subject;
        List<string> _recipients;

        public bool Success;
        public string SetPassword;
        public OcsTalk Result;

        public TalkControl(string subject = null, List<string> recipients = null)
        {
            // The API client takes the version from the settings cache when the control is
            // constructed.
            ocsTalk = new OcsApiTalk(ZenveliaSettingsCache.Instance.Version);
            
            Subject = subject;
            _recipients = recipients;
            
            InitializeComponent();
            // Runs after InitializeComponent because the named elements it colours are only
            // assigned there.
            Theming();
        }

        private void GeneratePassword_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Generate();
        }
        private void GeneratePassword_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Border)
                (sender as Border).Background = UISupport.LightCreateBackgroundBrushButton();
        }

        private void GeneratePassword_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the same brush that Theming first gives GeneratePassword.
            if (sender is Border)
                (sender as Border).Background = UISupport.CreateActionBackgroundBrush();
        }

        public string Generate()
        {
            // The minimum length and the numeric, case and special-character rules all come from
            // the settings cache. The result is shown in the Password box as well as returned.
            string result = Zenvelia.SDK.Support.Password.Generate(ZenveliaSettingsCache.Instance.PasswordMinRequired,
               ZenveliaSettingsCache.Instance.PasswordEnforceNumeric,
               ZenveliaSettingsCache.Instance.PasswordEnforceLowerUpper,
               ZenveliaSettingsCache.Instance.PasswordEnforceSpecial);

            Password.Text = result;
            return Password.Text;
        }

        private async void Theming()
        {
            buttonCreate.Background = UISupport.CreateActionBackgroundBrush();
            gridCreateLabel.Foreground = UISupport.CreateActionFontColorBrush();
            GeneratePassword.Background = UISupport.CreateActionBackgroundBrush();
            GeneratePasswordText.Foreground = UISupport.CreateActionFontColorBrush();
        }

        private async Task<bool> CreateRoom(string name = null, string password = null, List<string> recipients = null)
        {
            var result = await ocsTalk.CreateRoom(name, password, recipients);

            // A null reply counts as failure. Success and Result are then left unchanged, so any
            // earlier values remain.
            if (result != null)
            {
                Success = true;
                Result = result;
                return true;
            }
            else
                return false;
        }

        private async void buttonCreate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!string.IsNullOrEmpty(Subject))
            {
                // Stays disabled during the await so repeated clicks can't start more room
                // creations.
                buttonCreate.IsEnabled = false;

                // Recorded before the call, so SetPassword holds the entered text even when
                // creation fails.
                SetPassword = Password.Text;

                if (await CreateRoom(Subject, Password.Text, _recipients) == true)
                {
                    var window = Window.GetWindow(this);
                    window.Close();
                }
                else
                    MessageBox.Show("An error occured while attempting to create a Zenvelia Talk room.");

            }
            else
                MessageBox.Show("Please enter a conversation name!");

            // Reached on every path, including after a successful create has closed the window.
            buttonCreate.IsEnabled = true;
        }

        private void buttonCreate_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Border)
                (sender as Border).Background = UISupport.LightCreateBackgroundBrushButton();
        }

        private void buttonCreate_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Border)
                (sender as Border).Background = UISupport.CreateActionBackgroundBrush();
        }
    }
}
