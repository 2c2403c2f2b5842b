/*
 * Supplies the add-in's Outlook ribbon. GetCustomUI applies the configured culture and returns the
 * embedded XML for each ribbon ID, and Office then calls the Get* callbacks per control, which
 * answer by control tag. OnAction also dispatches by tag: GetItem wraps the mail or appointment in
 * the active window, a modal MainWindow dialog runs, and on success a share link or call link is
 * written into that item. Settings come from RegistryManager.Instance.Holder and license state
 * from LicenseManager.Instance.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Licensing;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Office;
using Zenvelia.SDK.Office.Mail;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI;
using Zenvelia.SDK.UI.Content.Language;
using Zenvelia.SDK.UI.FileTransfer;
using Zenvelia.SDK.UI.Settings;
using Zenvelia.SDK.UI.SupportControls;
using Zenvelia.SDK.UI.Talk;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Zenvelia.Outlook
{
    /// <summary>
    /// COM-visible because Office reaches this object and the callbacks named in the ribbon XML
    /// through COM.
    /// </summary>
    [ComVisible(true)]
    public class MainRibbon : IRibbonExtensibility
    {
        /// <summary>
        /// Set by Ribbon_Load to the handle Office passes in; null until then.
        /// </summary>
        private IRibbonUI ribbon = null;

        public MainRibbon()
        {
        }

        #region Events

        /// <summary>
        /// Visibility callback for compose controls; unlike GetVisible it matches the tag
        /// "ZenveliaTalk" rather than "btZenveliaTalk".
        /// </summary>
        public bool GetVisibleCompose(IRibbonControl control)
        {
            // The ZenveliaTalk control follows the chat setting. Every other control is shown
            // unless the add-in is logged out.
            if (control.Tag.ToString() == "ZenveliaTalk")
                return RegistryManager.Instance.Holder.TalkEnabled;
            else
                return RegistryManager.Instance.Holder.Status != AddinStatus.First;
        }
        /// <summary>
        /// Label callback: each known tag maps to a translated string or fixed text, and an unknown
        /// tag gets the literal "NOT FOUND", so a missing mapping shows up on the ribbon.
        /// </summary>
        public string GetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            switch (control.Tag.ToString())
            {
                case "btUploadFiles":
                    return DefinitionTranslations.sharefiles;

                case "btPublicShare":
                    return DefinitionTranslations.sharepublicfolder;

                case "btSettings":
                    return DefinitionTranslations.Settings;

                // Fixed text, not translated.
                case "Company":
                    return "Valvatec";

                case "gpUpload":
                    return DefinitionTranslations.sharing;

                case "gpSettings":
                    return DefinitionTranslations.Settings;

                case "btZenveliaTalk":
                    return "Zenvelia Talk";

                case "btZenveliaTalkSettings":
                    return DefinitionTranslations.Settings;

                case "lblLicenseExpiredMessage":
                    return StatusTranslations.LicenseInvalid;

                default:
                    return "NOT FOUND";
            }
        }

        /// <summary>
        /// The license label shows only while the license is invalid, the Talk button follows the
        /// TalkEnabled setting, and every other tag is hidden while the status is
        /// AddinStatus.First.
        /// </summary>
        public bool GetVisible(IRibbonControl control)
        {
            switch (control.Tag.ToString())
            {
                case "lblLicenseExpiredMessage":
                    return !LicenseManager.Instance.IsLicenseValid;

                case "btZenveliaTalk":
                    return RegistryManager.Instance.Holder.TalkEnabled;

                default:
                    return RegistryManager.Instance.Holder.Status != AddinStatus.First;
            }
        }

        /// <summary>
        /// All controls share one screentip: the invalid-license text while the license is invalid,
        /// otherwise an empty string.
        /// </summary>
        public string GetScreentip(Microsoft.Office.Core.IRibbonControl control)
        {

            if (!LicenseManager.Instance.IsLicenseValid)
                return StatusTranslations.LicenseInvalid;
            else
                return "";
        }

        /// <summary>
        /// Returns true for every control, so which controls are available depends on the
        /// visibility callbacks alone.
        /// </summary>
        public bool GetEnabled(IRibbonControl control)
        {
            return true;
        }

        /// <summary>
        /// The buttons' action. The share dialogs put their result into the open item through
        /// MailShareResultWrapper, as the send path does.
        /// </summary>
        public async void OnAction(IRibbonControl control)
        {
            // Any exception from the item lookup, the dialogs or the network calls is only traced,
            // because OnAction is async void and Office cannot observe an exception that escapes
            // it.
            try
            {
                // Tag is switched as an object, so each case matches only when it is a string
                // equal to that constant.
                switch (control.Tag)
                {
                    case "btUploadFiles":
                        ShareFiles(GetItem(control));
                        break;

                    case "btPublicShare":
                        // Only this branch awaits; its steps before the first await run
                        // synchronously on the calling thread.
                        await SharePublicFolder(GetItem(control));
                        break;

                    case "btZenveliaTalk":
                        StartTalk(GetItem(control));
                        break;

                    // Any tag not listed above, including btSettings and btZenveliaTalkSettings,
                    // opens the settings dialog.
                    default:
                        new MainWindow(new SettingsControl(), DefinitionTranslations.Settings).ShowDialog();
                        break;
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine("OnAction " + control.Tag + ": " + ex.Message);
            }
        }

        #endregion Events

        #region Helpers

        public enum ItemType
        {
            Mail,
            Appointment
        };

        #endregion Helpers

        /// <summary>
        /// Anything that is not a MailItem, null included, is classed as Appointment.
        /// </summary>
        private ItemType CheckItem(object input)
        {
            if (input is MailItem)
            {
                return ItemType.Mail;
            }
            else
            {
                return ItemType.Appointment;
            }
        }

        private OutlookWrapperItem GetItem(IRibbonControl control)
        {
            // A compose window gives its item; the explorer gives the reply written inline.
            var item = control.Context is Inspector inspector ? inspector.CurrentItem : (control.Context as Explorer)?.ActiveInlineResponse;
            // Example: an inline reply in the explorer is a MailItem and is wrapped as mail, while
            // a meeting window's AppointmentItem goes to the second constructor.
            if (CheckItem(item) == ItemType.Mail)
                return new OutlookWrapperItem((MailItem)item);
            return new OutlookWrapperItem((AppointmentItem)item);
        }

        /// <summary>
        /// Builds share settings from the upload path and the date option, names them from the
        /// item's subject, and shows the file transfer dialog modally.
        /// </summary>
        private void ShareFiles(OutlookWrapperItem item)
        {
            var holder = RegistryManager.Instance.Holder;
            var shareSetting = new ShareSetting(holder.PathUploadFiles, holder.DateAddition);
            shareSetting.Set(ZenveliaSettingsCache.Instance, item.Subject);

            var explorer = new FileTransferExplorer(shareSetting);
            new MainWindow(explorer, DefinitionTranslations.sharefiles).ShowDialog();

            // Only a Done status inserts the HTML snippet with the share result and uploaded file
            // list; any other status leaves the item unchanged.
            if (explorer.Status == FileUploadStatus.Done)
                new MailShareResultWrapper().ParseResult(holder.HtmlSnippetUploadFiles, item, explorer.ShareResult, explorer.ShareSetting, OutlookMailSendType.UploadFiles, false, explorer.fileObjects);
        }

        /// <summary>
        /// Makes a folder named after the subject, shared by a link that takes uploads.
        /// </summary>
        private async Task SharePublicFolder(OutlookWrapperItem item)
        {
            var holder = RegistryManager.Instance.Holder;
            var shareSetting = new ShareSetting(holder.PathPublicShare, holder.DateAddition);
            shareSetting.Set(ZenveliaSettingsCache.Instance, item.Subject);
            // The steps below read the name, password and expiry from the same shareSetting object
            // this dialog was given.
            new MainWindow(new GenericSupportControl(shareSetting, GenericSupportControlType.SetShareName), DefinitionTranslations.sharepublicfolder).ShowDialog();

            var webDav = new SDK.Networking.WebDav(holder.UserId);
            // The base path is checked before the folder is made in it; the share then uses
            // BasePath + Name, so a base of "/Shares/" and a name of "Report" give
            // "/Shares/Report".
            await webDav.ValidateBasePath(shareSetting.BasePath);
            await webDav.FolderCreate(shareSetting.BasePath, shareSetting.Name);

            var share = await new OcsApiShares().CreatePublicShareAsync(shareSetting.BasePath + shareSetting.Name, shareSetting.Password, shareSetting.ExpirationDate);
            // A null share means none was created, and the item body is left as it is.
            if (share != null)
                new MailShareResultWrapper().ParseResult(holder.HtmlSnippetPublicShare, item, share, shareSetting, OutlookMailSendType.PublicShare, false);
        }

        /// <summary>
        /// Collects each recipient's address, opens the Talk dialog with the subject and those
        /// addresses, and on success writes a call link and any password into the body.
        /// </summary>
        private void StartTalk(OutlookWrapperItem item)
        {
            var recipients = new List<string>();
            foreach (Recipient recipient in item.Recipients)
                recipients.Add(recipient.Address);

            var talk = new TalkControl(item.Subject, recipients);
            // With GenerateTalkPassword on, Generate runs before the dialog is shown.
            if (RegistryManager.Instance.Holder.GenerateTalkPassword)
                talk.Generate();
            new MainWindow(talk, "Zenvelia Talk").ShowDialog();

            if (talk.Success)
            {
                // Example: a Url of "X/" and a token of "T" give "X/index.php/call/T", so Url is
                // expected to end with a slash.
                var url = RegistryManager.Instance.Holder.Url + "index.php/call/" + talk.Result.Token;
                var html = $"<p>Zenvelia Talk: <a href=\"{url}\">{url}</a></p>";
                if (!string.IsNullOrEmpty(talk.SetPassword))
                    html += $"<p>Password: {talk.SetPassword}</p>";
                // Body is disposed once Set returns; the link goes at the cursor or at the bottom
                // depending on InsertAtCursorEnabled.
                using (var body = new Body(item))
                    body.Set(html, false, RegistryManager.Instance.Holder.InsertAtCursorEnabled ? InsertAt.Cursor : InsertAt.Bottom);
            }
        }

        #region IRibbonExtensibility Members

        /// <summary>
        /// The culture is set first so that the placeholders filled in by GetResourceText use the
        /// configured language. The explorer and read views get their own XML, the listed compose
        /// and appointment IDs share MainRibbon.xml, and any other ID gets an empty string, which
        /// adds no custom ribbon.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            setCulture();
            string path = "Zenvelia.Outlook.";
            string resourceName = path + "MainRibbon.xml";

            switch (ribbonID)
            {
                case "Microsoft.Outlook.Explorer":
                    resourceName = path + "MainRibbonInlineCompose.xml";
                    break;

                case "Microsoft.Outlook.Mail.Read":
                    resourceName = path + "MainRibbonInlineRead.xml";
                    break;

                case "Microsoft.Outlook.Mail.Compose":
                    resourceName = path + "MainRibbon.xml";
                    break;

                case "Microsoft.Outlook.Response.Compose":
                    resourceName = path + "MainRibbon.xml";
                    break;

                case "Microsoft.Outlook.Sharing.Compose":
                    resourceName = path + "MainRibbon.xml";
                    break;

                case "Microsoft.Outlook.Post.Compose":
                    resourceName = path + "MainRibbon.xml";
                    break;

                case "Microsoft.Outlook.Appointment":
                    resourceName = path + "MainRibbon.xml";
                    break;
                default:
                    return string.Empty;
            }
            return GetResourceText(resourceName);
        }

        #endregion IRibbonExtensibility Members

        /// <summary>
        /// Keeps the ribbon handle that Office passes once the XML has loaded.
        /// </summary>
        public void Ribbon_Load(Microsoft.Office.Core.IRibbonUI ribbonUI)
        {
            ribbon = ribbonUI;
        }

        #region Helpers

        /// <summary>
        /// Reads the first embedded resource whose name matches and replaces its |name|
        /// placeholders with translated text; returns null when no resource matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                // Resource names are compared case-insensitively, so
                // "Zenvelia.Outlook.MainRibbon.xml" matches whatever case the manifest uses.
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd()
                                    .Replace("|sharefiles|", DefinitionTranslations.sharefiles)
                                    .Replace("|Settings|", DefinitionTranslations.Settings)
                                    .Replace("|sharepublicfolder|", DefinitionTranslations.sharepublicfolder)
                                    .Replace("|sharing|", DefinitionTranslations.sharing)
                                    .Replace("|open|", DefinitionTranslations.open);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes "en" into the holder when no language is set, then applies the culture to the
        /// current thread and as the default for new threads. An unknown culture name makes
        /// CultureInfo throw, which is only traced and leaves the earlier culture in place.
        /// </summary>
        private void setCulture()
        {
            try
            {
                Trace.WriteLine("setCulture language: " + RegistryManager.Instance.Holder.DefaultLanguage);
                if (string.IsNullOrEmpty(RegistryManager.Instance.Holder.DefaultLanguage))
                    RegistryManager.Instance.Holder.DefaultLanguage = "en";

                var culture = new CultureInfo(RegistryManager.Instance.Holder.DefaultLanguage);
                CultureInfo.CurrentUICulture = culture;
                CultureInfo.CurrentCulture = culture;
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(string.Format("No language available that is compatible with settings. {0} {1} {2}", ex.Message, ex?.InnerException, ex?.StackTrace));
            }
        }

        #endregion Helpers

        /// <summary>
        /// Image callback: the Talk button loads a PNG from the add-in's base directory, other tags
        /// use UISupport images, and the settings image is the default.
        /// </summary>
        public Bitmap GetImage(IRibbonControl control)
        {
            switch (control.Tag) {
                    
                case "btPublicShare":
                    return UISupport.CreatePublicShare();
                case "btUploadFiles":
                    return UISupport.CreateUploadFiles();
                case "btSettings":
                    return UISupport.CreateSettings();
                case "btZenveliaTalkSettings":
                    return UISupport.CreateSettings();
                case "btZenveliaTalk":
                    // The loaded image is copied into a new Bitmap before the using block disposes
                    // it, so the returned bitmap stays usable and the file is released.
                    using (var image = Image.FromFile(AppDomain.CurrentDomain.BaseDirectory + @"//Resources//Images//zenvelia.talk.png"))
                        return new Bitmap(image);
                default:
                    return UISupport.CreateSettings();
            }
        }
    }
}
