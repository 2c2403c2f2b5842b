using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.ContentBody;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Zenvelia.SDK.Office.Mail
{
    public partial class Body : IDisposable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="item">Mail item</param>
        public Body(OutlookWrapperItem item)
        {
            _currentItem = item;
        }

        public void Dispose() 
        {
        }
        /// <summary>
        /// Get string from body
        /// </summary>
        /// <returns></returns>
        public string Get() => _currentItem.Body;

        /// <summary>
        /// Adds the logo as an attachment only when the HTML references its content id, so the cid
        /// link has something to resolve to.
        /// </summary>
        private void InsertCID(string html) 
        {
            if (html.Contains("cid:logo.png@logo")) { 
                var imagelocation = AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Images\\valvatec_logo_transparant.png";
                // The attachment is positioned at the end of the current body text.
                _currentItem.Attachments.Add(imagelocation, Microsoft.Office.Interop.Outlook.OlAttachmentType.olByValue, _currentItem.Body.Length);
                const string PR_ATTACH_CONTENT_ID = @"logo.png@logo";
                // The new attachment is the last one, so it gets the content id the HTML refers
                // to.
                _currentItem.Attachments[_currentItem.Attachments.Count].PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E", PR_ATTACH_CONTENT_ID);
            }
        }

        /// <summary>
        /// For the Word paste path the cid reference is swapped for a local file path, since pasted
        /// HTML has no attachment to resolve a cid against.
        /// </summary>
        private string ReplaceCID(string html)
        {
            if (html.Contains("cid:logo.png@logo"))
            {
                var bas = AppDomain.CurrentDomain.BaseDirectory;
                var imagelocation = bas + "\\Resources\\Images\\valvatec_logo_transparant.png";
                // imagelocation is already absolute, so Combine returns it unchanged.
                var found = System.IO.Path.Combine(bas, imagelocation);
                return html.Replace("cid:logo.png@logo", found);
            }
            
            return html;
        }

        /// <summary>
        /// Insert at cursor, only for WordEditor
        /// </summary>
        /// <param name="html"></param>
        private void InsertAtCursor(string html)
        {
            html = ReplaceCID(html);
            Microsoft.Office.Interop.Word.Document document = _currentItem.GetInspector.WordEditor;
            var selection = document.Application.Selection;
            ClipboardHelper.CopyToClipboard(html);
            Thread.Sleep(1000);
            selection.PasteSpecial();
            var start = selection.Start += html.Length;
            selection.SetRange(start, start);
        }


        /// <summary>
        /// InsertCID runs before the body change in each of these, so the logo attachment exists
        /// whenever the reference does.
        /// </summary>
        private void InsertAtTop(string html) 
        {
            InsertCID(html);
            _currentItem.Body = html + _currentItem.Body;
        }

        private void InsertAtBottom(string html)
        {
            InsertCID(html);
            _currentItem.Body += html;
        }

        private void Replace(string html)
        {
            InsertCID(html);
            _currentItem.Body = html;
        }

        /// <summary>
        /// set html into body
        /// </summary>
        /// <param name="html"></param>
        /// <param name="replace">true, means ignore insertAt and replace entire body. False means obey insertAt</param>
        /// <param name="insertAt">top, bottom or cursor (only when replace is false)</param>
        public void Set(string html, bool replace, InsertAt insertAt = InsertAt.Top)
        {
            try
            {
                // Decides whether cursor insertion is possible; this call can throw, which lands
                // in the outer catch and falls back to top, or to a replace when one was asked.
                var isWord = _currentItem.GetInspector.IsWordMail();

                Trace.WriteLine($"Body: Mail renderer IsWord: {isWord}");

                if (replace)
                {
                    Replace(html);
                    Trace.WriteLine($"Body: Succesfully replaced.");
                }
                else
                {
                    // Cursor insertion needs the Word editor; with a non-Word renderer and
                    // insertAt Cursor, nothing is inserted.
                    if (insertAt == InsertAt.Cursor && isWord == true)
                    {
                        try
                        {
                            InsertAtCursor(html);
                            Trace.WriteLine($"Body: Succesfully inserted at cursor.");
                        }
                        catch (Exception ex) 
                        {
                            Trace.WriteLine($"Body: Failed to insert at cursor due: {ex.Message} {ex?.InnerException} {ex.StackTrace}");
                            Trace.WriteLine($"Body: Fallback to insert at top!");
                            InsertAtTop(html);
                            Trace.WriteLine($"Body: Succesfully inserted at top. (fallback)");
                        }
                    }
                    // Not else-if: after a cursor insertion this branch is skipped only because
                    // insertAt cannot also be Top.
                    if (insertAt == InsertAt.Top)
                    {
                        InsertAtTop(html);
                        Trace.WriteLine($"Body: Succesfully inserted at top.");
                    }
                    else if (insertAt == InsertAt.Bottom)
                    {
                        InsertAtBottom(html);
                        Trace.WriteLine($"Body: Succesfully inserted at bottom.");
                    }
                }
            }
            catch (Exception ex) 
            { 
                Trace.WriteLine($"Body: Failed to insert at cursor due {ex.Message} {ex?.InnerException} {ex.StackTrace}, failling back to insert at top.");
                // A failure in Replace or Bottom also ends up here; a replace is done again as a
                // replace, anything else goes to the top.
                if (replace)
                {
                    Replace(html);
                }
                else
                {
                    InsertAtTop(html);
                }
            }
            // Only mail is saved here; appointments are left for the caller to save.
            if (!_currentItem.IsAppointment)
            {
                _currentItem.Save();
            }
        }
    }
}
