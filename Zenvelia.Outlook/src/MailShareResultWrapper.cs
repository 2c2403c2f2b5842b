/*
 * Writes the result of a finished upload into the item. It fills an HtmlBodyObject from the share,
 * the sender and the checked recipients, renders the HTML template into the body, and stores the
 * share's path, type, id and file id on the item. When a password exists and the send mode asks
 * for it, a second mail carrying the password is built on the sender's account and shown to the
 * user.
 */
using Zenvelia.SDK.Logging;
using Zenvelia.SDK.Networking.Objects;
using Zenvelia.SDK.Office;
using Zenvelia.SDK.Office.Mail;
using Zenvelia.SDK.Office.Objects;
using Zenvelia.SDK.Office.Recipients;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Content;
using Zenvelia.SDK.Support.ContentBody;
using static Zenvelia.SDK.Support.Notification;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI;
using Zenvelia.SDK.UI.Content.Language;
using Newtonsoft.Json;


using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenvelia.Outlook
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    public class MailShareResultWrapper
    {
        private NotificationEventHandler eventHandler;

        public void ParseResult(string htmlTemplate, OutlookWrapperItem mailItem, OcsItem ShareResult,
            ShareSetting ShareSetting, OutlookMailSendType sendType, bool isAutoUpload, List<DataObject> fileObjects = null)
        {
            // Any failure is traced and passed on, so the caller does not go on as if the body
            // and the stored share details were set.
            try
            {
                Trace.WriteLine("Parsing data, before insert.");
                // Both cultures are set before any text is built, so ToShortDateString and the
                // translated strings below follow the system culture.
                Thread.CurrentThread.CurrentCulture = MainWindowCulture.SystemCulture;
                Thread.CurrentThread.CurrentUICulture = MainWindowCulture.SystemCulture;

                // Mails are saved before the recipients and sender are read. Appointments are not
                // saved here; instead, the {0} in their template is replaced with a password
                // block, or with nothing when there is no password.
                if (!mailItem.IsAppointment)
                    mailItem.Save();
                else
                {
                    // The block carries a {PASSWORD} token rather than the password text itself.
                    string displayPassword = string.IsNullOrEmpty(ShareSetting.Password)
                        ? string.Empty
                        : "<b style='font-family: Calibri,Candara,Segoe,Segoe UI,Optima,Arial,sans-serif;'>Password:</b> <pre style='font-family: Calibri,Candara,Segoe,Segoe UI,Optima,Arial,sans-serif;display:inline'>{PASSWORD}</pre><br/>";
                    htmlTemplate = htmlTemplate.Replace("{0}", displayPassword);
                }

                // The setting lists are split on ';', and an unset list becomes null through ?.
                // rather than an empty list. Check returns the recipients with the Area and
                // Intercept values that Seperate mode uses below.
                var recipients = new Recipients(mailItem, RegistryManager.Instance.Holder.InternalMails?.Split(';').ToList(), RegistryManager.Instance.Holder.ExternalMails?.Split(';').ToList())
                    .Check();
                var sender = new Sender(mailItem).Get();
                // The alias comes from the item's SentOnBehalfOfName and is reused for the
                // password mail.
                sender.AliasMail = mailItem.SentOnBehalfOfName;

                Trace.WriteLine("Parsing data, parsed data.");

                // Files lists only the visible files, by name alone; for example,
                // C:\Temp\report.pdf becomes <li>report.pdf</li>. A missing or MinValue expiry
                // shows the nodate text. The password is URL-unescaped, so a%20b shows as a b. BCC
                // recipients are left out of the names.
                HtmlBodyObject html = new HtmlBodyObject()
                {
                    From = $"{sender.Name} ({sender.Mail})",
                    Files = fileObjects != null ? $"<ul>{string.Join("", fileObjects.Where(x => x.IsVisible).Select(x => $"<li>{Path.GetFileName(x.Path)}</li>"))}</ul>" : "",
                    ExpirationDate = ShareResult.Expiration.HasValue && ShareResult.Expiration != DateTime.MinValue ? ShareResult.Expiration.Value.ToShortDateString() : HtmlBodyTranslations.nodate,
                    Password = !string.IsNullOrEmpty(ShareSetting.Password) ? System.Uri.UnescapeDataString(ShareSetting.Password) : HtmlBodyTranslations.nopassword,
                    Subject = mailItem?.Subject,
                    Url = ShareResult.Url,
                    Recipients = string.Join(", ", recipients != null
                        ? recipients
                            .Where(x => x.RecipientType != RecipientType.BCC).Select(x => x.Name)
                        : null)
                };

                Trace.WriteLine("Parsing data, generated object.");

                // With auto upload the text goes to the top; otherwise InsertAtCursorEnabled
                // chooses the cursor or the bottom. The second argument is true only for secure
                // mail.
                using (Body body = new Body(mailItem))
                    body.Set(new Zenvelia.SDK.Support.ContentBody.HtmlBody().Create(htmlTemplate, html), sendType == OutlookMailSendType.SecureMail, insertAt: !isAutoUpload ? RegistryManager.Instance.Holder.InsertAtCursorEnabled == true ? InsertAt.Cursor : InsertAt.Bottom : InsertAt.Top);

                Trace.WriteLine("Parsing data, after insert.");

                // A password mail is prepared only when a password exists and the send mode is not
                // CurrentMail.
                if (RegistryManager.Instance.Holder.SendMode != PasswordSendMode.CurrentMail &&
                    !string.IsNullOrEmpty(ShareSetting.Password))
                {
                    // Separate and Seperate both build the mail; any other mode except CurrentMail
                    // is only traced.
                    if (RegistryManager.Instance.Holder.SendMode == PasswordSendMode.Separate ||
                        RegistryManager.Instance.Holder.SendMode == PasswordSendMode.Seperate)
                    {
                        // The new Application gives the item a session whose Accounts are searched
                        // for the sender.
                        var application = new Outlook.Application();
                        var newPasswordMail =
                            (Outlook.MailItem)
                            application.CreateItem(Outlook.OlItemType.olMailItem);
                        var outlookNamespace = newPasswordMail.Session;
                        var accounts = outlookNamespace.Accounts;
                        for (var i = 1; i <= accounts.Count; i++)
                        {
                            var account = accounts[i];

                            // Both sides are lowercased, so the sender's account is found whatever
                            // the case of its address.
                            if (account.DisplayName.ToLower() == sender.Mail?.ToLower())
                            {
                                // The account's DisplayName is compared with the sender's address.
                                // When no account matches, SendUsingAccount is left as Outlook set
                                // it.
                                newPasswordMail.SendUsingAccount = account;
                                if (!string.IsNullOrEmpty(sender.AliasMail))
                                    newPasswordMail.SentOnBehalfOfName = sender.AliasMail;

                                // Each account is released whether or not it matched; after the
                                // loop, the collection and the session are released too.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(account);
                                break;
                            }

                            System.Runtime.InteropServices.Marshal.ReleaseComObject(account);
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(accounts);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(outlookNamespace);

                        // Addresses are joined with ';', the separator Outlook uses in To, CC and
                        // BCC. Seperate sends the password to the internal recipients only.
                        var passwordRecipients = RegistryManager.Instance.Holder.SendMode == PasswordSendMode.Seperate
                            ? recipients.Where(x => x.Area == Area.Internal && !x.Intercept).ToList()
                            : recipients;
                        // Each recipient keeps the type it had in the shared item; for example, a
                        // CC there stays a CC here.
                        newPasswordMail.To = string.Join(";", passwordRecipients.Where(x => x.RecipientType == RecipientType.To).Select(x => x.To));
                        newPasswordMail.CC = string.Join(";", passwordRecipients.Where(x => x.RecipientType == RecipientType.CC).Select(x => x.To));
                        newPasswordMail.BCC = string.Join(";", passwordRecipients.Where(x => x.RecipientType == RecipientType.BCC).Select(x => x.To));

                        // html.Subject is the shared item's subject, so the password mail names
                        // the mail it belongs to.
                        newPasswordMail.Subject = $"{HtmlBodyTranslations.passwordfor} '{html.Subject}'";

                        // The password snippet is rendered from the same HtmlBodyObject, so it has
                        // the same Url, Password and ExpirationDate, and it is set as a
                        // non-secure-mail body.
                        using (Body body = new Body(new OutlookWrapperItem(newPasswordMail)))
                            body.Set(
                                new Zenvelia.SDK.Support.ContentBody.HtmlBody().Create(
                                    RegistryManager.Instance.Holder.HtmlSnippetPassword, html), false);

                        // Display(false) opens the mail without blocking; the mail is not sent
                        // here, so the user sends it.
                        if (sendType == OutlookMailSendType.ExternalMail)
                            ((Outlook._MailItem)newPasswordMail).Display(false); // sent password for download link (POP3 Server)
                        else
                            ((Outlook._MailItem)newPasswordMail).Display(false); // upload only - link send already by user

                        System.Runtime.InteropServices.Marshal.ReleaseComObject(newPasswordMail);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(application);
                    }
                    else
                    {
                        Trace.WriteLine("MailShareResultWrapper: Not yet implemented (External).");
                    }
                }

                // With cursor insertion and clipboard copy configured, the raw
                // ShareSetting.Password goes to the clipboard, not the unescaped form shown in the
                // body.
                if (RegistryManager.Instance.Holder.InsertAtCursorEnabled &&
                    RegistryManager.Instance.Holder.PasswordDialog == PasswordDialog.ClipboardCopy &&
                    !string.IsNullOrEmpty(ShareSetting.Password))
                {
                    System.Windows.Forms.Clipboard.SetText(ShareSetting.Password);
                }

                using (StorageItem mailStorageItem = new StorageItem(mailItem))
                {
                    // Set path folder or FileId for next upload.
                    mailStorageItem.SetProperty("zenveliapath", ShareResult.Path);
                    // The send type is stored by its enum name, such as SecureMail or UploadFiles.
                    mailStorageItem.SetProperty("zenveliasharetype", sendType.ToString());
                    // MailWrapperItem.AddTaskPane reads zenveliashareid when a mail opens and
                    // shows the activity pane only when it is set.
                    mailStorageItem.SetProperty("zenveliashareid", ShareResult.Id);
                    mailStorageItem.SetProperty("zenveliafileid", ShareResult.FileId);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Parsing data, exception: {ex.Message} {ex.StackTrace} {ex?.InnerException}");
                throw;
            }
        }
    }
}
