/*
 * Wraps either an Outlook MailItem or AppointmentItem behind one object, forwarding each shared
 * property to whichever type Item holds. Properties that exist on only one type return a fixed
 * default for the other. Body reads the item's body format and hands it to GetBody or SetBody. For
 * appointments, writing the body goes through the Word editor of the item's inspector and the
 * clipboard rather than a body property.
 */
using System;
using System.Text;

using Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;

namespace Zenvelia.SDK.Support
{
    public class OutlookWrapperItem
    {
        public object Item { get; set; }

        public OutlookWrapperItem(AppointmentItem item)
        {
            this.Item = item;
        }

        public OutlookWrapperItem(MailItem item)
        {
            this.Item = item;
        }

        /// <summary>
        /// Each member tests MailItem first, then AppointmentItem, and returns null or a default
        /// when Item holds neither.
        /// </summary>
        public Inspector GetInspector
        {
            get
            {
                if (Item is MailItem) return (Item as MailItem).GetInspector;
                if (Item is AppointmentItem) return (Item as AppointmentItem).GetInspector;
                return null;
            }
        }

        /// <summary>
        /// Mail items have no start time here, so DateTime.MinValue stands in for them.
        /// </summary>
        public DateTime Start => Item is AppointmentItem ? (Item as AppointmentItem).Start : DateTime.MinValue;

        public string SentOnBehalfOfName => Item is MailItem ? (Item as MailItem).SentOnBehalfOfName : "";

        public Account SendUsingAccount
        {
            get
            {
                if (Item is MailItem) return (Item as MailItem).SendUsingAccount;
                if (Item is AppointmentItem) return (Item as AppointmentItem).SendUsingAccount;
                return null;
            }
        }

        public UserProperties UserProperties
        {
            get
            {
                if (Item is MailItem) return (Item as MailItem).UserProperties;
                if (Item is AppointmentItem) return (Item as AppointmentItem).UserProperties;
                return null;
            }
        }

        public string Subject
        {
            get { return Item is MailItem ? (Item as MailItem)?.Subject : (Item is AppointmentItem ? (Item as AppointmentItem)?.Subject : ""); }
            // Setting the subject does nothing when Item is neither a mail nor an appointment.
            set
            {
                if (Item is MailItem)
                {
                    (Item as MailItem).Subject = value;
                    return;
                }
                if (Item is AppointmentItem) (Item as AppointmentItem).Subject = value;
            }
        }

        public Recipients Recipients
        {
            get
            {
                if (Item is MailItem) return (Item as MailItem).Recipients;
                if (Item is AppointmentItem) return (Item as AppointmentItem).Recipients;
                return null;
            }
        }

        public Attachments Attachments
        {
            get
            {
                if (Item is MailItem) return (Item as MailItem).Attachments;
                if (Item is AppointmentItem) return (Item as AppointmentItem).Attachments;
                return null;
            }
        }

        public bool IsAppointment => Item is AppointmentItem;

        /// <summary>
        /// For a mail item this saves it; for an appointment it only resolves the recipients and
        /// does not call Save.
        /// </summary>
        public void Save()
        {
            if (Item is MailItem)
            {
                (Item as MailItem).Save();
                return;
            }

            if (Item is AppointmentItem) RecipientsResolve();
        }

        public void RecipientsResolve()
        {
            if (Item is MailItem)
            {
                (Item as MailItem).Recipients.ResolveAll();
                return;
            }

            if (Item is AppointmentItem) (Item as AppointmentItem).Recipients.ResolveAll();
        }

        public string Body
        {
            // If the format cannot be read, rich text is assumed, so the RTF bytes are read
            // instead.
            get
            {
                var type = OlBodyFormat.olFormatRichText;
                try
                {
                    // Appointments read BodyFormat through dynamic because it is not reached
                    // through the typed AppointmentItem here.
                    type = Item is MailItem ? (Item as MailItem).BodyFormat : (OlBodyFormat)((dynamic)Item).BodyFormat;
                }
                catch (System.Exception)
                {
                    type = OlBodyFormat.olFormatRichText;
                }

                var body = GetBody(type);

                // Null and whitespace-only bodies both come back as an empty string.
                if (!string.IsNullOrWhiteSpace(body)) return body;

                return "";
            }
            set
            {
                var type = OlBodyFormat.olFormatRichText;
                try
                {
                    type = Item is MailItem ? (Item as MailItem).BodyFormat : (OlBodyFormat)((dynamic)Item).BodyFormat;
                }
                catch (System.Exception)
                {
                    type = OlBodyFormat.olFormatRichText;
                }

                SetBody(value, type);
            }
        }

        /// <summary>
        /// Mail bodies are read from Body, HTMLBody or RTFBody by format, with HTML for any other
        /// value. Appointment bodies are always decoded from RTFBody with Encoding.Default,
        /// whatever the format.
        /// </summary>
        private string GetBody(OlBodyFormat type)
        {
            if (Item is MailItem)
            {
                switch (type)
                {
                    case OlBodyFormat.olFormatPlain:
                        return (Item as MailItem).Body;
                    case OlBodyFormat.olFormatHTML:
                        return (Item as MailItem).HTMLBody;
                    case OlBodyFormat.olFormatRichText:
                        return Encoding.Default.GetString((Item as MailItem).RTFBody);
                    default:
                        return (Item as MailItem).HTMLBody;
                }
            }

            if (Item is AppointmentItem)
            {
                switch (type)
                {
                    case OlBodyFormat.olFormatPlain:
                        return Encoding.Default.GetString((Item as AppointmentItem).RTFBody);
                    case OlBodyFormat.olFormatRichText:
                        return Encoding.Default.GetString((Item as AppointmentItem).RTFBody);
                    default:
                        return Encoding.Default.GetString((Item as AppointmentItem).RTFBody);
                }
            }

            return "";
        }

        /// <summary>
        /// Mail items always receive the content as HTMLBody, whatever type is passed.
        /// </summary>
        private void SetBody(string content, OlBodyFormat type)
        {
            if (Item is MailItem)
            {
                (Item as MailItem).HTMLBody = content;
                return;
            }

            if (Item is AppointmentItem)
            {
                ((dynamic)Item).BodyFormat = OlBodyFormat.olFormatHTML;
                Word.Document document = (Item as AppointmentItem).GetInspector.WordEditor;
                Word.Selection selection = document.Application.Selection;
                ClipboardHelper.CopyToClipboard(content);
                // The paste runs after a fixed one-second pause that follows the copy to the
                // clipboard.
                System.Threading.Thread.Sleep(1000);
                selection.PasteSpecial(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                // The caret is moved forward by the content's character count and the selection
                // collapsed there, so a 20-character string starting at 0 leaves the caret at 20.
                int position = selection.Start = selection.Start + content.Length;
                selection.SetRange(position, position);
            }
        }
    }
}
