/*
 * Collects the server URL in a setup view that is prefilled and styled from shared settings.
 * Either action saves a non-empty entry to settings and, if it is an absolute well-formed URI,
 * opens a modal main window hosting an authentication control, then closes the setup window.
 */
using Zenvelia.Data;

namespace Zenvelia.Forms
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaktionslogik für Setup.xaml
    /// </summary>
    public partial class Setup
    {
        public Setup()
        {
            InitializeComponent();
            this.tbUrl.Text = DynamicSettings.Settings.Url;
            // BrushConverter turns the colour strings held in settings into brushes for the
            // connect button.
            this.btConnect.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor);
            this.btConnect.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.TextColor);
            this.btConnect.Content = Data.Language.Translations.btConnect;
            this.lblUrl.Content = Data.Language.Translations.lblUrl;

        }

        private async void btConnect_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.tbUrl.Text))
            {
                // The entry is saved before the URI check, so a relative or malformed value is
                // still stored even though no window opens.
                DynamicSettings.Settings.Url = this.tbUrl.Text;
                if (Uri.IsWellFormedUriString(this.tbUrl.Text, UriKind.Absolute))
                {
                    var mainForm = new MainWindow("AuthenticateControl");
                    ((AuthenticateControl)mainForm.UCview).Init(this.tbUrl.Text);
                    // ShowDialog blocks until the main window closes, and only then does the next
                    // line close the setup window.
                    mainForm.ShowDialog();

                    Window.GetWindow(this).Close();
                }
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.tbUrl.Text))
            {
                DynamicSettings.Settings.Url = this.tbUrl.Text;
                if (Uri.IsWellFormedUriString(this.tbUrl.Text, UriKind.Absolute))
                {
                    // This is the same flow as the connect button, but the manual control is not
                    // given the URL through Init.
                    var mainForm = new MainWindow("ManualAuthenticateControl");
                    mainForm.ShowDialog();
                    Window.GetWindow(this).Close();
                }
            }
        }
    }
}
