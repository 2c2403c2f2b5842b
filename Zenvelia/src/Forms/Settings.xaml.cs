/*
 * Settings panel that shows the server connection and opens the setup and advanced dialogs. The
 * server label is refreshed on construction and again by the activation and keyboard-focus
 * handlers, so changes made in a modal dialog show after it closes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Zenvelia.Data;
using static Zenvelia.Data.Language;

namespace Zenvelia.Forms
{
    /// <summary>
    /// Interaktionslogik für Settings.xaml
    /// </summary>
    public partial class Settings : UserControl
    {
        public Settings()
        {
            InitializeComponent();

            // Must run after InitializeComponent, which creates lblServer.
            ConnectionState();
            btSetup.Content = Translations.btSetup;
            btAdvanced.Content = Translations.btAdvanced;
            btClose.Content = Translations.btClose;

            if (DynamicSettings.Settings.DisableAdvancedSettings == true)
            {
                btAdvanced.IsEnabled = false;
            }
        }

        private void btSetup_Click(object sender, RoutedEventArgs e)
        {
            MainWindow setup = new MainWindow("Setup");
            // ShowDialog blocks until the setup window closes.
            setup.ShowDialog();

        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the whole window that hosts this control, not only the control.
            Window temp = Window.GetWindow(this);
            temp.Close();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            ConnectionState();
        }

        private void ConnectionState()
        {
            // SetupState 1 shows just the lblServerInv text; any other value shows lblServerVal, a
            // colon and the configured Url.
            if (DynamicSettings.Settings.SetupState == 1)
            {
                lblServer.Content = string.Format("{0}", Translations.lblServerInv);
            }
            else
            {
                lblServer.Content = string.Format("{0}: {1}", Translations.lblServerVal, DynamicSettings.Settings.Url);
            }
        }

        private void btAdvanced_Click(object sender, RoutedEventArgs e)
        {
            MainWindow advanced = new MainWindow("SettingsAdvanced");
            advanced.ShowDialog();
        }

        private void Grid_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ConnectionState();
        }
    }
}
