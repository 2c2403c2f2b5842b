/*
 * Drives the older add-in's Data layer end to end against a local cloud server that the fixture
 * starts. The fixture loads the add-in through the host runtime, starts the server in a temporary
 * folder and logs in once. That login fills the process-wide DynamicSettings that every test then
 * reads. Shares are created through ZenveliaApiResult and files are pushed with FileTransfer into
 * the share's folder. Results are checked both through the API and directly in the server's data
 * folder via ServerFolder. The activity tests overwrite the activity JSON under the user's
 * application data and run ActivityManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml.Linq;
using CloudServer;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Outlook;
using Newtonsoft.Json;
using Xunit;
using Zenvelia.Data;

namespace Zenvelia.Tests
{
    /// <summary>
    /// The older add-in (Zenvelia), started as the host starts it and logged in to the server stand-in.
    /// Its views and NextObject hold WPF types, which Mono can't load: what runs through them
    /// (ViewExtend, OutlookMail, the ribbon's inspector set-up) is followed in the code, and the
    /// tests take the Data layer's steps that ViewExtend joins.
    /// </summary>
    public class OldAddinFixture : IDisposable
    {
        /// <summary>
        /// A fresh folder under the temp path for each fixture instance, so server data from one
        /// run never mixes with another; the server keeps its user files beneath it, which
        /// ServerFolder relies on.
        /// </summary>
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "zenvelia-old-" + Guid.NewGuid().ToString("N"));
        public readonly Server Server;
        public readonly OutlookAddInBase AddIn;
        public readonly string Url;

        public OldAddinFixture()
        {
            // Loading runs the add-in's own start-up against a new Outlook Application object
            // before any server exists; the ribbon test reaches the ribbon through this instance.
            AddIn = AddInRuntime.Load(typeof(ThisAddIn), new Application());
            Server = new Server(DataFolder);
            Server.Start();
            // ValidateUrl.Format turns the server's base address into the form the add-in stores,
            // and tests compare settings.Url against this same string.
            Url = ValidateUrl.Format(Server.BaseAddress);
            // This login fills DynamicSettings for every test in the class; if it fails, the
            // assert throws inside the fixture and no test runs.
            Assert.True(new ZenveliaApiResult(Url, "admin", "admin").GetConfiguration().Result);
        }

        public string ServerFolder(string path)
        {
            // Maps a server path onto DataFolder/files/admin/...: '/a/b/' becomes the segments 'a'
            // and 'b', because splitting on '/' with empty entries removed ignores leading,
            // trailing and doubled slashes.
            return Path.Combine(new[] { DataFolder, "files", "admin" }.Concat(path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        public void Dispose()
        {
            // Stops the server only; DataFolder stays on disk.
            Server.Stop();
        }
    }

    public class OldAddinTests : IClassFixture<OldAddinFixture>
    {
        private readonly OldAddinFixture fixture;
        /// <summary>
        /// A reference to the process-wide settings object that the fixture's login fills; a test
        /// that logs in again changes it for every later test.
        /// </summary>
        private readonly DynamicSettings.Properties settings = DynamicSettings.Settings;

        public OldAddinTests(OldAddinFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Minimal ribbon control for calling ribbon callbacks: Id and Tag both carry the given tag
        /// and Context is null, so callbacks can only tell controls apart by tag.
        /// </summary>
        private class Control : IRibbonControl
        {
            public Control(string tag)
            {
                Id = tag;
                Tag = tag;
            }

            public string Id { get; }
            public object Context => null;
            public string Tag { get; }
        }

        /// <summary>
        /// Creates a share named name with the logged-in user's URL, WebDAV path and credentials
        /// and blocks on the task. On success the dictionary holds 'url' and 'path', and the tests
        /// treat an empty dictionary as a refused share. Without arguments the password is null and
        /// the expiration is default(DateTime).
        /// </summary>
        private Dictionary<string, string> Share(string name, NextType type, string password = null, DateTime expiration = default(DateTime))
        {
            return new ZenveliaApiResult(settings.Url, settings.WebDav, settings.Username, settings.Password)
                .CreateShare(name, password, expiration, type).Result;
        }

        private static string NewName()
        {
            // 'share' followed by the first 8 characters of a new GUID, so each test uses a name
            // that no earlier share took.
            return "share" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static string LocalFile(string name, string content)
        {
            // Each file gets its own new temp folder, so two files with the same name never
            // collide; only the file path is returned, and the folder is not removed.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(folder, name), content);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// The upload ViewExtend starts for a file share, into the shared folder.
        /// </summary>
        private FileTransfer Transfer(string name, List<string> files)
        {
            // The target is '{Url}/{WebDav}' followed by pathUploadFiles + name, which is the same
            // folder that Share returns as 'path' for a file share.
            return new FileTransfer(string.Format("{0}/{1}{2}", settings.Url, settings.WebDav, settings.pathUploadFiles + name),
                settings.Username, settings.Password, files);
        }

        [Fact]
        public void StartGivesTheExplorerAndComposeRibbons()
        {
            // The cast fixes which ribbon class the runtime created for the loaded add-in.
            var ribbon = (MainRibbonv2)AddInRuntime.GetRibbon(fixture.AddIn);

            // Only the compose window gets custom markup; its buttons are read in document order,
            // so the tag list below also checks their order.
            var buttons = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Outlook.Mail.Compose")).Descendants()
                .Where(x => x.Name.LocalName == "button").ToList();
            Assert.Equal(new[] { "btShareFiles", "btSharePublicFolder", "btActivity", "btSettings" }, buttons.Select(x => (string)x.Attribute("tag")));
            // Every button routes to the single callback btClick, which must tell the buttons
            // apart by tag.
            Assert.All(buttons, x => Assert.Equal("btClick", (string)x.Attribute("onAction")));
            // The explorer window gets no XML from this ribbon; its buttons come from the designer
            // ribbon checked below.
            Assert.Equal("", ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
            Assert.Equal("Share files", ribbon.GetLabel(new Control("btShareFiles")));
            // After the fixture's login, Activity is disabled and Settings is enabled.
            Assert.False(ribbon.buttonEnabled(new Control("btActivity")));
            Assert.True(ribbon.buttonEnabled(new Control("btSettings")));
            // The first button's image attribute names the image to load; GetImage returns a
            // disposable image, here 32 pixels wide.
            using (var image = ribbon.GetImage((string)buttons[0].Attribute("image")))
            {
                Assert.Equal(32, image.Width);
            }

            // Globals.Ribbons.HomeRibbon, as the add-in's own code reaches it.
            var ribbons = typeof(ThisAddIn).Assembly.GetType("Zenvelia.Globals")
                .GetProperty("Ribbons", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // Globals.Ribbons and its HomeRibbon property are both non-public, so they are read by
            // reflection: Ribbons as a static property, HomeRibbon as an instance property of the
            // returned object.
            var home = (HomeRibbon)ribbons.GetType().GetProperty("HomeRibbon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ribbons);
            Assert.Equal("Microsoft.Outlook.Explorer", home.RibbonType);
            // The designer ribbon adds one group to Outlook's built-in mail tab rather than
            // creating a tab of its own.
            Assert.Equal("TabMail", home.Tabs.Single().ControlId.OfficeId);
            var group = home.Tabs.Single().Groups.Single();
            Assert.Equal("Zenvelia", group.Label);
            Assert.Equal(new[] { "Activity", "Settings" }, group.Items.Cast<Microsoft.Office.Tools.Ribbon.RibbonButton>().Select(x => x.Label));
        }

        [Fact]
        public void ManualLoginReadsTheServerSavesTheSettingsAndMakesTheFolders()
        {
            // Logging in again with the same credentials rewrites every setting, and the asserts
            // below read what this call stored.
            Assert.True(new ZenveliaApiResult(fixture.Url, "admin", "admin").GetConfiguration().Result);

            // After a successful login SetupState is 0.
            Assert.Equal(0, settings.SetupState);
            Assert.Equal(fixture.Url, settings.Url);
            Assert.Equal("admin", settings.UserId);
            Assert.Equal("remote.php/webdav", settings.WebDav);
            // Password and expiry policy values are kept as strings, booleans included as 'True'.
            Assert.Equal("8", settings.DefaultPasswordLength);
            Assert.Equal("True", settings.EnforceSpecialCharacters);
            Assert.Equal("True", settings.DefaultAlways);
            Assert.Equal("7", settings.DefaultDays);
            Assert.Equal("Nextcloud", settings.Name);
            Assert.Equal("#ffffff", settings.TextColor);
            // The logo is the server's theming image URL, built from the base address.
            Assert.Equal(fixture.Server.BaseAddress + "index.php/apps/theming/image/logo", settings.Logo);

            // The settings are also saved as JSON under the user's application data; reading the
            // file back proves the save and not just the in-memory object.
            var saved = JsonConvert.DeserializeObject<DynamicSettings.Properties>(File.ReadAllText(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenveliaOutlook", "settings.json")));
            Assert.Equal(fixture.Url, saved.Url);
            Assert.Equal(0, saved.SetupState);

            // Login also creates the upload and public-share folders, which are checked directly
            // in the server's data folder.
            Assert.True(Directory.Exists(fixture.ServerFolder(settings.pathUploadFiles)));
            Assert.True(Directory.Exists(fixture.ServerFolder(settings.pathPublicShare)));
        }

        [Fact]
        public void WrongLoginKeepsTheWorkingOne()
        {
            // A wrong password returns false instead of throwing.
            Assert.False(new ZenveliaApiResult(fixture.Url, "admin", "wrong").GetConfiguration().Result);

            Assert.Equal(0, settings.SetupState);
            // The failed login leaves the setup state and password from the fixture's login
            // untouched, so later tests still reach the server.
            Assert.Equal("admin", settings.Password);
        }

        [Fact]
        public void ShareFilesUploadsIntoTheSharedFolderAndStoresTheShareInTheMail()
        {
            var name = NewName();
            var share = Share(name, NextType.ShareFiles);

            // The share link contains '/s/', the public-link form the server hands out.
            Assert.Contains("/s/", share["url"]);
            // A file share's path is pathUploadFiles with the name appended directly.
            Assert.Equal(settings.pathUploadFiles + name, share["path"]);

            var events = new List<string>();
            var progress = new List<int>();
            var transfer = Transfer(name, new List<string> { LocalFile("a.txt", "first"), LocalFile("b.txt", "second") });
            // FileDoneProgress fires twice per file, with Visible true when the file starts and
            // false when it is done; CurrentFileId counts from 0 in list order.
            transfer.FileDoneProgress += (o, e) => events.Add(e.CurrentFileId + (e.Visible ? " started" : " done"));
            // FileProgress reports a percentage, and the last report after all files is 100.
            transfer.FileProgress += (o, e) => progress.Add(e.Result);
            // Start runs the whole upload before it returns, so the event lists are complete on
            // the next line.
            transfer.Start();

            Assert.Equal(new[] { "0 started", "0 done", "1 started", "1 done" }, events);
            Assert.Equal(100, progress.Last());
            // The second file's content is read straight from the share's folder on the server.
            Assert.Equal("second", File.ReadAllText(Path.Combine(fixture.ServerFolder(share["path"]), "b.txt")));

            // A new mail from the Outlook object model that receives the share metadata as user
            // properties.
            var mail = (MailItem)new Application().CreateItem(OlItemType.olMailItem);
            foreach (var property in new[] { ("zenveliapath", share["path"]), ("zenveliasharetype", NextType.ShareFiles.ToString()) })
            {
                try
                {
                    // AddProperty writes the named user property; the ArgumentException caught
                    // below comes after the write, so the property is still set.
                    new OutlookMailboxAddon().AddProperty(mail, property.Item1, property.Item2);
                }
                catch (ArgumentException)
                {
                    // The release that follows the save takes COM objects only.
                }
            }
            // Values are read back through Find, and Convert.ToString accepts whatever type Value
            // carries.
            Assert.Equal(share["path"], Convert.ToString((object)mail.UserProperties.Find("zenveliapath").Value));
            Assert.Equal("ShareFiles", Convert.ToString((object)mail.UserProperties.Find("zenveliasharetype").Value));
        }

        [Fact]
        public void SharePublicFolderLinksAFolderUnderThePublicPath()
        {
            var name = NewName();
            // ShareFolder shares go under pathPublicShare, and the folder exists on the server
            // although nothing was uploaded into it.
            var share = Share(name, NextType.ShareFolder);

            Assert.Contains("/s/", share["url"]);
            Assert.Equal(settings.pathPublicShare + name, share["path"]);
            Assert.True(Directory.Exists(fixture.ServerFolder(share["path"])));
        }

        [Fact]
        public void BackgroundSyncAddsThePublicDownloadsToTheActivityFile()
        {
            var name = NewName();
            var share = Share(name, NextType.ShareFiles);
            // One file uploaded by the owner, which gives the share activity that the sync must
            // not count.
            Transfer(name, new List<string> { LocalFile("report.txt", "numbers") }).Start();
            // The activity database that the sync reads and rewrites; the test overwrites it
            // completely, so its earlier content is lost.
            var activityFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ZenveliaOutlook\activity_database.json");
            // As an earlier sync stored the sent mail that carries the share.
            File.WriteAllText(activityFile, JsonConvert.SerializeObject(new[]
            {
                new ActivityObject { mailEntryId = "sent-1", ShareId = share["path"], Type = "ShareFiles", Subject = "Files" }
            }));
            using (var client = new WebClient())
            {
                // Two downloads of the public link; WebClient sends no credentials here.
                client.DownloadData(share["url"]);
                client.DownloadData(share["url"]);
            }

            // Get runs one sync cycle synchronously and writes the entry's count and ModifyTime
            // back into the same file.
            new ActivityManager().Get();

            var stored = JsonConvert.DeserializeObject<List<ActivityObject>>(File.ReadAllText(activityFile)).Single();
            // The two downloads count; the owner's upload into the share does not.
            Assert.Equal(2, stored.activityCount);
            // ModifyTime is set by the sync, and it is accepted within five minutes either side of
            // now.
            Assert.InRange(stored.ModifyTime, DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));
        }

        [Fact]
        public void BackgroundSyncNotifiesOnlyOfActivitySinceTheLastCycle()
        {
            var share = Share(NewName(), NextType.ShareFiles);
            var activityFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ZenveliaOutlook\activity_database.json");
            // The cycles start from a single stored mail whose share has no downloads yet.
            File.WriteAllText(activityFile, JsonConvert.SerializeObject(new[]
            {
                new ActivityObject { mailEntryId = "sent-2", ShareId = share["path"], Type = "ShareFiles", Subject = "Files" }
            }));
            var notices = 0;
            // Each cycle uses a new ActivityManager, so whatever carries over between cycles comes
            // from the activity file and not from the instance.
            Action cycle = () =>
            {
                var manager = new ActivityManager();
                // The eventHandler event is non-public, so its add accessor is fetched by
                // reflection and invoked to subscribe the counter.
                typeof(ActivityManager).GetEvent("eventHandler", BindingFlags.Instance | BindingFlags.NonPublic).GetAddMethod(true)
                    .Invoke(manager, new object[] { new SDK.Support.Notification.NotificationEventHandler((o, e) => notices++) });
                manager.Get();
            };

            // A first cycle with no downloads raises no notice.
            cycle();
            Assert.Equal(0, notices);
            using (var client = new WebClient())
            {
                client.DownloadData(share["url"]);
            }
            // The download happens between cycles: the next cycle picks it up, and the cycle after
            // that finds nothing new.
            cycle();
            cycle();

            // One download: one notice, and a count of one however often it is listed again.
            Assert.Equal(1, notices);
            // The stored count stays at 1 after both cycles, so a cycle does not add the same
            // activity twice.
            Assert.Equal(1, JsonConvert.DeserializeObject<List<ActivityObject>>(File.ReadAllText(activityFile)).Single().activityCount);
        }

        [Fact]
        public void AesGivesANewCipherEachTimeThatDecryptsBack()
        {
            // Encrypting the same text with the same password twice gives different output, and
            // Decrypt with that password still recovers the text.
            var first = AES.Encrypt("secret", "password");

            Assert.NotEqual(first, AES.Encrypt("secret", "password"));
            Assert.Equal("secret", AES.Decrypt(first, "password"));
        }

        [Fact]
        public void SharePasswordAndExpiryFollowTheServerRules()
        {
            // 'abc' breaks all four rules, so Comments lists all four messages, in this order.
            var generated = Data.Password.Generate();
            Assert.True(Data.Password.Validate(generated));
            Assert.False(Data.Password.Validate("abc"));
            Assert.Equal(new[] { "it needs at least 8 characters", "a number", "upper and lower case letters", "a special character" }, Data.Password.Comments);

            // With a valid password and a future date the server creates the share, and the
            // dictionary is non-empty.
            Assert.NotEmpty(Share(NewName(), NextType.ShareFiles, generated, DateTime.Now.AddDays(3)));
            // A date in the past, or a password the server refuses, makes no share.
            Assert.Empty(Share(NewName(), NextType.ShareFiles, generated, DateTime.Now.AddDays(-3)));
            // The server refuses 'password' as a share password, even with no expiration given.
            Assert.Empty(Share(NewName(), NextType.ShareFiles, "password"));
        }

        [Fact]
        public void ShareNameIsFreeOnlyWhenNoFolderHasIt()
        {
            var name = NewName();
            Share(name, NextType.ShareFiles);
            // A WebDav client for the logged-in user, used here only for its name check.
            var webDav = new Data.WebDav(settings.Url, settings.WebDav, settings.Username, settings.Password);

            // ExistingFolder returns true when the name is free: false for the name just used and
            // true for a new one.
            Assert.False(webDav.ExistingFolder(settings.pathUploadFiles + "/", "", name));
            Assert.True(webDav.ExistingFolder(settings.pathUploadFiles + "/", "", NewName()));
        }
    }
}
