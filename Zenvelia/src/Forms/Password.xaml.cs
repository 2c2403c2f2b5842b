/*
 * Lets the user keep, regenerate or type a password for a NextObject, and stores it only when it
 * passes validation. The constructor fills the box with the object's existing password, or a
 * generated one if that is empty. It then colours the apply button from the current settings and
 * loads translated captions. Apply writes back and closes the hosting window.
 */
using System.Windows;
using System.Windows.Controls;
using Zenvelia.Data;

namespace Zenvelia.Forms
{
    public partial class Password : UserControl
    {
        /// <summary>
        /// Apply sets this object's Password property once the text is accepted.
        /// </summary>
        private NextObject _no;

        public Password(NextObject no)
        {
            InitializeComponent();

            _no = no;

            if (string.IsNullOrEmpty(_no.Password))
                tbPassword.Text = Data.Password.Generate();
            else
                tbPassword.Text = _no.Password;

            // The settings colour strings go through BrushConverter, and the cast expects a
            // SolidColorBrush.
            btApply.Background = (System.Windows.Media.SolidColorBrush)((new System.Windows.Media.BrushConverter()).ConvertFrom(DynamicSettings.Settings.BackgroundColor));
            btApply.Foreground = (System.Windows.Media.SolidColorBrush)((new System.Windows.Media.BrushConverter()).ConvertFrom(DynamicSettings.Settings.TextColor));

            lblExplanation.Text = Data.Language.Translations.lblExplPass;
            btGenerate.Content = Data.Language.Translations.btGenerate;
            btApply.Content = Data.Language.Translations.btApply;
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        private void btGenerate_Click(object sender, RoutedEventArgs e)
        {
            tbPassword.Text = Data.Password.Generate();
        }

        private void btApply_Click(object sender, RoutedEventArgs e)
        {
            // Empty text and failed validation show the same requirement message listing
            // Data.Password.Comments, and leave the object unchanged.
            if (!string.IsNullOrEmpty(tbPassword.Text))
            {
                if (Data.Password.Validate(tbPassword.Text))
                {
                    _no.Password = tbPassword.Text;
                    Window.GetWindow(this).Close();
                }
                else
                    MessageBox.Show(string.Format("{0} {1}", Data.Language.Translations.passwordReq, string.Join(", ", Data.Password.Comments)));
            }
            else
                MessageBox.Show(string.Format("{0} {1}", Data.Language.Translations.passwordReq, string.Join(", ", Data.Password.Comments)));
        }
    }
}
