/*
 * Shows a tray balloon. The nested event-args class carries a title and a text, and its Send
 * method puts up a temporary information icon and requests a 3000 ms balloon with that title and
 * text.
 */
using System;

namespace Zenvelia.SDK.Support
{
    public class Notification
    {
        public Notification()
        {
        }

        public delegate void NotificationEventHandler(object source, NotificationEventArgs e);

        public class NotificationEventArgs : EventArgs
        {
            private string _balloonText;
            private string _balloonTitle;

            public NotificationEventArgs(string balloontitle, string balloontext)
            {
                _balloonText = balloontext;
                _balloonTitle = balloontitle;
            }

            public void Send()
            {
                try
                {
                    // Setting Text throws ArgumentException when the text is longer than
                    // NotifyIcon's tooltip limit, so long balloon text ends in the catch and no
                    // balloon appears.
                    var notification = new System.Windows.Forms.NotifyIcon
                    {
                        BalloonTipText = _balloonText,
                        BalloonTipTitle = _balloonTitle,
                        BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info,
                        Text = _balloonText,
                        Visible = true,
                        Icon = System.Drawing.SystemIcons.Information
                    };
                    // The icon, and its balloon with it, goes once the balloon closes or is clicked.
                    notification.BalloonTipClosed += (sender, e) => notification.Dispose();
                    notification.BalloonTipClicked += (sender, e) => notification.Dispose();
                    notification.ShowBalloonTip(3000);
                }
                catch (Exception x)
                {
                    // Failures are only written to the trace output and are not passed on to the
                    // caller.
                    System.Diagnostics.Trace.WriteLine(string.Format("BalloonTip: {0} {1}", x.Message, x.InnerException));
                }
            }
        }
    }
}
