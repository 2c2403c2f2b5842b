/*
 * Lets the user choose the share name for the NextObject passed in, and closes the host window
 * once a name is settled. The constructor styles and labels the controls and fills the text box
 * with the current ShareName. On apply, the typed name is checked through WebDav. Depending on the
 * result and the user's Yes/No answers, the handler stores the typed name, stores a default name,
 * or leaves the window open.
 */
using Zenvelia.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenvelia.Forms
{
    public partial class SetShareNameControl2 : UserControl
    {
        /// <summary>
        /// The handler writes the chosen name into this instance, so the caller reads the result
        /// through its own reference.
        /// </summary>
        private NextObject _no;

        public SetShareNameControl2(NextObject no)
        {
            InitializeComponent();
            btn_Apply.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor);
            btn_Apply.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.TextColor);
            lbl_Explanation.Text = Data.Language.Translations.lblShareName;
            btn_Apply.Content = Data.Language.Translations.btApply;

            tbx_ShareName.Text = no.ShareName;

            _no = no;
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(tbx_ShareName.Text))
            {
                var webDav = new Data.WebDav(DynamicSettings.Settings.Url, DynamicSettings.Settings.WebDav, DynamicSettings.Settings.Username, DynamicSettings.Settings.Password);

                // The middle argument is today's date as "yyyyMMdd/" only when DateAddition is
                // true, otherwise empty. A true result keeps the typed name.
                if (webDav.ExistingFolder(DynamicSettings.Settings.pathPublicShare + "/", (DynamicSettings.Settings.DateAddition == true) ? DateTime.Now.ToString("yyyyMMdd") + "/" : "",tbx_ShareName.Text))
                {
                    _no.ShareName = tbx_ShareName.Text;
                }
                else
                {
                    // Yes swaps in the FolderNaming default. No returns with the window still open
                    // for editing.
                    var answer = MessageBox.Show(string.Format(Data.Language.Translations.dialogShareNameTextInUse, tbx_ShareName.Text), Data.Language.Translations.dialogShareNameTitle, MessageBoxButton.YesNo);
                    if (answer == MessageBoxResult.Yes)
                    {
                        _no.ShareName = SDK.Support.FolderNaming.FromDefault();
                        Window.GetWindow(this).Close();
                    }
                    else
                    {
                        return;
                    }
                }
                
                Window.GetWindow(this).Close();
                return;
            }

            // Reached only for empty or whitespace input. No leaves ShareName unchanged and the
            // window open.
            var answer2 = MessageBox.Show(Data.Language.Translations.dialogShareNameNoName,Data.Language.Translations.dialogShareNameTitle, MessageBoxButton.YesNo);
            if (answer2 == MessageBoxResult.Yes)
            {
                _no.ShareName = SDK.Support.FolderNaming.FromDefault();
                Window.GetWindow(this).Close();
            }
        }

    }
}
