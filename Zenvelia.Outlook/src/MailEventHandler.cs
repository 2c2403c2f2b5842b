/*
 * Runs when a mail or appointment is sent. SendMail asks OutlookMailSend how the send should go
 * and builds the share settings. For a share, Share opens a modal upload dialog on the item's
 * non-embedded attachments. After a finished upload, the uploaded attachments are deleted, the
 * item is saved, and MailShareResultWrapper writes the share text into the body. SendMail and
 * Share both return true when Outlook must cancel the send.
 */
using Zenvelia.SDK.Licensing;
using Zenvelia.SDK.Logging;
using Zenvelia.SDK.Office;
using Zenvelia.SDK.Office.Mail;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.ContentBody;
using static Zenvelia.SDK.Support.Notification;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI;
using Zenvelia.SDK.UI.Content.Language;
using Zenvelia.SDK.UI.FileTransfer;


using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Controls;

namespace Zenvelia.Outlook
{
    using Outlook = Microsoft.Office.Interop.Outlook;

    public class MailEventHandler
    {
        /// <summary>
        /// Passed through to ParseResult, where true puts the share text at the top of the body
        /// instead of at the cursor or the bottom.
        /// </summary>
        private bool _autoUpload;
        /// <summary>
        /// Rebuilt on each SendMail call. Besides carrying SecureMailEnabled, its
        /// GuestAccountsEnabled decides whether recipients are looked up.
        /// </summary>
        private SendMailSettingsObject smso;

        public MailEventHandler(bool autoUpload = false)
        {
            this._autoUpload = autoUpload;
        }

        public bool SendMail(OutlookWrapperItem Item, bool IsSecureMail)
        {
            try
            {
                bool cancelSend = false;
                smso = new SendMailSettingsObject(RegistryManager.Instance.Holder)
                {
                    SecureMailEnabled = IsSecureMail
                };
                OutlookMailSend omShareViaZenveLia = new OutlookMailSend(Item, smso);

                // The answer picks the path below: SettingsOpen lets the send go on, MailSend
                // cancels it, and any other value, such as SecureMail, goes to the share dialog.
                var sendType = omShareViaZenveLia.CancelSend(IsSecureMail);

                //setting mail needs to be send with moving uploadprogress in window rather than send mail
                if (sendType == OutlookMailSendType.SettingsOpen)
                {
                    cancelSend = false;
                }
                else if (sendType == OutlookMailSendType.MailSend)
                {
                    cancelSend = true;
                }
                else
                {
                    // Share
                    ShareSetting ss;
                    // An enforced secure mail setting overrides the caller's flag, so files go to
                    // the secure mail path even when IsSecureMail is false.
                    if (RegistryManager.Instance.Holder.SecureMailEnforced || IsSecureMail)
                        ss = new ShareSetting(RegistryManager.Instance.Holder.PathSecureMail, RegistryManager.Instance.Holder.DateAddition);
                    else
                        ss = new ShareSetting(RegistryManager.Instance.Holder.PathUploadFiles, RegistryManager.Instance.Holder.DateAddition);

                    ss.Set(SDK.Support.ZenveliaSettingsCache.Instance, Item.Subject);

                    List<SDK.UI.Guests.AccountObject> accountsObjects = new List<SDK.UI.Guests.AccountObject>();
                    SDK.Networking.OcsApiFunctions apiFunctions = new SDK.Networking.OcsApiFunctions();

                    // One SearchUser call per found recipient records whether an account already
                    // exists for that address. With guest accounts off, the list stays empty and
                    // is still passed on.
                    if (smso.GuestAccountsEnabled)
                    {
                        foreach (var recipient in omShareViaZenveLia.foundRecipients)
                        {
                            accountsObjects.Add(new SDK.UI.Guests.AccountObject()
                            {
                                AlreadyExists = apiFunctions.SearchUser(recipient.To).Count > 0,
                                DisplayName = recipient.Name,
                                MailAddress = recipient.To,
                                Share = false
                            });
                        }
                    }

                    Trace.WriteLine($"MailEventHandler: Found files, no filter {omShareViaZenveLia.Files.Count}");

                    cancelSend = Share(Item, ss, omShareViaZenveLia, accountsObjects, sendType);
                }
                return cancelSend;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("SendMail: " + ex.Message + " " + ex.StackTrace);
                // Any exception on the way cancels the send, so a failed share never lets the mail
                // go out.
                return true;
            }
        }

