/*
 * Puts a share mail's HTML on the clipboard and confirms this with a tray balloon. The HTML comes
 * from OutlookMail, and CopyHtmlToClipBoard wraps it in the Windows "HTML Format" layout: a text
 * header of byte offsets, then a full page that marks where the fragment starts and ends.
 */
using System.Windows;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace Zenvelia.Data
{
    /// <summary>
    /// Copying Style to ClipBoard
    /// </summary>
    public class Copy
    {
        #region Construct
        private NextObject _no;

        public Copy(NextObject no)
        {
            _no = no;
        }
        #endregion

        /// <summary>
        /// Copy Share Inforamtion o the clipboard as HTML
        /// </summary>
        public void Share()
        {
            var om = new OutlookMail(_no);
            // The body is built as for a ShareFiles mail from the object given to the constructor.
            CopyHtmlToClipBoard(om.CopyMail(NextType.ShareFiles));

            var notification = new NotifyIcon
            {
                Visible = true,
                Icon = System.Drawing.SystemIcons.Information,
                BalloonTipText = "Copied Zenvelia share info to clipboard."
            };
            // The icon is removed once its balloon closes or is clicked, not while it shows.
            notification.BalloonTipClosed += (sender, e) => notification.Dispose();
            notification.BalloonTipClicked += (sender, e) => notification.Dispose();
            notification.ShowBalloonTip(3);
        }

        /// <summary>
        /// Builds and write and HTML coptent to Clipboard
        /// </summary>
        /// <param name="NewHtml"></param>
        private static void CopyHtmlToClipBoard(string NewHtml)
        {
            string HtmlOnly = NewHtml;
            Encoding Enc = Encoding.UTF8;
            // Each offset is padded to six digits, so the header has the same byte length whatever
            // numbers fill it.
            string header = "Version:0.9\r\nStartHTML:{0:000000}\r\nEndHTML:{1:000000}\r\nStartFragment:{2:000000}\r\nEndFragment:{3:000000}\r\n";
            string StartFragment = "<html>\r\n<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + Enc.WebName + "\">\r\n<title>HTML clipboard</title>\r\n</head>\r\n<body>\r\n<!--StartFragment-->";
            string EndFragment = "<!--EndFragment-->\r\n</body>\r\n</html>\r\n";

            // Measured with zeros, which is valid because of the fixed width. This header is 89
            // bytes, so StartHTML is always 89.
            string hd = string.Format(header, 0, 0, 0, 0);
            int HeaderLength = Enc.GetByteCount(hd);
            int StartFragmentLength = Enc.GetByteCount(StartFragment);
            int HtmlOnlyLength = Enc.GetByteCount(HtmlOnly);
            int EndFragmentLength = Enc.GetByteCount(EndFragment);

            // Offsets are UTF-8 byte counts, not characters. StartFragment points just past the
            // marker comment, and EndFragment points at the closing marker, so a non-ASCII
            // character moves every later offset by its extra bytes.
            string data = string.Format(header, HeaderLength, HeaderLength + StartFragmentLength + HtmlOnlyLength + EndFragmentLength, HeaderLength + StartFragmentLength, HeaderLength + StartFragmentLength + HtmlOnlyLength) + StartFragment + HtmlOnly + EndFragment;

            System.Windows.DataObject dataObject = new System.Windows.DataObject();
            dataObject.SetData(System.Windows.DataFormats.Html, new MemoryStream(Enc.GetBytes(data)));

            // Passing true keeps the data on the clipboard after the application exits.
            System.Windows.Clipboard.SetDataObject(dataObject, true);
        }
    }
}
