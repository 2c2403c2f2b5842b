/*
 * Lets the user edit the share name of the NextObject passed in and writes the choice back to that
 * same object. The constructor colours and labels the controls from the settings and translations
 * and preloads the current name. Applying checks a non-blank name against the WebDav upload folder
 * before keeping it, or offers a default folder name and closes the hosting window.
 */
using Zenvelia.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenvelia.Forms
{
    /// <summary>
    /// Interaction logic for SetShareNameControl.xaml
    /// </summary>
    public partial class SetShareNameControl : UserControl
    {
        /// <summary>
        /// The object is edited in place, so the caller sees ShareName changes through its own
        /// reference.
        /// </summary>
        private NextObject _no;

        public SetShareNameControl(NextObject no)
        {
            InitializeComponent();

            btn_Apply.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor));
            btn_Apply.Foreground = (SolidColorBrush)(new BrushConverter().ConvertFrom(DynamicSettings.Settings.TextColor));
            lbl_Explanation.Text = Zenvelia.Data.Language.Translations.lblShareName;
            btn_Apply.Content = Zenvelia.Data.Language.Translations.btApply;
            tbx_ShareName.Text = no.ShareName;
            _no = no;
        }


        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            if(!String.IsNullOrWhiteSpace(tbx_ShareName.Text))
            {
                var webDav = new Data.WebDav(DynamicSettings.Settings.Url, DynamicSettings.Settings.WebDav, DynamicSettings.Settings.Username, DynamicSettings.Settings.Password);

                // The folder path is the upload path plus, when DateAddition is true, a yyyyMMdd
                // date folder for today. A true result keeps the typed name as entered.
                if (webDav.ExistingFolder(DynamicSettings.Settings.pathUploadFiles + "/", (DynamicSettings.Settings.DateAddition == true ? DateTime.Now.ToString("yyyyMMdd") + "/" : ""), tbx_ShareName.Text))
                    _no.ShareName = tbx_ShareName.Text;
                else
                    if(System.Windows.MessageBox.Show(String.Format(Zenvelia.Data.Language.Translations.dialogShareNameTextInUse, tbx_ShareName.Text), Zenvelia.Data.Language.Translations.dialogShareNameTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _no.ShareName = SDK.Support.FolderNaming.FromDefault();
                        Window.GetWindow(this).Close();
                    }
                    else
                    {
                        // Declining keeps the window open with the typed text, so the user can
                        // change it.
                        return;
                    }

                Window.GetWindow(this).Close();
            }
            else
            {
                // Empty or whitespace-only input never reaches WebDav. Yes assigns the default
                // name, while No leaves the window open.
                if (System.Windows.MessageBox.Show(Zenvelia.Data.Language.Translations.dialogShareNameNoName, Zenvelia.Data.Language.Translations.dialogShareNameTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    _no.ShareName = SDK.Support.FolderNaming.FromDefault();
                    Window.GetWindow(this).Close();
                }
            }
        }
    }
}
