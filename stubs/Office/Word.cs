// Stand-in for Word as Outlook's mail editor (Microsoft.Office.Interop.Word): an item's body seen as
// a document with a cursor, with only the members the add-ins call. Not Word.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Office.Interop.Outlook;

namespace Microsoft.Office.Interop.Word
{
    public class Document
    {
        internal Document(ItemState item)
        {
            Application = new Application(new Selection(item));
        }

        public Application Application { get; }
    }

    public class Application
    {
        internal Application(Selection selection)
        {
            Selection = selection;
        }

        public Selection Selection { get; }
    }

    /// <summary>
    /// The cursor in the item's body. Positions count characters of the body string from the start
    /// of its content (after &lt;body&gt; in an HTML body); the cursor starts at 0.
    /// </summary>
    public class Selection
    {
        private readonly ItemState item;
        private int start;
        private int end;

        internal Selection(ItemState item)
        {
            this.item = item;
        }

        public int Start
        {
            get { return start; }
            set
            {
                start = Clamp(value);
                end = Math.Max(start, end);
            }
        }

        public void SetRange(int Start, int End)
        {
            start = Clamp(Start);
            end = Math.Max(start, Clamp(End));
        }

        /// <summary>
        /// Puts the clipboard in place of the selection, HTML as HTML in an HTML body and as text in
        /// a plain one, and leaves the cursor after it.
        /// </summary>
        public void PasteSpecial(object IconIndex = null, object Link = null, object Placement = null, object DisplayAsIcon = null, object DataType = null, object IconFileName = null, object IconLabel = null)
        {
            var content = ReadClipboard(out var isHtml);
            var insert = item.Html ? (isHtml ? content : WebUtility.HtmlEncode(content).Replace("\n", "<br>\n"))
                : (isHtml ? ItemState.Text(content) : content);
            start = Clamp(start);
            end = Math.Max(start, Clamp(end));
            var offset = ContentStart();
            item.Body = item.Body.Remove(offset + start, end - start).Insert(offset + start, insert);
            start = end = start + insert.Length;
        }

        private int ContentStart()
        {
            var body = item.Html ? Regex.Match(item.Body, "<body[^>]*>", RegexOptions.IgnoreCase) : Match.Empty;
            return body.Success ? body.Index + body.Length : 0;
        }

        private int Clamp(int position)
        {
            var close = item.Html ? item.Body.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase) : -1;
            var length = (close >= 0 ? close : item.Body.Length) - ContentStart();
            return Math.Max(0, Math.Min(position, length));
        }

        /// <summary>
        /// Reads the clipboard on an STA thread, as Word does: the fragment of CF_HTML when there is
        /// HTML, else the text.
        /// </summary>
        private static string ReadClipboard(out bool isHtml)
        {
            object html = null;
            string text = null;
            Exception error = null;
            var reader = new Thread(() =>
            {
                try
                {
                    html = System.Windows.Forms.Clipboard.GetData(System.Windows.Forms.DataFormats.Html);
                    text = System.Windows.Forms.Clipboard.GetText();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            reader.SetApartmentState(ApartmentState.STA);
            reader.Start();
            reader.Join();
            if (error != null)
                throw new System.Runtime.InteropServices.COMException("The clipboard could not be read.", error);

            var data = html is Stream stream ? new StreamReader(stream, Encoding.UTF8).ReadToEnd() : html as string;
            isHtml = !string.IsNullOrEmpty(data);
            if (!isHtml)
                return text ?? "";
            const string startMarker = "<!--StartFragment-->";
            var from = data.IndexOf(startMarker, StringComparison.OrdinalIgnoreCase);
            var to = data.IndexOf("<!--EndFragment-->", StringComparison.OrdinalIgnoreCase);
            if (from >= 0 && to > from)
                return data.Substring(from + startMarker.Length, to - from - startMarker.Length);
            return data.Substring(Math.Max(0, data.IndexOf('<')));
        }
    }
}
