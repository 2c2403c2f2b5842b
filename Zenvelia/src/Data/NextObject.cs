/*
 * Holds the state of one share operation on an Outlook mail: the mail, the chosen files, the share
 * link with its password and expiry, two temporary windows and a logo; OutlookMail and
 * OutlookMailSend take it in their constructors.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Zenvelia.Forms;
using Window = System.Windows.Window;
using Application = Microsoft.Office.Interop.Outlook.Application;
using System.Windows.Media.Imaging;

namespace Zenvelia.Data
{

    public class NextObject
    {
        public Microsoft.Office.Interop.Outlook.MailItem CurrentMail { get; set; }
        public List<string> Files { get; set; }
        public string ShareName { get; set; }
        public string Password { get; set; }
        public string ShareUrl { get; set; }
        /// <summary>
        /// Left at default(DateTime), this is rendered by OutlookMail as the translated no-expiry
        /// text.
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        public Window TempShareFolder { get; set; }
        public Window TempFileUpload { get; set; }
        public BitmapImage Logo { get; set; }

        public NextObject(MailItem _cm)
        {
            CurrentMail = _cm;
        }
        public NextObject()
        {
        }
    }
}
