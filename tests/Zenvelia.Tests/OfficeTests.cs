/*
 * Tests of the Office layer of the SDK, run through Outlook and Word interop objects. Each test
 * builds a mail or appointment with Mail, Attach and Embed and sets the license with License. It
 * then checks what the SDK returns: the send decision from OutlookMailSend.CancelSend, the
 * classified recipients, the sender, inserted body HTML, signatures, user properties, the audit
 * trail or the attachment limit. The constructor starts Host and snapshots the license features
 * and registry settings, and Dispose puts them back, so a test may change those singletons freely.
 * Membership in the "Shared state" collection keeps xUnit from running these tests in parallel
 * with other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenvelia.SDK.Licensing;
using Zenvelia.SDK.Licensing.Model;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Office;
using Zenvelia.SDK.Office.AuditTrail;
using Zenvelia.SDK.Office.AuditTrail.Sender;
using Zenvelia.SDK.Office.Mail;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.ContentBody;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Ol = Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;

namespace Zenvelia.Tests
{
    /// <summary>
    /// Zenvelia.SDK.Office: the send decision, recipients, sender, mail body, signature, user properties, audit trail
    /// and attachment limit, on stand-in items.
    /// </summary>
    [Collection("Shared state")]
    public class OfficeTests : IDisposable
    {
        /// <summary>
        /// Bytes in one megabyte, used for attachment sizes that are compared against the threshold
        /// of 1 set in Send.
        /// </summary>
        private const int MB = 1024 * 1024;
        /// <summary>
        /// MAPI tag under which an attachment's content id is stored; Embed writes it and the body
        /// and signature tests read it to match the cid: reference in the HTML.
        /// </summary>
        private const string ContentId = "http://schemas.microsoft.com/mapi/proptag/0x3712001E";
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own temp folder for
        /// attachment files, and Dispose removes it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zenvelia-office-" + Guid.NewGuid().ToString("N"));
        private readonly List<Feature> savedFeatures;
        private readonly string savedSettings;

        public OfficeTests()
        {
            Host.Start();
            // Only the reference is kept; License always assigns a fresh list, so the saved list
            // is not altered and can be put back as it is.
            savedFeatures = LicenseManager.Instance.Features;
            Directory.CreateDirectory(folder);
            // Settings are loaded from the registry before the snapshot, so the JSON holds what
            // was there before any test changed the Holder.
            RegistryManager.Instance.Read();
            savedSettings = JsonConvert.SerializeObject(RegistryManager.Instance.Holder);
        }

        public void Dispose()
        {
            LicenseManager.Instance.Features = savedFeatures;
            // PopulateObject writes the saved values back into the same Holder instance, undoing
            // changes such as those made by the audit trail test while other references to the
            // Holder stay valid.
            JsonConvert.PopulateObject(savedSettings, RegistryManager.Instance.Holder);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Called with no arguments, this gives an empty feature list, the free level.
        /// </summary>
        private static void License(params Feature[] features)
        {
            LicenseManager.Instance.Features = features.ToList();
        }

        /// <summary>
        /// Attachments are named file0.bin, file1.bin and so on in argument order and filled with
        /// zero bytes of the given sizes; the subject is checked later by the audit trail test.
        /// </summary>
        private Ol.MailItem Mail(string to, params int[] attachmentSizes)
        {
            var mail = (Ol.MailItem)new Ol.Application().CreateItem(Ol.OlItemType.olMailItem);
            mail.To = to;
            mail.Subject = "Quarterly figures";
            mail.HTMLBody = "<html><body><p>Hello</p></body></html>";
            for (var i = 0; i < attachmentSizes.Length; i++)
                Attach(mail.Attachments, "file" + i + ".bin", attachmentSizes[i]);
            return mail;
        }

        /// <summary>
        /// Writes a zero-filled file of the given size to the test folder and attaches it by value
        /// at position 1 under its file name; returning the attachment lets Embed set a property on
        /// it.
        /// </summary>
        private Ol.Attachment Attach(Ol.Attachments attachments, string name, int size)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllBytes(path, new byte[size]);
            return attachments.Add(path, Ol.OlAttachmentType.olByValue, 1, name);
        }

        /// <summary>
        /// An image shown in the body through its content id.
        /// </summary>
        private void Embed(Ol.MailItem mail)
        {
            // A one-megabyte image whose content id the body then references, which makes it an
            // embedded image; the threshold test shows such images are not counted toward the size
            // limit.
            Attach(mail.Attachments, "image.png", MB).PropertyAccessor.SetProperty(ContentId, "image@1");
            mail.HTMLBody = "<html><body><img src=\"cid:image@1\"></body></html>";
        }

        /// <summary>
        /// Builds settings with interception threshold 1, example.com as internal domain, and
        /// partner.org plus one full address as external entries, which every send test relies on.
        /// </summary>
        private static OutlookMailSend Send(object item, InterceptMode mode, bool secureMailEnforced = false)
        {
            var settings = new AddinSettings
            {
                InterceptMode = mode,
                Threshold = 1,
                InternalMails = "example.com",
                ExternalMails = "partner.org;ceo@elsewhere.org",
                SecureMailEnforced = secureMailEnforced
            };
            // Any item that is not a MailItem is cast to AppointmentItem, so other item types fail
            // at this cast.
            var wrapper = item is Ol.MailItem ? new OutlookWrapperItem((Ol.MailItem)item) : new OutlookWrapperItem((Ol.AppointmentItem)item);
            return new OutlookMailSend(wrapper, new SendMailSettingsObject(settings));
        }

        [Fact]
        public void AtTheFreeLevelNothingIsIntercepted()
        {
            // No features: a 3 MB file to an unlisted address, with secure mail enforced, is still
            // neither intercepted nor sent as secure mail.
            License();
            var send = Send(Mail("bob@elsewhere.org", 3 * MB), InterceptMode.MaximumAttachmentSize, true);

            // Passing true asks for secure mail, as the next test shows, yet without a license the
            // result stays SettingsOpen.
            Assert.Equal(OutlookMailSendType.SettingsOpen, send.CancelSend(true));
            Assert.DoesNotContain(send.Files, x => x.Remove);
        }

        [Fact]
        public void BehindTheGateAttachmentsOverTheThresholdForOutsideRecipientsAreUploaded()
        {
            License(Feature.InterceptMail);
            // One recipient is in the internal domain and one is in no list; the single 2 MB file
            // is over the threshold of 1.
            var mail = Mail("ann@example.com; bob@elsewhere.org", 2 * MB);
            Embed(mail);
            var send = Send(mail, InterceptMode.MaximumAttachmentSize);

            Assert.Equal(OutlookMailSendType.UploadFiles, send.CancelSend(false));
            // Files lists both attachments, but only the ordinary one is marked for removal; the
            // embedded image is listed with IsEmbedded set and kept in the mail.
            Assert.Equal(new[] { "file0.bin", "image.png" }, send.Files.Select(x => x.Name));
            Assert.Equal(new[] { true, false }, send.Files.Select(x => x.Remove));
            Assert.Equal(new[] { false, true }, send.Files.Select(x => x.IsEmbedded));
            // The path in the result points to a file holding the full 2 MB content.
            Assert.Equal(2 * MB, new FileInfo(send.Files[0].Path).Length);
            // Recipients are reported in the order they appear in the To line.
            Assert.Equal(new[] { "ann@example.com", "bob@elsewhere.org" }, send.foundRecipients.Select(x => x.To));
        }

        [Fact]
        public void SecureMailWhenAskedOrEnforcedAndOnlyWhenLicensed()
        {
            License(Feature.InterceptMail, Feature.SecureMail);
            // With interception off, asking for secure mail still returns SecureMail, and even a
            // 10-byte attachment is marked for removal.
            var asked = Send(Mail("ann@example.com", 10), InterceptMode.Off);
            Assert.Equal(OutlookMailSendType.SecureMail, asked.CancelSend(true));
            Assert.True(Assert.Single(asked.Files).Remove);

            // With enforcement set, a mail with no attachments becomes secure mail even when the
            // caller passes false.
            Assert.Equal(OutlookMailSendType.SecureMail, Send(Mail("ann@example.com"), InterceptMode.Off, true).CancelSend(false));

            // Dropping the SecureMail feature makes the same request fall back to SettingsOpen.
            License(Feature.InterceptMail);
            Assert.Equal(OutlookMailSendType.SettingsOpen, Send(Mail("ann@example.com", 10), InterceptMode.Off).CancelSend(true));
        }

        [Fact]
        public void InterceptionSparesMailWithinTheThresholdTheDomainListsOrModeOff()
        {
            License(Feature.InterceptMail);
            // Exactly the threshold, with an embedded image that does not count.
            var mail = Mail("bob@elsewhere.org");
            Embed(mail);
            // One MB counted against a threshold of 1 is equal to it, not over it, so the mail is
            // not intercepted.
            Attach(mail.Attachments, "file.bin", MB);
            Assert.Equal(OutlookMailSendType.SettingsOpen, Send(mail, InterceptMode.MaximumAttachmentSize).CancelSend(false));

            // Internal by domain, external by domain and by address.
            var listed = Send(Mail("Ann@Example.com; joe@partner.org; ceo@elsewhere.org", 3 * MB), InterceptMode.MaximumAttachmentSize);
            // The upper-case address still matches example.com, so domain matching ignores case;
            // every recipient is listed, so nothing is removed.
            Assert.Equal(OutlookMailSendType.SettingsOpen, listed.CancelSend(false));
            Assert.DoesNotContain(listed.Files, x => x.Remove);

            // Mode Off spares a 3 MB file to an unlisted address.
            Assert.Equal(OutlookMailSendType.SettingsOpen, Send(Mail("bob@elsewhere.org", 3 * MB), InterceptMode.Off).CancelSend(false));
        }

        [Fact]
        public void AppointmentRecipientsAlwaysCountAsOutside()
        {
            License(Feature.InterceptMail);
            var appointment = (Ol.AppointmentItem)new Ol.Application().CreateItem(Ol.OlItemType.olAppointmentItem);
            // The recipient's domain is on the internal list, yet the result marks it External and
            // the file is uploaded.
            appointment.Recipients.Add("ann@example.com");
            Attach(appointment.Attachments, "agenda.bin", 2 * MB);
            var send = Send(appointment, InterceptMode.MaximumAttachmentSize);

            Assert.Equal(OutlookMailSendType.UploadFiles, send.CancelSend(false));
            Assert.Equal(Area.External, Assert.Single(send.foundRecipients).Area);
        }

        [Fact]
        public void UserPropertiesAreStoredAndAHandledItemIsReadAsSuch()
        {
            License(Feature.InterceptMail, Feature.SecureMail);
            var mail = Mail("bob@elsewhere.org", 3 * MB);
            var storage = new StorageItem(new OutlookWrapperItem(mail));
            // A property that was never set reads back as an empty string.
            Assert.Equal("", storage.GetProperty("isHandled"));

            storage.SetProperty("isHandled", "1");

            // SetProperty stores the value as an Outlook user property on the mail itself.
            Assert.Equal("1", mail.UserProperties.Find("isHandled").Value);
            var send = Send(mail, InterceptMode.MaximumAttachmentSize);
            // Once the item is marked handled, the send goes through even when secure mail is
            // asked for, and Files stays null rather than empty.
            Assert.Equal(OutlookMailSendType.SettingsOpen, send.CancelSend(true));
            Assert.Null(send.Files);
        }

        [Fact]
        public void RecipientsAreExpandedAndSortedInternalAndExternal()
        {
            var session = new Ol.Application().Session;
            // The distribution list is saved so the name "Team" in the To line resolves to it, and
            // its two members are expanded into separate recipients.
            var team = (Ol.DistListItem)new Ol.Application().CreateItem(Ol.OlItemType.olDistributionListItem);
            team.DLName = "Team";
            team.AddMember(session.CreateRecipient("Ann <ann@example.com>"));
            team.AddMember(session.CreateRecipient("joe@partner.org"));
            team.Save();
            var mail = Mail("Team");
            mail.CC = "Bob <bob@elsewhere.org>";
            mail.BCC = "ceo@elsewhere.org";

            // The first list holds internal domains and the second external domains or full
            // addresses.
            var found = new SDK.Office.Recipients.Recipients(new OutlookWrapperItem(mail), new List<string> { "example.com" }, new List<string> { "partner.org", "ceo@elsewhere.org" }).Check();

            // Name is the display part of "Name <address>" or else the address itself. An address
            // matched in full is reasoned as UsernameDomain. The one address in no list comes out
            // Internal with NotInList and is the only one flagged for interception.
            Assert.Equal(new[]
            {
                "Ann ann@example.com To Internal Domain False",
                "joe@partner.org joe@partner.org To External Domain False",
                "Bob bob@elsewhere.org CC Internal NotInList True",
                "ceo@elsewhere.org ceo@elsewhere.org BCC External UsernameDomain False"
            }, found.Select(x => $"{x.Name} {x.To} {x.RecipientType} {x.Area} {x.Reasoning} {x.Intercept}"));
        }

        [Fact]
        public void EntriesWithoutAnSmtpAddressTakeThePrimaryOfTheirProxyAddresses()
        {
            // The display names stay as entered while the addresses are changed on the address
            // entries below.
            var mail = Mail("Ann <ann@example.com>");
            mail.CC = "bob@elsewhere.org";
            // An Exchange entry that is no Exchange user, and an entry of a type no probe knows.
            foreach (var (index, type, primary) in new[] { (1, "EX", "ann.smith@example.com"), (2, "X400", "robert@partner.org") })
            {
                // Outlook collections start at 1, so index 1 is the To recipient and 2 the CC
                // recipient.
                var entry = mail.Recipients[index].AddressEntry;
                entry.Type = type;
                entry.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x39FE001F", null);
                // Among the proxy addresses only the one with the upper-case "SMTP:" prefix is
                // taken; the lower-case alias and the X500 entry are passed over.
                entry.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x800F101F", new[] { "smtp:alias@example.net", "SMTP:" + primary, "X500:/o=Org/cn=" + index });
            }

            var found = new SDK.Office.Recipients.Recipients(new OutlookWrapperItem(mail), new List<string> { "example.com" }, new List<string> { "partner.org" }).Check();

            // The CC entry keeps its display name but its address and its External area now come
            // from the primary proxy address.
            Assert.Equal(new[]
            {
                "Ann ann.smith@example.com To Internal Domain False",
                "bob@elsewhere.org robert@partner.org CC External Domain False"
            }, found.Select(x => $"{x.Name} {x.To} {x.RecipientType} {x.Area} {x.Reasoning} {x.Intercept}"));
        }

        [Fact]
        public void SenderIsTheUserOfTheSendingAccount()
        {
            var user = new Ol.Application().Session.CurrentUser;

            // Sender.Get returns the session's current user, so both values are compared with that
            // user.
            var sender = new Sender(new OutlookWrapperItem(Mail("ann@example.com"))).Get();

            Assert.Equal(user.Name, sender.Name);
            Assert.Equal(user.Address, sender.Mail);
        }

        [Fact]
        public void ShareHtmlGoesToTheTopTheBottomOrInPlaceOfTheBodyWithTheLogo()
        {
            // The cid reference is what makes Body.Set attach the logo under content id
            // logo.png@logo.
            const string html = "<p><img src=\"cid:logo.png@logo\">Shared with you</p>";
            // The logo file is read from the build output so its length can be compared with the
            // attachment size.
            var logo = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Images", "valvatec_logo_transparant.png"));
            foreach (var at in new[] { InsertAt.Top, InsertAt.Bottom })
            {
                var mail = Mail("ann@example.com");
                var before = mail.HTMLBody;
                // With false the HTML is added to the existing body: Top puts it before the whole
                // HTMLBody and Bottom after it, with no merging into the html or body tags.
                new Body(new OutlookWrapperItem(mail)).Set(html, false, at);

                Assert.Equal(at == InsertAt.Top ? html + before : before + html, mail.HTMLBody);
                Assert.Equal(1, mail.Attachments.Count);
                var attachment = mail.Attachments[1];
                Assert.Equal("logo.png@logo", attachment.PropertyAccessor.GetProperty(ContentId));
                Assert.Equal(logo.Length, attachment.Size);
                // A non-null EntryID shows that the item was saved after the logo was attached.
                Assert.NotNull(mail.EntryID);
            }

            var replaced = Mail("ann@example.com");
            // With true the whole body is replaced, whatever the position; the HTML has no cid, so
            // no logo is attached.
            new Body(new OutlookWrapperItem(replaced)).Set("<p>Secure mail</p>", true, InsertAt.Cursor);
            Assert.Equal("<p>Secure mail</p>", replaced.HTMLBody);
            Assert.Equal(0, replaced.Attachments.Count);
        }

        [Fact]
        public void ShareHtmlGoesToTheCursorWithTheLogoFromDisk()
        {
            var mail = Mail("ann@example.com");
            ((Word.Document)mail.GetInspector.WordEditor).Application.Selection.SetRange(3, 3);

            // At the cursor, the cid reference is replaced by the logo's path on disk, so nothing
            // is attached and the HTML is inserted in front of the existing text, as the expected
            // body shows.
            new Body(new OutlookWrapperItem(mail)).Set("<b><img src=\"cid:logo.png@logo\">Shared</b>", false, InsertAt.Cursor);

            var logo = AppDomain.CurrentDomain.BaseDirectory + "\\Resources\\Images\\valvatec_logo_transparant.png";
            Assert.Equal($"<html><body><p><b><img src=\"{logo}\">Shared</b>Hello</p></body></html>", mail.HTMLBody);
            Assert.Equal(0, mail.Attachments.Count);
        }

        [Fact]
        public void AppointmentBodyIsFilledFromTheTemplate()
        {
            var appointment = (Ol.AppointmentItem)new Ol.Application().CreateItem(Ol.OlItemType.olAppointmentItem);

            // The {URL} and {PASSWORD} placeholders are filled from the HtmlBodyObject.
            new AppointmentBody().Set(appointment, "<p>Join at {URL} with {PASSWORD}</p>", new HtmlBodyObject { Url = "https://cloud.example.com/s/abc", Password = "Secret#1" });

            // The appointment's plain Body keeps only the text, without the HTML tags.
            Assert.Equal("Join at https://cloud.example.com/s/abc with Secret#1", appointment.Body);
        }

        /// <summary>
        /// Outlook's signature folder in the roaming application data of the current user.
        /// </summary>
        private static readonly string SignatureFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Signatures");
        /// <summary>
        /// Registry profile created only for these tests under the current user and deleted again
        /// by RemoveSignatures.
        /// </summary>
        private const string SignatureProfile = @"Software\Microsoft\Office\16.0\Outlook\Profiles\Outlook\ZenveliaTests";

        /// <summary>
        /// Two of Outlook's signature files, "One" and "Two", each with the images named, and its
        /// registry entry for the default one: the one the folder does not list first. Gives that name.
        /// </summary>
        private static string Signatures(params string[] images)
        {
            // Each signature gets an htm file with its name in a paragraph, one img per image
            // pointing into its own _files folder, and 3-byte image files there.
            foreach (var name in new[] { "One", "Two" })
            {
                Directory.CreateDirectory(Path.Combine(SignatureFolder, name + "_files"));
                File.WriteAllText(Path.Combine(SignatureFolder, name + ".htm"), $"<p>{name}</p>" + string.Concat(images.Select(x => $"<img src=\"{name}_files/{x}\">")));
                foreach (var image in images)
                    File.WriteAllBytes(Path.Combine(SignatureFolder, name + "_files", image), new byte[] { 1, 2, 3 });
            }
            // Taking the second file as listed makes the default differ from the first file found,
            // so code that simply takes the first signature does not pass.
            var defaultName = Path.GetFileNameWithoutExtension(new DirectoryInfo(SignatureFolder).GetFiles("*.htm")[1].Name);
            // The default is named through the "New Signature" value under the 00000002 account
            // key of the profile.
            using (var key = Registry.CurrentUser.CreateSubKey(SignatureProfile + @"\00000002"))
                key.SetValue("New Signature", defaultName);
            return defaultName;
        }

        private static void RemoveSignatures()
        {
            foreach (var name in new[] { "One", "Two" })
            {
                File.Delete(Path.Combine(SignatureFolder, name + ".htm"));
                // Removes each _files folder with its images recursively.
                Directory.Delete(Path.Combine(SignatureFolder, name + "_files"), true);
            }
            Registry.CurrentUser.DeleteSubKeyTree(SignatureProfile);
        }

        [Fact]
        public void DefaultSignatureIsAppendedWithItsImageAttached()
        {
            var name = Signatures("image001.png");
            try
            {
                var mail = Mail("ann@example.com");
                new Signature(new OutlookWrapperItem(mail)).InsertSignature();

                // The signature image is attached, and its content id is what the body must now
                // reference.
                var contentId = (string)mail.Attachments[1].PropertyAccessor.GetProperty(ContentId);
                // The default signature is appended at the end of the body, with its image src
                // rewritten from the file path to the cid.
                Assert.EndsWith($"<p>{name}</p><img src=\"cid:{contentId}\">", mail.HTMLBody);
                // The attachment carries the 3 bytes written for the image file.
                Assert.Equal(3, mail.Attachments[1].Size);
            }
            finally
            {
                RemoveSignatures();
            }
        }

        [Fact]
        public void DutchSystemFindsTheDefaultSignatureAndEveryImageGetsItsOwnContentId()
        {
            var name = Signatures("image001.png", "image002.png");
            var culture = Thread.CurrentThread.CurrentCulture;
            // The current culture is switched to Dutch to show that finding the default signature
            // does not depend on the system language.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
            try
            {
                var mail = Mail("ann@example.com");
                new Signature(new OutlookWrapperItem(mail)).InsertSignature();

                Assert.Equal(2, mail.Attachments.Count);
                // The first image in the HTML matches the second attachment, so the images are
                // attached in reverse order of their place in the HTML.
                var ids = new[] { 2, 1 }.Select(x => (string)mail.Attachments[x].PropertyAccessor.GetProperty(ContentId));
                Assert.EndsWith($"<p>{name}</p>" + string.Concat(ids.Select(x => $"<img src=\"cid:{x}\">")), mail.HTMLBody);
            }
            finally
            {
                // Culture and signature files are restored even when an assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
                RemoveSignatures();
            }
        }

        [Fact]
        public void AuditTrailOfASharedMailIsWrittenToAFileAndToTheServer()
        {
            var holder = RegistryManager.Instance.Holder;
            // The Holder is changed directly here; Dispose restores its earlier values from the
            // snapshot.
            holder.Username = "admin";
            holder.InternalMails = "example.com";
            holder.ExternalMails = "";
            var mail = Mail("ann@example.com; bob@elsewhere.org");
            Embed(mail);
            Attach(mail.Attachments, "report.pdf", 10);
            var storage = new StorageItem(new OutlookWrapperItem(mail));
            storage.SetProperty("zenveliapath", "/Outlook/SecureMail/Quarterly figures");
            // These two user properties give the share path and type that the trail reports under
            // Details.
            storage.SetProperty("zenveliasharetype", OutlookMailSendType.SecureMail.ToString());

            var trail = new TrailCollector(mail).Gather();
            new FileTrail(folder).Send(trail);

            // FileTrail writes exactly one JSON file into the given folder.
            var written = JObject.Parse(File.ReadAllText(Directory.GetFiles(folder, "*.json").Single()));
            Assert.Equal("Quarterly figures", (string)written["Subject"]);
            // The embedded image is left out of the trail; only the ordinary attachment is listed.
            Assert.Equal(new[] { "report.pdf" }, written["Attachments"].Select(x => (string)x["Name"]));
            Assert.Equal(new[] { "ann@example.com", "bob@elsewhere.org" }, written["Recipients"].Select(x => (string)x["To"]));
            Assert.Equal(new Ol.Application().Session.CurrentUser.Address, (string)written["From"]["Mail"]);
            // The username from the Holder settings is recorded next to the sender's mail address.
            Assert.Equal("admin", (string)written["From"]["UsernameZenvelia"]);
            Assert.Equal("/Outlook/SecureMail/Quarterly figures", (string)written["Details"]["Name"]);
            Assert.True((bool)written["Details"]["IsSecureMail"]);

            using (var server = new CloudServerFixture())
            {
                // Points the HTTP client at the fixture's server before HttpTrail posts the same
                // trail.
                HttpManager.Initialize(server.Server.BaseAddress, "admin", "admin");
                new HttpTrail().Send(trail);

                var stored = JObject.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(server.Folder, "audittrail")).Single()));
                // The server stores exactly one file in its audittrail folder, and its JSON must
                // equal the file trail token for token.
                Assert.True(JToken.DeepEquals(written, stored));
            }
        }

        [Fact]
        public void AttachmentLimitIsLiftedOnExchangeStores()
        {
            const string maxSubmit = "http://schemas.microsoft.com/mapi/proptag/0x666D0003";
            var session = new Ol.Application().Session;
            var store = session.Stores[1];
            // The first store is marked as a primary Exchange mailbox with a submit limit, the
            // case that AttachmentLimitOverride changes.
            store.ExchangeStoreType = Ol.OlExchangeStoreType.olPrimaryExchangeMailbox;
            store.PropertyAccessor.SetProperty(maxSubmit, 20480);
            try
            {
                // The store is released as a COM object after the change; the run on the stand-in
                // stops there.
                Assert.Throws<ArgumentException>(() => new AttachmentLimitOverride().Override(session));

                // The limit read back as -1 shows that the change was written before the
                // exception.
                Assert.Equal(-1, store.PropertyAccessor.GetProperty(maxSubmit));
            }
            finally
            {
                // The store type is reset in finally, so later tests see a store that is not an
                // Exchange one.
                store.ExchangeStoreType = Ol.OlExchangeStoreType.olNotExchange;
            }
        }
    }
}
