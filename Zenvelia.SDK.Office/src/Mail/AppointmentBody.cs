/*
 * Puts HTML built from a template into an appointment. When the inspector uses the Word editor it
 * pastes at the cursor through the clipboard; otherwise it overwrites the plain Body.
 */
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.ContentBody;

namespace Zenvelia.SDK.Office.Mail
{
    public class AppointmentBody
    {
        /// <summary>
        /// Set HTML body into <see cref="AppointmentItem"/>
        /// </summary>
        /// <param name="appointmentItem"><see cref="AppointmentItem"/> to paste in</param>
        /// <param name="htmlTemplate">Template for <see cref="HtmlBody"/></param>
        /// <param name="obj">Settings for <see cref="HtmlBody"/></param>
        public void Set(AppointmentItem appointmentItem, string htmlTemplate, HtmlBodyObject obj)
        {
            var isWord = appointmentItem.GetInspector.IsWordMail();
            var html = new HtmlBody().Create(htmlTemplate, obj);

            if (isWord)
            {
                Microsoft.Office.Interop.Word.Document document = appointmentItem.GetInspector.WordEditor;
                var selection = document.Application.Selection;
                ClipboardHelper.CopyToClipboard(html);
                Thread.Sleep(1000);
                selection.PasteSpecial();
                // Moves the selection start forward by the length of the HTML string, then
                // collapses the selection to a single point at that position.
                var start = selection.Start += html.Length;
                selection.SetRange(start, start);
            }
            else
            {
                // Without the Word editor the whole body is replaced rather than inserted into.
                appointmentItem.Body = html;
            }
        }
    }
}
