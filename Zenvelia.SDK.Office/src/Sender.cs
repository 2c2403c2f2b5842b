/*
 * Resolves the sender of a wrapped Outlook mail into a SenderObject with a name and an SMTP
 * address. Get picks which Recipient to use and retries while Outlook's COM calls fail.
 * GetRecipient then tries an SMTP address entry and an Exchange address entry, and prefers the
 * SMTP result. The IsSmtp and IsExchangeUser overloads each check the address entry type, so at
 * most one of them yields a value for a given recipient.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Office.Objects;
using Zenvelia.SDK.Support;
using Exception = System.Exception;

namespace Zenvelia.SDK.Office
{
    public partial class Sender : IDisposable
    {
        public Sender(OutlookWrapperItem mail)
        {
            _mail = mail;
        }

        /// <summary>
        /// Prefers the account the mail is sent from and falls back to the session's current user.
        /// A COMException is retried every 100 ms; once attempts exceeds 30 (about 32 tries, roughly 3.2
        /// s) it gives up and returns the SENDER_NOTFOUND placeholder.
        /// </summary>
        public SenderObject Get()
        {
            try
            {
                var found = false;
                var outlook =
                    new Application();
                int attempts = 0;
                while (!found)
                {
                    try
                    {
                        // CurrentUser is read even when the account branch is taken, so a
                        // COMException here also triggers a retry.
                        Recipient recip = outlook.Application.Session.CurrentUser;
                        if (_mail.SendUsingAccount == null)
                        {
                            // GetRecipient can return null when the entry is neither SMTP nor a
                            // resolvable Exchange user, and that null is returned as-is rather
                            // than replaced by the placeholder.
                            return GetRecipient(recip);
                        }
                        else
                        {
                            return GetRecipient(_mail.SendUsingAccount.CurrentUser);
                        }
                    }
                    catch (COMException ex)
                    {
                        //Wait on Outlook To be ready
                        Thread.Sleep(100);
                        if (attempts > 30)
                        {
                            Trace.WriteLine("Sender exception: Failed to get Sender with poll - " + ex.Message);
                            break;
                        }
                        attempts++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception other than a COMException ends Get at once, with no retry, and
                // falls through to the placeholder.
                Trace.WriteLine($"Sender exception: {ex.Message} {ex.StackTrace} {ex?.InnerException}");
            }

            return new SenderObject()
                {AliasMail = "SENDER_NOTFOUND", Mail = "SENDER_NOTFOUND@DOMAIN.COM", Name = "SENDER_NOTFOUND"};
        }

        private SenderObject GetRecipient(Recipient recipient)
        {
            var smtp = IsSmtp(recipient);
            // Both lookups run on every call, but the Exchange lookup only does work when the type
            // is EX.
            var exchange = IsExchangeUser(recipient);

            if (smtp == null) return exchange;
            return smtp;
        }

        private SenderObject IsSmtp(Recipient recipient)
        {
            // Type is compared case-sensitively, so only the exact string SMTP matches.
            if (recipient.AddressEntry.Type == "SMTP")
            {
                return IsSmtp(recipient.AddressEntry);
            }
            return null;
        }

        private SenderObject IsSmtp(AddressEntry addressEntry)
        {
            if (addressEntry.Type == "SMTP")
            {
                return new SenderObject() {Mail = addressEntry.Address, Name = addressEntry.Name};
            }

            return null;
        }

        private SenderObject IsExchangeUser(Recipient recipient)
        {
            if (recipient.AddressEntry.Type == "EX")
            {
                return IsExchangeUser(recipient.AddressEntry);
            }
            return null;
        }

        private SenderObject IsExchangeUser(AddressEntry addressEntry)
        {
            if (addressEntry.Type == "EX")
            {
                // If GetExchangeUser yields null, no SenderObject is built and the caller gets
                // null.
                var exchangeUser = addressEntry.GetExchangeUser();

                if (exchangeUser != null)
                {
                    return new SenderObject()
                        {Mail = exchangeUser.PrimarySmtpAddress, Name = exchangeUser.Name};
                }
            }

            return null;
        }

        public void Dispose()
        {
            Marshal.ReleaseComObject(_mail);
        }
    }
}
