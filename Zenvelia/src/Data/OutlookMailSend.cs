/*
 * Decides what happens to a mail's attachments based on its recipients and settings. CheckDomains
 * tests every recipient address against the semicolon-separated exception domains in
 * DynamicSettings. TryUpload applies a mode-dependent rule to the total attachment size of IFiles
 * entries and may ask the user. The constructor stores the NextObject it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Zenvelia.Data.Logging;
using Zenvelia.Forms;
using Exception = System.Exception;

namespace Zenvelia.Data
{
    public class OutlookMailSend
    {
        #region Properties
        /// <summary>
        /// Describes one attachment; of these fields, TryUpload reads only Size.
        /// </summary>
        public class IFiles
        {
            public int Index;
            public int Size;
            public string Name;
            public string Path;
            public string Mime;
        }
        private NextObject _no;
        #endregion Properties
        public OutlookMailSend(NextObject no)
        {
            _no = no;
        }

        public bool Send()
        {
            return false;
        }

        private bool CheckDomains(MailItem theCurrentMail)
        {
            // A setting such as "a.com;b.org" is split on ';'; a null or empty setting makes the
            // check return false.
            var ede = DynamicSettings.Settings.AttachmentDomainExceptions;

            string[] mailDomains = null;

            if (ede != null && ede.Length > 0) 
            {
                Logger.TraceLine("All exception domains: " + ede);
                mailDomains = ede.Split(';'); 
            }

            if(mailDomains != null && mailDomains.Count() > 0)
            {
                var str = "";

                // Outlook recipient collections are 1-based, so i runs from 1 through Count.
                for (var i = 1; i < theCurrentMail.Recipients.Count + 1; i++)
                {
                    // Addresses are gathered into one ';'-joined string, which is split again
                    // further down.
                    if (theCurrentMail.Recipients[i].AddressEntry.Type == "SMTP") str = str + theCurrentMail.Recipients[i].Address + ";";
                    else
                    {
                        try
                        {
                            // Exchange entries have no plain SMTP address; recipients whose lookup
                            // fails, such as a distribution list, are matched by their own address.
                            str = str + theCurrentMail.Recipients[i].AddressEntry.GetExchangeUser().PrimarySmtpAddress + ";";
                        }
                        catch (Exception ex)
                        {
                            Logger.TraceLine($"Getting e-mail exception: {theCurrentMail.Recipients[i].Address} Exception: {ex.Message} {ex.InnerException}");
                            str = str + theCurrentMail.Recipients[i].Address + ";";
                        }
                    }
                    Marshal.ReleaseComObject(theCurrentMail.Recipients[i]);
                }

                var allRecipients = str ?? "";

                allRecipients = allRecipients.Replace("'", "");

                Logger.TraceLine("All attached e-mail adressen: " + allRecipients);

                // Empty pieces, such as the one after the trailing ';', are skipped.
                foreach (string mail in allRecipients.Split(';').Where(x => x.Length > 0))
                {
                    Logger.TraceLine("Test e-mail " + mail);

                    // Both sides are lowercased. A single address that matches none of the
                    // non-empty domains makes the whole check false, so true means every recipient
                    // matched some domain.
                    if (!mailDomains.Where(domain => domain.Length > 0).Any(x => StaticHelpers.Matches(mail.ToLower(), x.ToLower())))
                    {
                        Logger.TraceLine("Did not match domains with mail " + mail);
                        return false;
                    }
                }
                return true;
            }
            

            return false;
            
        }

        /// <summary>
        /// Returns whether the attachments should be uploaded. In "cbMAS" mode the total size must
        /// strictly exceed interceptFrom; e.g. sizes 3 and 4 with interceptFrom 7 total 7, which is
        /// not above 7, so the result is false. In "cbATU" mode the user is asked when the total is
        /// above zero, and true comes only from Yes. Any other mode returns true.
        /// </summary>
        private bool TryUpload(List<IFiles> files, int interceptFrom, string mode)
        {
            Logger.TraceLine("Cannot ignore attachment due receiver(s) not being whitelisted");
            if (mode == "cbMAS")
            {
                Logger.TraceLine("Entering cbMAS mode");
                if (files.Sum(x => x.Size) > interceptFrom)
                {
                    return true;
                }
                return false;
            }

            else if (mode == "cbATU")
            {
                Logger.TraceLine("Entering cbATU mode");

                if (files.Sum(x => x.Size) > 0)
                {
                    var msg = "Would you like to upload the mail attachments to Zenvelia?";
                    var ask = System.Windows.MessageBox.Show(msg, "Confirmation", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                    if (ask == System.Windows.MessageBoxResult.Yes) 
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }
    }
}
