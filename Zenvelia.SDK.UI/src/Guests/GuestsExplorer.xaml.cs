/*
 * Adds one checkbox per AccountObject, each tagged with its account. On Create it walks the boxes
 * in order, copies each tick back into the account's Share flag and, for each ticked account not
 * yet on the server, awaits RecipientGuest.Create. Success marks the account as existing; failure
 * shows a message and moves on to the next account. The window closes after the loop, and because
 * the accounts are changed in place, the caller reads the results from its own list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI.Base;
using Zenvelia.SDK.UI.Content.Language;

namespace Zenvelia.SDK.UI.Guests
{
    /// <summary>
    /// Lists the recipients; a guest account is made for each one ticked that the server does
    /// not know yet. When guest accounts are enforced every new recipient is ticked for good.
    /// </summary>
    public partial class GuestsExplorer : BaseUserControl
    {
        public GuestsExplorer(List<AccountObject> accounts)
        {
            InitializeComponent();

            var enforced = RegistryManager.Instance.Holder.GuestAccountsEnforced;
            foreach (var account in accounts)
            {
                // Example: with enforcement on, a new account is ticked and locked; an existing
                // account is always locked and is ticked only when its Share flag is set.
                Accounts.Children.Add(new CheckBox
                {
                    Content = $"{account.DisplayName} <{account.MailAddress}>",
                    IsChecked = account.Share || (enforced && !account.AlreadyExists),
                    IsEnabled = !account.AlreadyExists && !enforced,
                    Tag = account
                });
            }
        }

        private async void BtCreate_Click(object sender, RoutedEventArgs e)
        {
            // Disabled first, so a second click during the awaits cannot start another pass; the
            // button is never re-enabled, because the window closes.
            btCreate.IsEnabled = false;
            var guest = new RecipientGuest();
            // Every child is cast to CheckBox, which holds only because the constructor adds
            // nothing else.
            foreach (CheckBox box in Accounts.Children)
            {
                var account = (AccountObject)box.Tag;
                // Share is set for every box, ticked or not, before deciding whether to create an
                // account.
                account.Share = box.IsChecked == true;
                if (account.Share && !account.AlreadyExists)
                {
                    if (await guest.Create(account.DisplayName, account.MailAddress))
                        account.AlreadyExists = true;
                    else
                        MessageBox.Show(StatusTranslations.GuestCreationFailed + " " + account.MailAddress);
                }
            }
            Window.GetWindow(this).Close();
        }
    }
}
