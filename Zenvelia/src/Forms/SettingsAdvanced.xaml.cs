/*
 * Settings panel that loads language, toggle and attachment values from DynamicSettings.Settings
 * into its controls and writes changes back to them. The constructor fills the language list and
 * selects the entry that matches the stored language prefix. It then sets the translated labels
 * and colors each toggle button green or red from its flag. The three toggle handlers flip a flag
 * in DynamicSettings.Settings and recolor their button at once, so those changes live in memory
 * before any save. Apply checks the attachment size text, switches the language if it changed,
 * then calls SaveProperties and closes the host window, while Close only closes it.
 */
using Zenvelia.Data;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenvelia.Forms
{
    /// <summary>
    /// Interaction logic for SettingsAdvanced.xaml
    /// </summary>
    public partial class SettingsAdvanced : UserControl
    {
        // languages //
        public ObservableCollection<string> list = new ObservableCollection<string>();

        //initialization
        public SettingsAdvanced()
        {
            // The body runs once, and the list is cleared first so it starts empty.
            do
            {
                InitializeComponent();
                //init language chooding
                list.Clear();
                foreach (var item in Zenvelia.Data.Language.AvailableLanguages)
                {
                    // Each entry reads "name | code ", built from item[1] then item[0]. For item
                    // ["en", "English"] this gives "English | en ", which btApply later cuts back
                    // to the code.
                    list.Add(string.Format("{1} | {0} ", item[0], item[1]));
                }
                cbLanguages.ItemsSource = list;
                string lang = DynamicSettings.Settings.SetLanguage;
                // Keeps only the part before the first hyphen, so a stored "en-US" becomes "en".
                lang = lang.Split('-')[0];
                // First returns the first entry that contains this text anywhere, including the
                // name part, and throws InvalidOperationException if no entry does.
                cbLanguages.SelectedItem = list.First(x => x.Contains(lang));
            } while (false);
            // BrushConverter parses the stored color string, and the cast expects the result to be
            // a SolidColorBrush.
            btApply.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor);
            lblDialogSF.Content = Zenvelia.Data.Language.Translations.settingsAdvancedSF;
            lblDialogFU.Content = Zenvelia.Data.Language.Translations.settingsAdvancedFU;
            btClose.Content = Zenvelia.Data.Language.Translations.btClose;
            btApply.Content = Zenvelia.Data.Language.Translations.btApply;
            lblLanguage.Content = Zenvelia.Data.Language.Translations.lblLanguage;
            lblToggleOverride.Content = Zenvelia.Data.Language.Translations.lblOverridePP;
            lblOutlookAttachment.Content = Zenvelia.Data.Language.Translations.OutlookAttachmentMode;
            // With a default enforced password the override toggle is disabled, but its label and
            // color below still show the stored OverridePP value.
            if (Convert.ToBoolean(DynamicSettings.Settings.DefaultEnforcePassword))
            {
                btToggle.IsEnabled = false;
            }
            
            // Green (49, 147, 4) marks enabled and pure red marks disabled, and every toggle in
            // this file uses this same pair.
            if(DynamicSettings.Settings.OverridePP != false)
            {
                btToggle.Content = Zenvelia.Data.Language.Translations.enabled;
                btToggle.Background = new SolidColorBrush(Color.FromRgb(49, 147, 4));
            }
            else
            {
                btToggle.Content = Zenvelia.Data.Language.Translations.disabled;
                btToggle.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            }
            if (DynamicSettings.Settings.DebugMode != false)
            {
                btDebug.Content = Zenvelia.Data.Language.Translations.enabled;
                btDebug.Background = new SolidColorBrush(Color.FromRgb(49, 147, 4));
            }
            else
            {
                btDebug.Content = Zenvelia.Data.Language.Translations.disabled;
                btDebug.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            }

            if (DynamicSettings.Settings.DateAddition != false)
            {
                btn_DateAddition.Content = Zenvelia.Data.Language.Translations.enabled;
                btn_DateAddition.Background = new SolidColorBrush(Color.FromRgb(49, 147, 4));
            }
            else
            {
                btn_DateAddition.Content = Zenvelia.Data.Language.Translations.disabled;
                btn_DateAddition.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
            }

            // These inputs are displayed but locked, so they cannot be edited here.
            tbASize.IsEnabled = false;
            cbOutlookAMode.IsEnabled = false;
            tbDialogSF.IsEnabled = false;
            tbDialogFU.IsEnabled = false;
            
            tbDialogSF.Text = DynamicSettings.Settings.ShareFolderHtml;
            tbDialogFU.Text = DynamicSettings.Settings.UploadFilesHtml;
        }

        //events
        private void btApply_Click(object sender, RoutedEventArgs e)
        {
            // A non-numeric size stops Apply before anything is saved or closed, and the parsed
            // size itself is not stored here.
            if (!int.TryParse(tbASize.Text, out int size))
            {
                MessageBox.Show("Attachment Size is not a number!");
                return;
            }

            //language api
            var x = cbLanguages.SelectedItem.ToString().Split('|')[1];
            x = x[1] + "" + x[2];
            // Language.Init is called only when the chosen code differs from the stored one.
            if (DynamicSettings.Settings.SetLanguage != x) { 
                DynamicSettings.Settings.SetLanguage = x;
                Zenvelia.Data.Language.Init(DynamicSettings.Settings.SetLanguage);
            }

            // Persists everything in DynamicSettings.Settings, including flags already flipped by
            // the toggle handlers.
            DynamicSettings.SaveProperties();
            Window.GetWindow(this).Close();
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes without saving, so toggles already written to DynamicSettings.Settings stay
            // changed in memory.
            Window.GetWindow(this).Close();
        }

        private void btDebug_Click(object sender, RoutedEventArgs e)
        {
            // The stored flag decides the new state, not the button text, so the button always
            // follows DebugMode.
            if (DynamicSettings.Settings.DebugMode == false)
            {
                btDebug.Content = Zenvelia.Data.Language.Translations.enabled;
                btDebug.Background = new SolidColorBrush(Color.FromRgb(49, 147, 4));
                DynamicSettings.Settings.DebugMode = true;
            }
            else
            {
                btDebug.Content = Zenvelia.Data.Language.Translations.disabled;
                btDebug.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                DynamicSettings.Settings.DebugMode = false;
            }
        }

        /// <summary>
        /// Same flip pattern as btDebug_Click, applied to DateAddition.
        /// </summary>
        private void btn_DateAdditionClick(object sender, RoutedEventArgs e)
        {
            if (DynamicSettings.Settings.DateAddition == false)
            {
                btn_DateAddition.Content = Zenvelia.Data.Language.Translations.enabled;
                btn_DateAddition.Background = new SolidColorBrush(Color.FromRgb(49, 147, 4));
                DynamicSettings.Settings.DateAddition = true;
            }
            else
            {
                btn_DateAddition.Content = Zenvelia.Data.Language.Translations.disabled;
                btn_DateAddition.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                DynamicSettings.Settings.DateAddition = false;
            }
        }

        /// <summary>
        /// Same flip pattern, applied to OverridePP.
        /// </summary>
        private void btToggle_Click(object sender, RoutedEventArgs e)
        {
            if (DynamicSettings.Settings.OverridePP == false)
            {
                btToggle.Content = Zenvelia.Data.Language.Translations.enabled;
                btToggle.Background = new SolidColorBrush(Color.FromRgb(49, 147, 4));
                DynamicSettings.Settings.OverridePP = true;
            }
            else
            {
                btToggle.Content = Zenvelia.Data.Language.Translations.disabled;
                btToggle.Background = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                DynamicSettings.Settings.OverridePP = false;
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            // The selected item must be a ComboBoxItem whose Name picks the mode, otherwise item
            // is null and item.Name throws.
            var item = cb.SelectedItem as ComboBoxItem;
            ComboBoxShow(item.Name);
        }

        private void ComboBoxShow(string Name)
        {

            // Only "cbMAS" shows the size box and its MB label, and Hidden keeps their layout
            // space.
            if (Name == "cbMAS")
            {
                tbASize.Visibility = Visibility.Visible;
                lblMB.Visibility = Visibility.Visible;
            }
            else
            {
                tbASize.Visibility = Visibility.Hidden;
                lblMB.Visibility = Visibility.Hidden;
            }

            // Maps each name to an index in cbOutlookAMode: cbOff is 0, cbATU is 1 and cbMAS is 2,
            // and an unknown name leaves the selection unchanged.
            switch (Name){
                case "cbMAS":   cbOutlookAMode.SelectedIndex = 2;
                    break;
                case "cbOff": cbOutlookAMode.SelectedIndex = 0;
                    break;
                case "cbATU": cbOutlookAMode.SelectedIndex = 1;
                    break;
                default:
                    break;
            }

            
        }

        /// <summary>
        /// Writes the mode name and size straight into the shared settings, which are persisted
        /// only when SaveProperties runs.
        /// </summary>
        private void SetAttachmentMode(string name, int size) {
            DynamicSettings.Settings.AttachmentMode = name;
            DynamicSettings.Settings.AttachmentSize = size;
        }
    }
}
