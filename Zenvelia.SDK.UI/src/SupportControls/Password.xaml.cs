/*
 * Edits the password of a ShareSetting. The box starts with the setting's password, and Generate
 * fills it from Support.Password.Generate using the cached server policy. Apply writes the text
 * back only when it is allowed: it returns true after writing, or false after showing
 * Support.Password.Comments, and then the setting is left unchanged.
 */
using System.Windows;

using Zenvelia.SDK.Support;
using Zenvelia.SDK.UI.Base;
using Zenvelia.SDK.UI.Content.Language;

namespace Zenvelia.SDK.UI.SupportControls
{
    /// <summary>
    /// Interaction logic for Password.xaml
    /// </summary>
    public partial class Password : BaseUserControl, IGenericControl
    {
        private Support.Objects.ShareSetting _setting;

        public Password(Support.Objects.ShareSetting setting)
        {
            InitializeComponent();
            _setting = setting;
            tbPassword.Text = setting.Password;
        }

        /// <summary>
        /// The password must meet the server's policy; an empty one removes the password unless
        /// the server requires one.
        /// </summary>
        public bool Apply()
        {
            var policy = ZenveliaSettingsCache.Instance;
            // Short-circuit: an empty box with no password required skips Validate. An empty box
            // while a password is required goes to Validate with empty text.
            if ((string.IsNullOrEmpty(tbPassword.Text) && !_setting.PasswordRequired)
                || Support.Password.Validate(tbPassword.Text, policy.PasswordMinRequired, policy.PasswordEnforceNumeric, policy.PasswordEnforceLowerUpper, policy.PasswordEnforceSpecial))
            {
                // An empty box stores an empty string, not null.
                _setting.Password = tbPassword.Text;
                return true;
            }
            else
            {
                MessageBox.Show(StatusTranslations.PasswordPolicyNotMet + " " + string.Join(", ", Support.Password.Comments));
                return false;
            }
        }

        private void BtGenerate_Click(object sender, RoutedEventArgs e)
        {
            var policy = ZenveliaSettingsCache.Instance;
            // The generated text is not checked here; it is checked only when Apply runs.
            tbPassword.Text = Support.Password.Generate(policy.PasswordMinRequired, policy.PasswordEnforceNumeric, policy.PasswordEnforceLowerUpper, policy.PasswordEnforceSpecial);
        }
    }
}
