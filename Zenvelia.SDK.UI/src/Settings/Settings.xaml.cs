/*
 * Edits stored settings in a form. The registry is read, a new GlobalSettings supplies the values,
 * and each combo box is set by matching a ComboBoxItem's string Tag to the value's ToString form,
 * so Tags must read exactly like enum member names or "True"/"False". After filling, each input is
 * enabled from its own Enabled flag, and locked rows may be collapsed. Saving checks the size box,
 * parses every input back into GlobalSettings, writes the registry and closes the hosting window.
 * Logout opens a modal login window built from version values that are read by reflection from a
 * registered initializer service.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI.Base;
using Zenvelia.SDK.UI.Content.Language;
using Zenvelia.SDK.UI.Login;
using Valvatec.Services;

namespace Zenvelia.SDK.UI.Settings
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : BaseUserControl
    {
        /// <summary>
        /// Source and target of every input value; created in the constructor only after the
        /// registry has been read.
        /// </summary>
        public GlobalSettings GlobalSettings { get; set; }

        public Settings()
        {
            InitializeComponent();
            
            // Read runs before GlobalSettings is created and before any input is filled;
            // disableInputs and Logout_MouseUp later consult RegistryManager.Instance.Holder
            // directly.
            RegistryManager.Instance.Read();
            GlobalSettings = new GlobalSettings();
            // Both the formatting culture and the UI culture of the constructing thread are set
            // before any input is filled.
            System.Threading.Thread.CurrentThread.CurrentCulture = MainWindowCulture.SystemCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = MainWindowCulture.SystemCulture;
            
            // Needs the named elements that InitializeComponent creates; inputs are filled and
            // locked before the brushes are applied.
            setInputValues();
            Theming();
        }

        /// <summary>
        /// Walks the descendant controls. Each disabled TextBox or ComboBox collapses its nearest
        /// StackPanel ancestor, so its whole row disappears. Labels with a font size of 30 are
        /// treated as section headers: the first one met stays and each later one is collapsed. For
        /// example, with three such labels, the second and third are hidden. The result depends on
        /// the order in which FindChildren returns controls.
        /// </summary>
        public async void HideDisabledControls()
        {
            var controls = this.FindChildren<Control>();
            var i = 0;
            foreach (var child in controls)
            {
                if ((child is TextBox || child is ComboBox) && !child.IsEnabled)
                {
                    var parent = child.TryFindParent<StackPanel>();
                    if (parent != null)
                    {
                        parent.Visibility = Visibility.Collapsed;
                    }
                }

                // Font size 30 is the only test for a header label; i counts the header labels
                // seen so far.
                if (child is Label && child.FontSize == 30)
                {
                    if (i > 0)
                    {
                        child.Visibility = Visibility.Collapsed;
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// The Save and Logout backgrounds use the same brush that their MouseLeave handlers
        /// restore after a hover.
        /// </summary>
        public async void Theming()
        {
            Save.Background = UISupport.CreateActionBackgroundBrush();
            SaveEText.Foreground = UISupport.CreateActionFontColorBrush();
            Logout.Background = UISupport.CreateActionBackgroundBrush();
            LogoutText.Foreground = UISupport.CreateActionFontColorBrush();
        }

        /// <summary>
        /// Each input's IsEnabled copies its matching Enabled flag. tbattachmentsize is assigned
        /// twice, and the later assignment, from AttachmentSizeEnabled, is the one that stands.
        /// </summary>
        private void disableInputs()
        {
            tbattachmentmode.IsEnabled = GlobalSettings.AttachmentModeEnabled;
            tbsendmode.IsEnabled = GlobalSettings.SendmodeEnabled;
            tbattachmentsize.IsEnabled = GlobalSettings.AttachmentModeEnabled;
            tbdisablesettings.IsEnabled = GlobalSettings.DisableSettingsEnabled;
            tbguestaccountsenabled.IsEnabled = GlobalSettings.GuestAccountsEnabledEnabled;
            tbguestaccountsenforced.IsEnabled = GlobalSettings.GuestAccountsEnforcedEnabled;
            tbinsertatcursor.IsEnabled = GlobalSettings.InsertAtCursorEnabled;
            tbpasswordcontrolbehavior.IsEnabled = GlobalSettings.PasswordControlBehaviorEnabled;
            tbsecuremail.IsEnabled = GlobalSettings.SecureMailEnabled;
            tbsecuremailenforced.IsEnabled = GlobalSettings.SecureMailEnforcedEnabled;
            tbsecuremailhtml.IsEnabled = GlobalSettings.SecureMailHtmlEnabled;
            tbsharefilehtml.IsEnabled = GlobalSettings.ShareFileHtmlEnabled;
            tbsharefolderhtml.IsEnabled = GlobalSettings.ShareFolderHtmlEnabled;
            tbpasswordhtml.IsEnabled = GlobalSettings.PasswordHtmlEnabled;
            tbServerUrl.IsEnabled = GlobalSettings.ServerUrlEnabled;
            Logout.IsEnabled = GlobalSettings.LogoutEnabled;
            tbsetlanguage.IsEnabled = GlobalSettings.SetLanguageEnabled;
            tbdebugmode.IsEnabled = GlobalSettings.DebugModeEnabled;
            tbdateaddition.IsEnabled = GlobalSettings.DateAdditionEnabled;
            tbTalkEnabled.IsEnabled = GlobalSettings.TalkEnabledEnabled;
            tbTalkPassword.IsEnabled = GlobalSettings.GenerateTalkPasswordEnabled;
            tbattachmentsize.IsEnabled = GlobalSettings.AttachmentSizeEnabled;
            
            // This must follow the IsEnabled assignments above, because HideDisabledControls
            // selects rows by IsEnabled; without DisableSettings, locked inputs stay visible but
            // greyed.
            if (RegistryManager.Instance.Holder.DisableSettings)
            {
                HideDisabledControls();
            }

            // A non-empty machine-level default URL disables the Logout border whatever
            // LogoutEnabled says. A disabled element receives no mouse input, so Logout_MouseUp
            // cannot run.
            if (!string.IsNullOrEmpty(new RegistryMachineLevelSettings().GetDefaultZenveliaUrl()))
            {
                Logout.IsEnabled = false;
                this.Background = Brushes.LightGray;
            }
        }

        /// <summary>
        /// Bools and enums are turned into strings and compared with Tags case-sensitively. For
        /// example, DebugMode false gives "False" and selects the item tagged "False". When no Tag
        /// matches, setSelectedItem returns null and the combo is left with no selection.
        /// </summary>
        private void setInputValues()
        {
            AccountText.Text = GlobalSettings.Username;
            tbServerUrl.Text = GlobalSettings.ServerUrl;

            tbattachmentmode.SelectedItem = setSelectedItem(tbattachmentmode.Items, GlobalSettings.AttachmentMode.ToString());
            tbsendmode.SelectedItem = setSelectedItem(tbsendmode.Items, GlobalSettings.SendMode.ToString());
            tbattachmentsize.Text = GlobalSettings.AttachmentSize.ToString();
            tbdateaddition.SelectedItem = setSelectedItem(tbdateaddition.Items, GlobalSettings.DateAddition.ToString());
            tbdebugmode.SelectedItem = setSelectedItem(tbdebugmode.Items, GlobalSettings.DebugMode.ToString());
            tbdisablesettings.SelectedItem = setSelectedItem(tbdisablesettings.Items, GlobalSettings.DisableSettings.ToString());
            tbguestaccountsenabled.SelectedItem = setSelectedItem(tbguestaccountsenabled.Items, GlobalSettings.GuestAccountsEnabled.ToString());
            tbguestaccountsenforced.SelectedItem = setSelectedItem(tbguestaccountsenforced.Items, GlobalSettings.GuestAccountsEnforced.ToString());
            tbinsertatcursor.SelectedItem = setSelectedItem(tbinsertatcursor.Items, GlobalSettings.InsertAtCursor.ToString());
            tbpasswordcontrolbehavior.SelectedItem = setSelectedItem(tbpasswordcontrolbehavior.Items, GlobalSettings.PasswordControlBehavior.ToString());
            tbsecuremail.SelectedItem = setSelectedItem(tbsecuremail.Items, GlobalSettings.SecureMail.ToString());
            tbsecuremailenforced.SelectedItem = setSelectedItem(tbsecuremailenforced.Items, GlobalSettings.SecureMailEnforced.ToString());
            tbsecuremailhtml.Text = GlobalSettings.SecureMailHtml.ToString();
            // SetLanguage is already a string and is matched to a Tag as it is.
            tbsetlanguage.SelectedItem = setSelectedItem(tbsetlanguage.Items, GlobalSettings.SetLanguage);
            tbsharefilehtml.Text = GlobalSettings.ShareFileHtml;
            tbsharefolderhtml.Text = GlobalSettings.ShareFolderHtml;
            tbpasswordhtml.Text = GlobalSettings.PasswordHtml;
            tbTalkPassword.SelectedItem = setSelectedItem(tbTalkPassword.Items, GlobalSettings.GenerateTalkPassword.ToString());
            tbTalkEnabled.SelectedItem = setSelectedItem(tbTalkEnabled.Items, GlobalSettings.TalkEnabled.ToString());

            // showHideInputs reads the attachment mode combo's current selection, so it must run
            // after that combo has been filled.
            disableInputs();
            showHideInputs();
        }

        /// <summary>
        /// Any combo with no selected item makes a parse throw here, and nothing is written to the
        /// registry. Save_MouseUp checks the size box before.
        /// </summary>
        private void saveInputValues()
        {
            // Fields are assigned in order. If a later parse throws, the fields assigned before it
            // have already changed in GlobalSettings. Enum.Parse needs the selected Tag to name a
            // member exactly.
            GlobalSettings.AttachmentMode = (InterceptMode)Enum.Parse(typeof(InterceptMode), getSelectedItem(tbattachmentmode.SelectedItem));
            // This Parse and the TryParse in Save_MouseUp both use the current culture, so any
            // text that passed that check parses the same here.
            GlobalSettings.AttachmentSize = int.Parse(tbattachmentsize.Text);
            GlobalSettings.DateAddition = bool.Parse(getSelectedItem(tbdateaddition.SelectedItem));
            GlobalSettings.DebugMode = bool.Parse(getSelectedItem(tbdebugmode.SelectedItem));
            GlobalSettings.DisableSettings = bool.Parse(getSelectedItem(tbdisablesettings.SelectedItem));
            GlobalSettings.GuestAccountsEnabled = bool.Parse(getSelectedItem(tbguestaccountsenabled.SelectedItem));
            GlobalSettings.GuestAccountsEnforced = bool.Parse(getSelectedItem(tbguestaccountsenforced.SelectedItem));
            GlobalSettings.InsertAtCursor = bool.Parse(getSelectedItem(tbinsertatcursor.SelectedItem));
            GlobalSettings.SecureMail = bool.Parse(getSelectedItem(tbsecuremail.SelectedItem));
            GlobalSettings.SecureMailEnforced = bool.Parse(getSelectedItem(tbsecuremailenforced.SelectedItem));
            GlobalSettings.GenerateTalkPassword = bool.Parse(getSelectedItem(tbTalkPassword.SelectedItem));
            GlobalSettings.TalkEnabled = bool.Parse(getSelectedItem(tbTalkEnabled.SelectedItem));
            GlobalSettings.SecureMailHtml = tbsecuremailhtml.Text;
            GlobalSettings.ShareFileHtml = tbsharefilehtml.Text;
            GlobalSettings.ShareFolderHtml = tbsharefolderhtml.Text;
            GlobalSettings.PasswordHtml = tbpasswordhtml.Text;
            GlobalSettings.SendMode = (PasswordSendMode)Enum.Parse(typeof(PasswordSendMode), getSelectedItem(tbsendmode.SelectedItem));

            // The comparison must happen before the next line overwrites SetLanguage. For example,
            // stored "en" and selected "de" gives true and the message is shown.
            var languageChanged = getSelectedItem(tbsetlanguage.SelectedItem) != GlobalSettings.SetLanguage;
            GlobalSettings.SetLanguage = getSelectedItem(tbsetlanguage.SelectedItem);
            GlobalSettings.PasswordControlBehavior =
                (PasswordDialog)Enum.Parse(typeof(PasswordDialog), getSelectedItem(tbpasswordcontrolbehavior.SelectedItem));

            // The text inputs and the language combo are refilled from GlobalSettings so they show
            // what it now holds.
            tbsecuremailhtml.Text = GlobalSettings.SecureMailHtml.ToString();
            tbsetlanguage.SelectedItem = setSelectedItem(tbsetlanguage.Items, GlobalSettings.SetLanguage);
            tbsharefilehtml.Text = GlobalSettings.ShareFileHtml;
            tbsharefolderhtml.Text = GlobalSettings.ShareFolderHtml;
            tbpasswordhtml.Text = GlobalSettings.PasswordHtml;
            
            
            // The message box is modal and appears before Save_MouseUp writes the registry and
            // closes the window.
            if (languageChanged)
            {
                MessageBox.Show(StatusTranslations.LanguageChangedMessage, StatusTranslations.LanguageChangedTitle);
            }
        }

        /// <summary>
        /// The size box is shown only for MaximumAttachmentSize mode and only when attachment mode is not
        /// locked; Hidden keeps its layout space.
        /// </summary>
        private void showHideInputs()
        {
            // Follows the combo's unsaved selection rather than GlobalSettings.AttachmentMode; it
            // is called from setInputValues and tbattachmentmode_SelectionChanged.
            if (((InterceptMode) Enum.Parse(typeof(InterceptMode), getSelectedItem(tbattachmentmode.SelectedItem)))
                == InterceptMode.MaximumAttachmentSize && GlobalSettings.AttachmentModeEnabled)
            {
                attachmentsizebox.Visibility = Visibility.Visible;
            }
            else
            {
                attachmentsizebox.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Linear search that returns the first ComboBoxItem whose Tag equals value under ordinal
        /// string comparison, so with duplicate Tags the first one wins. Any item that is not a
        /// ComboBoxItem, or a Tag that is not a string, throws on the cast.
        /// </summary>
        private object setSelectedItem(ItemCollection ic, String value)
        {
            foreach(ComboBoxItem i in ic)
            {
                if ((String)i.Tag == value)
                {
                    return i;
                }
            }
            return null;
        }

        /// <summary>
        /// Inverse of setSelectedItem. A null selection throws NullReferenceException, and a
        /// non-ComboBoxItem throws on the cast.
        /// </summary>
        private String getSelectedItem(object item)
        {
            return (String)((ComboBoxItem)item).Tag;
        }

        /// <summary>
        /// Hover feedback applies only when the sender is a Border; the lighter brush is undone by
        /// Save_MouseLeave.
        /// </summary>
        private void Save_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Border)
            {
                (sender as Border).Background = UISupport.LightCreateBackgroundBrushButton();
            }
        }

        private void Save_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Border)
            {
                (sender as Border).Background = UISupport.CreateActionBackgroundBrush();
            }
        }

        /// <summary>
        /// Settings are applied to GlobalSettings first, then persisted, then the hosting window is
        /// closed. A size that is not a whole number is marked in its box and nothing is saved.
        /// </summary>
        private void Save_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!int.TryParse(tbattachmentsize.Text, out _))
            {
                tbattachmentsize.BorderBrush = Brushes.Red;
                tbattachmentsize.Focus();
                return;
            }
            saveInputValues();
            // The write happens only after saveInputValues returns. If a parse there throws, the
            // registry is not written and the window stays open.
            RegistryManager.Instance.Write();
            Window.GetWindow(this).Close();
        }

        private void tbattachmentmode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            showHideInputs();
        }

        private void Logout_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // LogoutEnabled is checked again here because the machine-level URL case disables the
            // button without changing this flag.
            if (!GlobalSettings.LogoutEnabled) return;
            // First throws InvalidOperationException when no registered service type name contains
            // "AddinInitializer". GetField returns null when the public instance field is absent,
            // so GetValue then throws.
            var initializer =
                Container.Collection.First(x => x.ServiceType.Name.Contains("AddinInitializer"));
            var versionfield = initializer.ImplementationInstance.GetType()
                .GetField("windowsVersion", BindingFlags.Public | BindingFlags.Instance).GetValue(initializer.ImplementationInstance);
            var addinVersionfield = initializer.ImplementationInstance.GetType()
                .GetField("addinVersion", BindingFlags.Public | BindingFlags.Instance).GetValue(initializer.ImplementationInstance);

            // The CultureInfo constructor throws CultureNotFoundException when DefaultLanguage
            // does not name a known culture.
            var logincontrol = new LoginControl(versionfield.ToString(), addinVersionfield.ToString(), new System.Globalization.CultureInfo(RegistryManager.Instance.Holder.DefaultLanguage));
            var loginWindow = new MainWindow(logincontrol, OperationTranslations.Login)
            {
                Topmost = true
            };
            
            loginWindow.Activate();
            loginWindow.Closed += MainWindow_Closed;
            // ShowDialog blocks until the login window closes, so LoginSuccesful is read only
            // after the login attempt ends.
            loginWindow.ShowDialog();
            if (logincontrol.LoginSuccesful)
            {
                MessageBox.Show(DescriptionTranslations.LoginRestartOutlook, DescriptionTranslations.LoginRestartOutlookTitle,
                    MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Subscribed to the login window's Closed event; it takes no action.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Same hover feedback as Save, undone by Logout_MouseLeave.
        /// </summary>
        private void Logout_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is Border)
            {
                (sender as Border).Background = UISupport.LightCreateBackgroundBrushButton();
            }
        }

        private void Logout_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Border)
            {
                (sender as Border).Background = UISupport.CreateActionBackgroundBrush();
            }
        }

        /// <summary>
        /// The password HTML box is shown only for the Separate send mode.
        /// </summary>
        private void tbsendmode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Hidden keeps the row's layout space. Parsing requires the selected Tag to name a
            // PasswordSendMode member, and a null selection throws.
            if ((PasswordSendMode) Enum.Parse(typeof(PasswordSendMode), getSelectedItem(tbsendmode.SelectedItem)) == PasswordSendMode.Separate)
            {
                spPasswordHtml.Visibility = Visibility.Visible;
            }
            else
            {
                spPasswordHtml.Visibility = Visibility.Hidden;
            }
        }
    }
}
