/*
 * Integration tests that drive the SDK's networking and licensing classes against a local server
 * started once per test class, building fresh client objects on the process-wide HttpManager.
 * xUnit makes a new instance for every test, so the constructor runs before each one and
 * re-initializes HttpManager with the admin login; a test that points it elsewhere (a closed port,
 * a wrong password, a bare URL) cannot spill into the next. A short random id made per instance
 * goes into every folder, share, room and guest name, so tests sharing the one server never
 * collide. Many tests first build a folder holding one uploaded file through FolderWithFile, then
 * share, list or query it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CloudServer;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenvelia.SDK.Licensing;
using Zenvelia.SDK.Licensing.Model;
using Zenvelia.SDK.Networking;

// HttpManager, LicenseManager and the settings are process-wide: no two test classes run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenvelia.Tests
{
    /// <summary>
    /// One server stand-in on a free loopback port, with its own data folder, for the tests of a class.
    /// </summary>
    public class CloudServerFixture : IDisposable
    {
        /// <summary>
        /// A new GUID folder under the temp path for each fixture, so separate runs and leftovers
        /// never share data; Dispose deletes it recursively.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "zenvelia-server-" + Guid.NewGuid().ToString("N"));
        public readonly Server Server;

        public CloudServerFixture()
        {
            // Started in the constructor, so the server answers before the first test of the
            // class; in Dispose it is stopped before its data folder is deleted.
            Server = new Server(Folder);
            Server.Start();
        }

        public void Dispose()
        {
            Server.Stop();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Together with the assembly attribute that turns off parallel runs, this keeps the static
    /// HttpManager and LicenseManager from being changed by two tests at once.
    /// </summary>
    [Collection("Shared state")]
    public class NetworkingTests : IClassFixture<CloudServerFixture>
    {
        private const string Policy = "Secret#2024x";
        private readonly CloudServerFixture _fixture;
        private readonly string _url;
        /// <summary>
        /// Eight hex characters of a GUID, new for every test; they are appended to names created
        /// on the shared server.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N").Substring(0, 8);

        public NetworkingTests(CloudServerFixture fixture)
        {
            Host.Start();
            _fixture = fixture;
            _url = fixture.Server.BaseAddress;
            // Resets the address and admin login, undoing any Initialize a previous test made.
            HttpManager.Initialize(_url, "admin", "admin");
        }

        /// <summary>
        /// A folder under Zenvelia/ holding one local file uploaded through WebDav; gives its path.
        /// </summary>
        private async Task<string> FolderWithFile(string name)
        {
            var dav = new SDK.Networking.WebDav("admin");
            // Creates the folder and any missing parent before the upload, which needs the folder
            // to exist.
            await dav.ValidateBasePath("Zenvelia/" + name);
            // The same local file is rewritten on each call; its space must survive upload, since
            // the activity test expects the name back as "a b.txt".
            var local = Path.Combine(_fixture.Folder, "a b.txt");
            File.WriteAllText(local, "hello");
            Assert.True((await dav.UploadFile("Zenvelia/" + name, "a b.txt", local)).IsSuccessful);
            return "Zenvelia/" + name;
        }

        [Fact]
        public async Task CapabilitiesAreRead()
        {
            var capabilities = await new OcsApiFunctions().CapabilitiesAsync();

            Assert.Equal(28, capabilities.Version.Major);
            Assert.Equal(8, capabilities.PasswordPolicy.MinLength);
            Assert.True(capabilities.PasswordPolicy.EnforceSpecialCharacters);
            Assert.Equal("#0082c9", capabilities.Theming.Color);
            // The logo is expected as an absolute URL built on the server's own base address, not
            // as a bare path.
            Assert.Equal(_url + "index.php/apps/theming/image/logo", capabilities.Theming.Logo);
            Assert.True(capabilities.Public.Password.Enabled);
            Assert.False(capabilities.Public.Password.Enforced);
            Assert.Equal(7, capabilities.Public.ExpireDate.Days);
            Assert.True(capabilities.Public.ExpireDate.Enabled);
        }

        [Fact]
        public void CurrentUserIsRead()
        {
            var user = new OcsApiFunctions().User();

            Assert.Equal("admin", user.Id);
            Assert.Equal("Admin", user.Displayname);
            Assert.Equal("admin@example.com", user.Email);
            Assert.True(user.Enabled);
        }

        [Fact]
        public async Task UserAsyncGivesBackTheCallerWhileTheServerIsSlow()
        {
            // Port 0 picks a free port; the listener is started but never accepts, so the
            // connection is queued and the request waits without any reply.
            var slow = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            slow.Start();
            try
            {
                HttpManager.Initialize("http://127.0.0.1:" + ((System.Net.IPEndPoint)slow.LocalEndpoint).Port + "/", "admin", "admin");

                // StartNew here gives a task of a task: the outer one finishes as soon as
                // UserAsync hands back its own task, the inner one stays pending while no reply
                // comes.
                var call = Task.Factory.StartNew(() => new OcsApiFunctions().UserAsync());

                // The outer task must finish within five seconds, showing that UserAsync does not
                // block its caller on the network.
                Assert.Same(call, await Task.WhenAny(call, Task.Delay(TimeSpan.FromSeconds(5))));
                // Awaiting the outer task yields the inner one, which is still not completed
                // because the listener never answers.
                Assert.False((await call).IsCompleted);
            }
            finally
            {
                slow.Stop();
            }
        }

        [Fact]
        public async Task ActivityListsAndActivityOfOneFile()
        {
            var folder = await FolderWithFile("activity-" + _id);
            var share = await new OcsApiShares().CreateUploadFilesShareAsync(folder);
            using (var anonymous = new HttpClient())
            {
                // Downloading through the share's public URL without credentials is what produces
                // the public_links activity; activities come newest first, so it leads, followed
                // by the share and the file's creation.
                Assert.True((await anonymous.GetAsync(share.Url + "/download")).IsSuccessStatusCode);
            }

            var ofFolder = await new OcsApiFunctions().ActivityFilterAsync(share.FileId);
            Assert.Equal(new[] { "public_links", "shared", "file_created" }, ofFolder.Select(a => a.Type).Take(3));
            // Compared against local time, so the activity date must have been parsed and
            // converted, not left at its default.
            Assert.True(ofFolder[0].Datetime > DateTime.Now.AddMinutes(-5));

            var all = new OcsApiFunctions().Activities();
            // ObjectName is the full path with a leading slash and the space unescaped.
            var created = all.First(a => a.Type == "file_created" && a.ObjectName == "/" + folder + "/a b.txt");
            // The rich subject holds typed elements; the one of type file is cast to File to read
            // its name.
            var file = (SDK.Networking.Objects.File)created.SubjectRich.Elements.Single(e => e.Type == SDK.Networking.Objects.SubjectRichType.file).Element;
            Assert.Equal("a b.txt", file.Name);
            // With 3 as second argument exactly three come back, and with "asc" the ids rise; ids
            // are strings, parsed so they compare as numbers.
            var paged = await new OcsApiFunctions().Activities(0, 3, "asc");
            Assert.Equal(3, paged.Count);
            Assert.True(int.Parse(paged[0].ActivityId) < int.Parse(paged[2].ActivityId));
        }

        [Fact]
        public void UserIsFoundByMail()
        {
            // A search by mail address gives exactly one match, whose Id is the login name and
            // Name the display name.
            var found = new OcsApiFunctions().SearchUser("alice@example.com");

            Assert.Equal("alice", found.Single().Id);
            Assert.Equal("Alice Example", found.Single().Name);
        }

        [Fact]
        public async Task GuestAccountIsCreatedOnce()
        {
            var mail = "guest-" + _id + "@example.org";

            // The first Create returns true and makes an account whose Id is the mail address; a
            // second Create with the same mail returns false.
            Assert.True(await new RecipientGuest().Create("Guest " + _id, mail));
            Assert.Equal(mail, new OcsApiFunctions().SearchUser(mail).Single().Id);
            Assert.False(await new RecipientGuest().Create("Guest " + _id, mail));
        }

        /// <summary>
        /// Mono 6.8 here never launches a URL handler: Process.Start on a URL fails with "Cannot find
        /// the specified file" even with xdg-open on the PATH, so the login stops before polling.
        /// </summary>
        [Fact(Skip = "Mono cannot open a URL with Process.Start; run where it can")]
        public void BrowserLoginGivesAnAppPassword()
        {
            // The machine's URL handler, here one that only visits the URL.
            var bin = Path.Combine(_fixture.Folder, "bin");
            Directory.CreateDirectory(bin);
            var opener = Path.Combine(bin, "xdg-open");
            // The script fetches its first argument with curl and discards the body.
            File.WriteAllText(opener, "#!/bin/sh\ncurl -s -o /dev/null \"$1\"\n");
            Process.Start("chmod", "+x " + opener).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            // Prepended, so this script is found before any real xdg-open; finally restores the
            // old PATH.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                // Only the URL is given, with no credentials, since the login flow is what
                // supplies them.
                HttpManager.Initialize(_url);
                var login = new OcsApiLogin();
                LoginEventArgs result = null;
                var done = new ManualResetEventSlim();
                login.Login += (s, e) => { result = e; done.Set(); };
                login.Start();

                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal(SuccesEnum.Yes, result.IsSuccess);
                Assert.Equal(_url, result.Url);
                Assert.Equal("admin", result.Username);
                // Re-initialized with the app password from the login; User succeeding with it
                // proves the password works.
                HttpManager.Initialize(result.Url, result.Username, result.Password);
                Assert.Equal("admin", new OcsApiFunctions().User().Id);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public async Task PasswordIsGeneratedAndValidated()
        {
            var shares = new OcsApiShares();
            var generated = await shares.GeneratePassword();

            // A generated password passes the server's own policy check, while "short" is refused
            // with a comment naming the reason.
            Assert.True((await shares.ValidPassword(generated)).Passed);
            var refused = await shares.ValidPassword("short");
            Assert.False(refused.Passed);
            Assert.Contains("too short", refused.Comment);
        }

        [Fact]
        public async Task SharesAreCreatedReadChangedAndDeleted()
        {
            var folder = await FolderWithFile("shares-" + _id);
            var shares = new OcsApiShares();

            // Created with a password and a null date: the returned share has a null Expiration,
            // while GetShare of the same share gives DateTime.MinValue, so the two calls report a
            // missing date differently.
            var upload = await shares.CreateUploadFilesShareAsync(folder, Policy, null);
            Assert.Null(upload.Expiration);
            Assert.Equal(DateTime.MinValue, (await shares.GetShare(upload.Id)).Expiration);

            // An empty password with a date three days ahead; RemoveExpirationDate then brings
            // GetShare back to MinValue.
            var dated = await shares.CreateUploadFilesShareAsync(folder, "", DateTime.Today.AddDays(3));
            Assert.Equal(DateTime.Today.AddDays(3), (await shares.GetShare(dated.Id)).Expiration);
            Assert.True(await shares.RemoveExpirationDate(dated.Id));
            Assert.Equal(DateTime.MinValue, (await shares.GetShare(dated.Id)).Expiration);

            var mail = await shares.CreateUploadFilesShareAsync(folder, "bob@example.org");
            // Path comes back as the folder with a leading slash.
            Assert.Equal("/" + folder, mail.Path);
            var publicFolder = await shares.CreatePublicShareAsync(folder);
            Assert.Equal(DateTime.MinValue, publicFolder.Expiration);
            // Public share URLs sit under the base address followed by index.php/s/.
            Assert.StartsWith(_url + "index.php/s/", publicFolder.Url);

            // After deletion GetShare gives null rather than throwing.
            await new OcsApi(null).DeleteShare(upload.Id);
            Assert.Null(await shares.GetShare(upload.Id));
        }

        [Fact]
        public async Task TalkRoomGetsPasswordAndGuests()
        {
            // The room call takes the server version read from the capabilities.
            var version = (await new OcsApiFunctions().CapabilitiesAsync()).Version;

            var room = await new OcsApiTalk(version).CreateRoom("Room " + _id, Policy, new List<string> { "guest@example.org" });

            // The room and its participants are read straight from the server's JSON through
            // HttpManager.Instance, so the checks do not depend on how the SDK parses rooms.
            var state = JObject.Parse(await (await HttpManager.Instance.GetAsync("ocs/v2.php/apps/spreed/api/v4/room/" + room.Token + "?format=json")).Content.ReadAsStringAsync());
            Assert.True((bool)state["ocs"]["data"]["hasPassword"]);
            var participants = JObject.Parse(await (await HttpManager.Instance.GetAsync("ocs/v2.php/apps/spreed/api/v4/room/" + room.Token + "/participants?format=json")).Content.ReadAsStringAsync());
            Assert.Contains(participants["ocs"]["data"], p => (string)p["actorType"] == "emails" && (string)p["actorId"] == "guest@example.org");
        }

        [Fact]
        public async Task WebDavFoldersAndFiles()
        {
            var dav = new SDK.Networking.WebDav("admin");
            var basePath = "Zenvelia/Uploads/" + _id;
            await dav.ValidateBasePath(basePath);
            // FolderCreate takes a parent path and a name; here it makes the Share folder under
            // the base path.
            Assert.True((await dav.FolderCreate(basePath, "Share")).IsSuccessful);
            var local = Path.Combine(_fixture.Folder, "report 1.txt");
            File.WriteAllText(local, "twelve bytes");
            Assert.True((await dav.UploadFile(basePath + "/Share", "report 1.txt", local)).IsSuccessful);
            // A copy within the same folder under a new name, giving a second file with the same
            // content.
            Assert.True((await dav.CopyFile(basePath + "/Share", "report 1.txt", basePath + "/Share", "copy.txt")).IsSuccessful);
            Assert.True((await dav.FolderCreate(basePath + "/Share", "sub")).IsSuccessful);

            var items = await new WebDavParser("admin").GetItemsParsed(basePath, "Share");
            // Ordered before comparing, so the server's listing order does not matter; the folder
            // itself is not among the items.
            Assert.Equal(new[] { "copy.txt", "report 1.txt", "sub" }, items.Select(i => i.Name).OrderBy(n => n));
            // The text file's MimeType is text/plain, and a folder's is httpd/unix-directory.
            Assert.Equal("text/plain", items.First(i => i.Name == "copy.txt").MimeType);
            Assert.Equal("httpd/unix-directory", items.First(i => i.Name == "sub").MimeType);
            // Each of the three items has its own FileId.
            Assert.Equal(3, items.Select(i => i.FileId).Distinct().Count());

            Assert.True((await dav.Remove(basePath + "/Share", "copy.txt")).IsSuccessful);
            // After the copy is removed only the original file and the sub folder are listed.
            Assert.Equal(2, (await new WebDavParser("admin").GetItemsParsed(basePath, "Share")).Count);
            Assert.Equal("-3", await dav.FolderSpaceInfo(basePath, "Share"));
        }

        [Fact]
        public async Task ServerAppSettingsAreFetched()
        {
            // Template ids are passed as strings; each template has its own settings.
            var general = await ServerAppClient.GetSettingKeyWithValuesForTemplateId("0");
            var theming = await ServerAppClient.GetSettingKeyWithValuesForTemplateId("1");

            Assert.Equal("10", general.Single(v => v.Name == "attachmentsize").Value);
            Assert.Equal("Valvatec", theming.Single(v => v.Name == "VendorName").Value);
            // The key from the first template must not leak into the second.
            Assert.DoesNotContain(theming, v => v.Name == "attachmentsize");
        }

        [Fact]
        public async Task LicenceIsRefusedSoTheLevelIsFree()
        {
            // Status gives null when the licence is refused.
            Assert.Null(await ServerAppLicenseClient.Status());

            // Initialized after the refusal: the level falls back to Free with no features, and
            // the licence still counts as valid.
            LicenseManager.Instance.Initialize("1.0.0");

            Assert.Equal(Level.Free, LicenseManager.Instance.Level);
            Assert.Empty(LicenseManager.Instance.Features);
            Assert.True(LicenseManager.Instance.IsLicenseValid);
        }

        [Fact]
        public async Task WrongLoginRaisesUnauthorizedAndEveryCallFailsSoftly()
        {
            // The share is made while the admin login still works, then the password is switched
            // to a wrong one.
            var folder = await FolderWithFile("refused-" + _id);
            var share = await new OcsApiShares().CreateUploadFilesShareAsync(folder);
            HttpManager.Initialize(_url, "admin", "wrong");
            var unauthorized = 0;
            // HttpManager.Unauthorized is a static event; the finally block removes this handler
            // so it cannot keep counting in later tests.
            UnauthorizedEventHandler count = (s, e) => unauthorized++;
            HttpManager.Unauthorized += count;
            try
            {
                Assert.Null(await new OcsApiShares().GetShare(share.Id));
                Assert.False(await new OcsApiShares().RemoveExpirationDate(share.Id));
                Assert.Null(await new OcsApiShares().CreateUploadFilesShareAsync(folder));
                Assert.Null(await new OcsApiFunctions().SearchUsersAsync("alice"));
                Assert.Empty(await new OcsApiFunctions().ActivityFilterAsync(share.FileId));
                Assert.Empty(await ServerAppClient.GetSettingKeyWithValuesForTemplateId("0"));
                Assert.Null(await ServerAppLicenseClient.Status());
                // Seven calls each got a refusal and raised Unauthorized once, while every call
                // returned null, false or an empty list instead of throwing.
                Assert.Equal(7, unauthorized);
            }
            finally
            {
                HttpManager.Unauthorized -= count;
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LoginThatCannotStartReportsNotValid(bool serverDown)
        {
            var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            closed.Start();
            var closedUrl = "http://127.0.0.1:" + ((System.Net.IPEndPoint)closed.LocalEndpoint).Port + "/";
            // Stopped at once, so the port is free and nothing listens there: the connection is
            // refused.
            closed.Stop();
            // With the server down the address refuses connections; otherwise the server answers,
            // but under a path where nothing is served.
            HttpManager.Initialize(serverDown ? closedUrl : _url + "nowhere/");
            LoginEventArgs result = null;
            var login = new OcsApiLogin();
            var done = new ManualResetEventSlim();
            login.Login += (s, e) => { result = e; done.Set(); };

            login.Start();

            // Either way the Login event must be raised within ten seconds, reporting NotValid and
            // carrying no password.
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(SuccesEnum.NotValid, result.IsSuccess);
            Assert.Null(result.Password);
        }

        [Fact]
        public async Task TalkPasswordRefusedByPolicyGivesNoRoom()
        {
            // A password the server's policy refuses makes CreateRoom give null.
            Assert.Null(await new OcsApiTalk(null).CreateRoom("Weak " + _id, "short"));
        }

        [Fact]
        public async Task ListsFromNoneOneOrManyElements()
        {
            var functions = new OcsApiFunctions();
            // Both guest mails contain the test's id, so a search for the id alone matches exactly
            // two, while "nobody-" in front of it matches none.
            await new OcsApi().CreateGuest("One", "one-" + _id + "@example.org", "");
            await new OcsApi().CreateGuest("Two", "two-" + _id + "@example.org", "");

            Assert.Empty(functions.SearchUser("nobody-" + _id));
            Assert.Equal(2, functions.SearchUser(_id).Count);
            // Activities with int.MaxValue as first argument gives an empty list, not null.
            Assert.Empty(await functions.Activities(int.MaxValue, 10, "asc"));
        }

        [Fact]
        public async Task BasePathKeepsWhatExistsAndMissingFolderListsEmpty()
        {
            var folder = await FolderWithFile("keep-" + _id);

            // The folder already exists with a file in it; only the missing deeper level is added
            // and the file is kept.
            await new SDK.Networking.WebDav("admin").ValidateBasePath(folder + "/deeper");

            var items = await new WebDavParser("admin").GetItemsParsed("Zenvelia", "keep-" + _id);
            Assert.Equal(new[] { "a b.txt", "deeper" }, items.Select(i => i.Name).OrderBy(n => n));
            // Listing a folder that does not exist gives an empty list rather than null or an
            // exception.
            Assert.Empty(await new WebDavParser("admin").GetItemsParsed("Zenvelia", "missing-" + _id));
        }

        [Fact]
        public async Task BasePathOfSeveralNewLevelsIsMadeLevelByLevel()
        {
            // Three levels that do not exist yet, one with a space in its name, are made one after
            // another.
            await new SDK.Networking.WebDav("admin").ValidateBasePath("Zenvelia/levels-" + _id + "/a b/c");

            var items = await new WebDavParser("admin").GetItemsParsed("Zenvelia/levels-" + _id, "a b");
            // The folder with the space was created under that exact name and holds only the last
            // level.
            Assert.Equal("c", items.Single().Name);
        }
    }
}
