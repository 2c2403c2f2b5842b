/*
 * Checks the newer Zenvelia.Outlook add-in as the host runs it: the ribbon's markup and callbacks,
 * send interception decided by license features and settings, and a share result written into a
 * mail. Each test changes the process-wide RegistryManager settings and LicenseManager features.
 * The constructor snapshots both and Dispose restores them. The class sits in the 'Shared state'
 * collection, so xUnit does not run it in parallel with other classes in that collection. Mails
 * are composed through the Outlook object model, with a generated attachment in a per-instance
 * temp folder that Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Newtonsoft.Json;
using Xunit;
using Zenvelia.Outlook;
using Zenvelia.SDK.Licensing;
using Zenvelia.SDK.Licensing.Model;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Office;
using Zenvelia.SDK.Office.Mail;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Ol = Microsoft.Office.Interop.Outlook;

namespace Zenvelia.Tests
{
    /// <summary>
    /// Zenvelia.Outlook: the ribbon, the send handling and the share result, as the running add-in joins them.
    /// </summary>
    [Collection("Shared state")]
    public class OutlookTests : IClassFixture<CloudServerFixture>, IDisposable
    {
        private readonly CloudServerFixture fixture;
        /// <summary>
        /// The license features found at construction, which Dispose puts back.
        /// </summary>
        private readonly List<Feature> savedFeatures;
        /// <summary>
        /// The settings as JSON, so that Dispose can copy the values back into the same Holder
        /// instance.
        /// </summary>
        private readonly string savedSettings;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zenvelia-outlook-" + Guid.NewGuid().ToString("N"));

        public OutlookTests(CloudServerFixture fixture)
        {
            this.fixture = fixture;
            Host.Start();
            RegistryManager.Instance.Read();
            savedSettings = JsonConvert.SerializeObject(RegistryManager.Instance.Holder);
            savedFeatures = LicenseManager.Instance.Features;
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            LicenseManager.Instance.Features = savedFeatures;
            // PopulateObject writes into the existing Holder rather than replacing it, so
            // references to it held elsewhere stay valid.
            JsonConvert.PopulateObject(savedSettings, RegistryManager.Instance.Holder);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A ribbon control whose tag also serves as Id, with an optional Context for callbacks
        /// that need one.
        /// </summary>
        private class Control : IRibbonControl
        {
            public Control(string tag, object context = null)
            {
                Tag = tag;
                Context = context;
            }

            public string Id => Tag;
            public object Context { get; }
            public string Tag { get; }
        }

        /// <summary>
        /// Builds a displayed mail with a unique subject, an HTML body and one zero-filled
        /// attachment of attachmentSize bytes. The attachment file is figures.bin in the test's
        /// folder and is rewritten on each call.
        /// </summary>
        private Ol.MailItem Compose(string to, int attachmentSize)
        {
            var mail = (Ol.MailItem)new Ol.Application().CreateItem(Ol.OlItemType.olMailItem);
            mail.To = to;
            mail.Subject = "Figures " + Guid.NewGuid().ToString("N");
            mail.HTMLBody = "<html><body><p>Hello</p></body></html>";
            var path = Path.Combine(folder, "figures.bin");
            File.WriteAllBytes(path, new byte[attachmentSize]);
            mail.Attachments.Add(path);
            mail.Display();
            return mail;
        }

        private static bool IsSent(Ol.MailItem mail)
        {
            var sent = new Ol.Application().Session.GetDefaultFolder(Ol.OlDefaultFolders.olFolderSentMail).Items;
            // Outlook collections are 1-based, so the range starts at 1; a mail counts as sent
            // when the same object is in the Sent Items folder.
            return Enumerable.Range(1, sent.Count).Any(i => sent[i] == mail);
        }

        [Fact]
        public void RibbonMarkupForEachWindowIsTranslatedAndJoinedToItsCallbacks()
        {
            var ribbon = (MainRibbon)AddInRuntime.GetRibbon(Host.Start());
            // With DefaultLanguage empty, GetCustomUI picks a language and stores it; the assert
            // after the loop shows 'en'.
            RegistryManager.Instance.Holder.DefaultLanguage = "";

            foreach (var window in new[] { "Microsoft.Outlook.Explorer", "Microsoft.Outlook.Mail.Read", "Microsoft.Outlook.Mail.Compose", "Microsoft.Outlook.Appointment" })
            {
                var markup = ribbon.GetCustomUI(window);
                // No '|' may be left in the markup once the texts are translated.
                Assert.DoesNotContain("|", markup);
                // Every attribute starting with 'get' or 'on' names a callback, and each must be a
                // public method on MainRibbon.
                foreach (var callback in XDocument.Parse(markup).Descendants().SelectMany(x => x.Attributes()).Where(x => x.Name.LocalName.StartsWith("get") || x.Name.LocalName.StartsWith("on")))
                    Assert.NotNull(typeof(MainRibbon).GetMethod(callback.Value));
            }
            Assert.Equal("en", RegistryManager.Instance.Holder.DefaultLanguage);
            Assert.Contains("tag=\"btUploadFiles\"", ribbon.GetCustomUI("Microsoft.Outlook.Mail.Compose"));
            Assert.Contains("Share files", ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
            // A window that the ribbon does not handle gets empty markup.
            Assert.Equal("", ribbon.GetCustomUI("Microsoft.Outlook.Contact"));

            Assert.Equal("Share public folder", ribbon.GetLabel(new Control("btPublicShare")));
            // An unknown tag gives 'NOT FOUND' instead of throwing.
            Assert.Equal("NOT FOUND", ribbon.GetLabel(new Control("unknown")));
            Assert.Equal("", ribbon.GetScreentip(new Control("btUploadFiles")));
            Assert.False(ribbon.GetVisible(new Control("lblLicenseExpiredMessage")));
            Assert.IsType<Bitmap>(ribbon.GetImage(new Control("btZenveliaTalk")));
            Assert.IsType<Bitmap>(ribbon.GetImage(new Control("btUploadFiles")));

            var holder = RegistryManager.Instance.Holder;
            // With status First the upload button is hidden, and with TalkEnabled false the talk
            // group is hidden; after LoggedIn the upload button shows but the talk button stays
            // hidden.
            holder.Status = AddinStatus.First;
            holder.TalkEnabled = false;
            Assert.False(ribbon.GetVisible(new Control("btUploadFiles")));
            Assert.False(ribbon.GetVisibleCompose(new Control("ZenveliaTalk")));
            holder.Status = AddinStatus.LoggedIn;
            Assert.True(ribbon.GetVisible(new Control("btUploadFiles")));
            Assert.False(ribbon.GetVisible(new Control("btZenveliaTalk")));
        }

        [Fact]
        public void AtTheFreeLevelAMailGoesOutUntouched()
        {
            // No license features at all: even with Threshold 1 and a 2*1024*1024-byte attachment,
            // the mail is sent unchanged.
            LicenseManager.Instance.Features = new List<Feature>();
            RegistryManager.Instance.Holder.InterceptMode = InterceptMode.MaximumAttachmentSize;
            RegistryManager.Instance.Holder.Threshold = 1;
            var mail = Compose("bob@elsewhere.org", 2 * 1024 * 1024);

            mail.Send();

            Assert.True(IsSent(mail));
            Assert.Equal(1, mail.Attachments.Count);
            Assert.Equal("<html><body><p>Hello</p></body></html>", mail.HTMLBody);
            // After the send the mail carries the isHandled user property with the value '1'.
            Assert.Equal("1", (string)mail.UserProperties.Find("isHandled").Value);
        }

        [Fact]
        public void BehindTheGateAMailOverTheThresholdIsHeldAndKeepsItsAttachmentWhenNothingIsUploaded()
        {
            // InterceptMail is licensed here, so the same threshold and attachment size hold the
            // mail back.
            LicenseManager.Instance.Features = new List<Feature> { Feature.InterceptMail };
            RegistryManager.Instance.Holder.InterceptMode = InterceptMode.MaximumAttachmentSize;
            RegistryManager.Instance.Holder.Threshold = 1;
            var mail = Compose("bob@elsewhere.org", 2 * 1024 * 1024);

            mail.Send();

            // The upload dialog cannot open here (no WPF), which cancels the send as a failed
            // upload does; the attachment leaves the mail only after an upload.
            Assert.False(IsSent(mail));
            Assert.Equal(1, mail.Attachments.Count);
            // No isHandled mark is set, since the send did not complete.
            Assert.Null(mail.UserProperties.Find("isHandled"));
        }

        [Fact]
        public async Task ShareResultIsWrittenIntoTheMail()
        {
            // Points the shared HTTP client at the fixture's server as admin; the WebDav and OCS
            // calls below go through it.
            HttpManager.Initialize(fixture.Server.BaseAddress, "admin", "admin");
            var holder = RegistryManager.Instance.Holder;
            holder.UserId = "admin";
            // CurrentMail puts the password into this mail's body, and with InsertAtCursor off the
            // asserts show the snippet after the existing 'Hello'.
            holder.SendMode = PasswordSendMode.CurrentMail;
            holder.InsertAtCursorEnabled = false;
            var mail = Compose("bob@elsewhere.org", 10);
            var item = new OutlookWrapperItem(mail);

            // An upload share at 'Outlook/UploadFiles/Figures' with a password and an expiry three
            // days out; false keeps the base path without a date folder.
            var shareSetting = new ShareSetting("Outlook/UploadFiles/", false) { Name = "Figures", Password = "G00d!Pass", ExpirationDate = DateTime.Today.AddDays(3) };
            var dav = new SDK.Networking.WebDav("admin");
            // The base path is validated first, then the share folder is created and the
            // attachment file uploaded, and only then is the share made on that folder.
            await dav.ValidateBasePath(shareSetting.BasePath);
            await dav.FolderCreate(shareSetting.BasePath, shareSetting.Name);
            var path = Path.Combine(folder, "figures.bin");
            await dav.UploadFile(shareSetting.BasePath, shareSetting.Name, path);
            var share = await new OcsApiShares().CreateUploadFilesShareAsync(shareSetting.BasePath + shareSetting.Name, shareSetting.Password, shareSetting.ExpirationDate);

            // ParseResult fills the upload-files snippet with the share and the file list, writes
            // it into the body and stores the share's path, type, id and file id as user
            // properties.
            new MailShareResultWrapper().ParseResult(holder.HtmlSnippetUploadFiles, item, share, shareSetting, OutlookMailSendType.UploadFiles, false,
                new List<DataObject> { new DataObject(SourceType.LocalFile, path, true) });

            Assert.Contains(share.Url, mail.HTMLBody);
            Assert.Contains("G00d!Pass", mail.HTMLBody);
            Assert.Contains(share.Expiration.Value.ToShortDateString(), mail.HTMLBody);
            // Files are listed as list items by file name only.
            Assert.Contains("<li>figures.bin</li>", mail.HTMLBody);
            Assert.True(mail.HTMLBody.IndexOf("Hello") < mail.HTMLBody.IndexOf(share.Url));
            Assert.Equal(share.Path, (string)mail.UserProperties.Find("zenveliapath").Value);
            Assert.Equal("UploadFiles", (string)mail.UserProperties.Find("zenveliasharetype").Value);
            Assert.Equal(share.Id, (string)mail.UserProperties.Find("zenveliashareid").Value);
            Assert.Equal(share.FileId, (string)mail.UserProperties.Find("zenveliafileid").Value);
        }
    }
}
