/*
 * Displays a NextObject's password, copies it to the clipboard with a notification, and closes the
 * hosting window. Copying raises a private event whose sole subscriber, attached in the
 * constructor, sends the notification.
 */
using Zenvelia.Data;
using static Zenvelia.SDK.Support.Notification;
using System.Windows;
using System.Windows.Controls;

namespace Zenvelia.Forms
{
    /// <summary>
    /// Interaction logic for ShowPassword.xaml
    /// </summary>
    public partial class ShowPassword : UserControl
    {
        public ShowPassword(NextObject no)
        {
            InitializeComponent();
            tbPassword.Text = no.Password;
            // Must be attached here, because btCopy_Click invokes the event directly and a null
            // event would throw.
            eventHandler += ShowPassword_eventHandler;
        }

        private event NotificationEventHandler eventHandler;

        private void btCopy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(tbPassword.Text);
            eventHandler(this, new NotificationEventArgs("Zenvelia Outlook", "Copied the share password to the clipboard."));
        }

        private void ShowPassword_eventHandler(object source, NotificationEventArgs e)
        {
            e.Send();
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the whole hosting window, not just this control.
            Window.GetWindow(this).Close();
        }
    }
}
