using System;
using System.Drawing;
using System.Windows.Forms;


namespace Zenvelia.Data
{

    /// <summary>
    /// Class for notifications (balloons)
    /// </summary>
    public class Notification
    {
        public Notification()
        {
        }
        /// <summary>
        /// Event handler
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public delegate void NotificationEventHandler(object source, NotificationEventArgs e);

        /// <summary>
        /// Class that supplies the <see cref="T:System.EventArgs"/> that contain user data.
        /// </summary>
        public class NotificationEventArgs : EventArgs
        {
            private readonly string _balloonText;
            private readonly string _balloonTitle;

            /// <summary>
            /// Class that supplies the <see cref="T:System.EventArgs"/> that contain user data.
            /// </summary>
            /// <param name="balloontitle">Title of the balloon</param>
            /// <param name="balloontext">Text of the balloon</param>
            public NotificationEventArgs(string balloontitle, string balloontext)
            {
                _balloonText = balloontext;
                _balloonTitle = balloontitle;
            }
            /// <summary>
            /// Creates and sends the balloon/notification
            /// </summary>
            public void Send()
            {
                // A fresh tray icon is created for each notification, so no icon stays in the tray
                // between balloons.
                var notifyIcon = new NotifyIcon
                {
                    BalloonTipText = _balloonText,
                    BalloonTipTitle = _balloonTitle,
                    BalloonTipIcon = ToolTipIcon.Info,
                    Text = _balloonText,
                    Visible = true,
                    Icon = SystemIcons.Information
                };
                // The icon is removed once its balloon closes or is clicked, not while it shows.
                notifyIcon.BalloonTipClosed += (sender, e) => notifyIcon.Dispose();
                notifyIcon.BalloonTipClicked += (sender, e) => notifyIcon.Dispose();
                // The timeout is in milliseconds, but Windows may clamp or ignore it depending on
                // system settings.
                notifyIcon.ShowBalloonTip(3000);
            }
        }
    }
}
