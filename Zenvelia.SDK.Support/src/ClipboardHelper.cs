using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Zenvelia.SDK.Support
{
    /// <summary>
    /// Puts HTML on the clipboard in the CF_HTML form, so that a paste into the mail editor keeps it
    /// as HTML.
    /// </summary>
    public static class ClipboardHelper
    {
        public static void CopyToClipboard(string html)
        {
            Encoding enc = Encoding.UTF8;
            // Offsets are byte counts padded to six digits, so the header's length is the same
            // before and after they are filled in.
            string header = "Version:0.9\r\nStartHTML:{0:000000}\r\nEndHTML:{1:000000}\r\nStartFragment:{2:000000}\r\nEndFragment:{3:000000}\r\n";
            string startFragment = "<html>\r\n<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + enc.WebName + "\">\r\n<title>HTML clipboard</title>\r\n</head>\r\n<body>\r\n<!--StartFragment-->";
            string endFragment = "<!--EndFragment-->\r\n</body>\r\n</html>\r\n";

            int headerLength = enc.GetByteCount(string.Format(header, 0, 0, 0, 0));
            int startFragmentLength = enc.GetByteCount(startFragment);
            int htmlLength = enc.GetByteCount(html);
            int endFragmentLength = enc.GetByteCount(endFragment);

            string data = string.Format(header, headerLength, headerLength + startFragmentLength + htmlLength + endFragmentLength, headerLength + startFragmentLength, headerLength + startFragmentLength + htmlLength) + startFragment + html + endFragment;

            var dataObject = new System.Windows.Forms.DataObject();
            dataObject.SetData(DataFormats.Html, new MemoryStream(enc.GetBytes(data)));
            Clipboard.SetDataObject(dataObject, true);
        }
    }
}