        /// <summary>
        /// Opens the upload dialog on the files to share and writes its result into the item;
        /// returns true to cancel sending. Kept apart from SendMail because the dialog is WPF.
        /// </summary>
        private bool Share(OutlookWrapperItem Item, ShareSetting ss, OutlookMailSend omShareViaZenveLia, List<SDK.UI.Guests.AccountObject> accountsObjects, OutlookMailSendType sendType)
        {
            bool cancelSend = false;
            // Only non-embedded files are offered to the dialog, as local file DataObjects that
            // keep their visibility flag.
            FileTransferExplorer fShareUcEditor = new FileTransferExplorer(ss, omShareViaZenveLia.Files.Where(x => !x.IsEmbedded).Select(x => new DataObject(SourceType.LocalFile, x.Path, x.IsVisible)).ToList(), accountsObjects, useInternalNavigation: false);
            MainWindow fShareEditor = new MainWindow(fShareUcEditor, DefinitionTranslations.sharefiles);
            // ShowDialog blocks until the window closes, so Status and ShareResult below hold the
            // dialog's final state.
            fShareEditor.ShowDialog();

            // Any status other than Done cancels the send and leaves the attachments untouched.
            if (fShareUcEditor.Status == SDK.Networking.FileUploadStatus.Done)
            {
                // The attachments leave the mail only once they are uploaded. The loop counts
                // down because deleting an attachment shifts the indexes of those after it.
                for (int i = Item.Attachments.Count; i >= 1; i--)
                {
                    Outlook.Attachment temp = Item.Attachments[i];

                    // An attachment is deleted only if a file entry with Remove set carries its
                    // Index; all others stay in the mail.
                    if (omShareViaZenveLia.Files.Any(x => x.Remove && x.Index == temp.Index) == true)
                    {
                        Trace.WriteLine($"MailEventHandler: Removing attachment index {temp.Index}");
                        temp.Delete();
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(temp);
                    }
                }

                // Saving after the deletions keeps the removed attachments from coming back.
                Item.Save();

                // Secure mail writes the secure mail snippet and the signature and lets the send
                // continue. Without the secure mail license nothing is written, and cancelSend
                // keeps its false.
                if (sendType == OutlookMailSendType.SecureMail)
                {
                    if (LicenseManager.Instance.IsSecureMailEnabled)
                    {
                        new Zenvelia.Outlook.MailShareResultWrapper().ParseResult(RegistryManager.Instance.Holder.HtmlSnippetSecureMail, Item, fShareUcEditor.ShareResult, fShareUcEditor.ShareSetting, OutlookMailSendType.SecureMail, _autoUpload, fShareUcEditor.fileObjects);
                        using (Zenvelia.SDK.Office.Mail.Signature signature = new Zenvelia.SDK.Office.Mail.Signature(Item))
                            signature.InsertSignature();

                        cancelSend = false;
                    }
                }
                else
                {
                    // A plain upload writes the share text into the item and cancels the send, so
                    // the mail stays open with the inserted text.
                    new Zenvelia.Outlook.MailShareResultWrapper().ParseResult(RegistryManager.Instance.Holder.HtmlSnippetUploadFiles, Item, fShareUcEditor.ShareResult, fShareUcEditor.ShareSetting, OutlookMailSendType.UploadFiles, _autoUpload, fShareUcEditor.fileObjects);
                    cancelSend = true;
                }
            }
            else
                cancelSend = true;

            fShareUcEditor = null;
            return cancelSend;
        }

        private void MailEventHandler_eventHandler(object source, NotificationEventArgs e)
        {
            e.Send();
        }
    }
}
