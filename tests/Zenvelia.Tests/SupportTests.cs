/*
 * Checks Zenvelia.SDK.Support: the initializer's connect against a local cloud server, settings
 * stored in the registry and filled from server app settings, and the helper jobs for shares,
 * passwords, HTML templates, sizes, locked files and notifications. The settings holder and the
 * server settings cache are process-wide and partly kept in the registry. The constructor
 * snapshots both as JSON, and Dispose copies them back and writes the registry. Server tests start
 * their own server in a random temp folder, optionally with a valvatec.json, then save a login
 * into the holder and initialize HttpManager before calling the code under test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CloudServer;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Newtonsoft.Json;
using Xunit;
using Zenvelia.Outlook;
using Zenvelia.SDK.Licensing;
using Zenvelia.SDK.Licensing.Model;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Networking.Objects.ServerApp;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.ContentBody;
using Zenvelia.SDK.Support.CustomEventArgs;
using Zenvelia.SDK.Support.MimeTranslate;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.Support.Settings.Extensions;

namespace Zenvelia.Tests
{
    /// <summary>
    /// Zenvelia.SDK.Support: the start against the server stand-in, settings in the registry, and the support jobs.
    /// </summary>
    [Collection("Shared state")]
    public class SupportTests : IDisposable
    {
        private readonly string savedSettings;
        private readonly string savedCache;

        /// <summary>
        /// The settings and the server cache are the process's (and the registry's): each test
        /// leaves them as it found them.
        /// </summary>
        public SupportTests()
        {
            Host.Start();
            RegistryManager.Instance.Read();
            savedSettings = JsonConvert.SerializeObject(RegistryManager.Instance.Holder);
            savedCache = JsonConvert.SerializeObject(ZenveliaSettingsCache.Instance);
        }

        public void Dispose()
        {
            JsonConvert.PopulateObject(savedSettings, RegistryManager.Instance.Holder);
            JsonConvert.PopulateObject(savedCache, ZenveliaSettingsCache.Instance);
            RegistryManager.Instance.Write();
        }

        /// <summary>
        /// When valvatecJson is null no valvatec.json is written into the new data folder.
        /// </summary>
        private static Server StartServer(string valvatecJson = null)
        {
            var data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(data);
            if (valvatecJson != null)
                File.WriteAllText(Path.Combine(data, "valvatec.json"), valvatecJson);
            var server = new Server(data);
            server.Start();
            return server;
        }

        /// <summary>
        /// Only fills the in-memory holder, with the user name doubling as the app password;
        /// callers call Write or HttpManager.Initialize themselves.
        /// </summary>
        private static AddinSettings SaveLogin(Server server, string user)
        {
            var holder = RegistryManager.Instance.Holder;
            holder.Url = server.BaseAddress;
            holder.Username = user;
            holder.UserId = user;
            holder.AppPassword = user;
            holder.Status = AddinStatus.LoggedIn;
            return holder;
        }

        [Fact]
        public async Task StartReadsServerPolicyAndStaysAtFreeLevel()
        {
            using (var server = StartServer())
            {
                var holder = SaveLogin(server, "admin");
                // The local path and intercept mode are set before Connect, and the last asserts
                // show that a free-level connect leaves both as they were.
                holder.PathUploadFiles = "Outlook/UploadFiles/";
                holder.InterceptMode = InterceptMode.Off;
                RegistryManager.Instance.Write();
                var cache = ZenveliaSettingsCache.Instance;
                // The cache is set to values that the server's policy overwrites, so the asserts
                // prove that Connect fetched it; ThemingName is a value the free level must keep.
                cache.PasswordMinRequired = 0;
                cache.ExpirationDays = 0;
                cache.ThemingName = "Valvatec";

                // Connect takes the saved server into HttpManager and fills the cache from the
                // server's answer.
                await new AddinInitializer(new Application()).Connect();

                Assert.Equal(server.BaseAddress, HttpManager.Instance.BaseAddress.ToString());
                Assert.Equal(8, cache.PasswordMinRequired);
                Assert.True(cache.PasswordEnforceNumeric && cache.PasswordEnforceLowerUpper && cache.PasswordEnforceSpecial && cache.PasswordEnforceCommon);
                Assert.True(cache.PasswordEnabled);
                Assert.False(cache.PasswordRequired);
                Assert.Equal(7, cache.ExpirationDays);
                Assert.True(cache.ExpirationDaysEnabled);
                // The version comes from the server's capabilities.
                Assert.Equal(28, cache.Version.Major);
                // With no features licensed the level is Free and theming is not applied, which is
                // why the theming name stays.
                Assert.Equal(Level.Free, LicenseManager.Instance.Level);
                Assert.Empty(LicenseManager.Instance.Features);
                Assert.Equal("Valvatec", cache.ThemingName);
                Assert.Equal("Outlook/UploadFiles/", holder.PathUploadFiles);
                Assert.Equal(InterceptMode.Off, holder.InterceptMode);
            }
        }

        [Fact]
        public async Task StartWithoutAReachableServerLogsAndCarriesOn()
        {
            var initializer = new AddinInitializer(new Application());
            // The log length so far, so that only this test's lines are read back later.
            var logged = File.ReadAllText(initializer.logPath).Length;
            var client = HttpManager.Instance;
            // With an empty Url, Connect logs 'no server saved' and leaves HttpManager as it was,
            // which Assert.Same checks.
            RegistryManager.Instance.Holder.Url = "";
            RegistryManager.Instance.Write();
            await initializer.Connect();
            Assert.Same(client, HttpManager.Instance);

            // The server is disposed at the end of the using statement, before Connect runs, so
            // the saved URL points at a stopped server and the capabilities request fails.
            using (var server = StartServer())
                SaveLogin(server, "admin");
            RegistryManager.Instance.Write();
            await initializer.Connect();

            var log = File.ReadAllText(initializer.logPath).Substring(logged);
            Assert.Contains("AddinInitializer: no server saved", log);
            Assert.Contains("AddinInitializer: Error retrieving Zenvelia capabilities!", log);
        }

        [Fact]
        public void SettingsRoundTripThroughTheRegistryWithTheAppPasswordEncrypted()
        {
            // Write stores the holder in HKCU\Software\Zenvelia; Read then replaces the in-memory
            // changes with the stored values.
            var engine = RegistryManager.Instance;
            var holder = engine.Holder;
            holder.Username = "alice";
            holder.AppPassword = "app-secret";
            holder.Threshold = 25;
            holder.SendMode = PasswordSendMode.Separate;
            holder.SecureMailEnforced = true;
            holder.InternalMails = "example.com;corp.example";
            engine.Write();

            holder.AppPassword = "other";
            holder.Threshold = 1;
            holder.SendMode = PasswordSendMode.CurrentMail;
            holder.SecureMailEnforced = false;
            holder.InternalMails = "";
            engine.Read();

            Assert.Equal("app-secret", holder.AppPassword);
            Assert.Equal(25, holder.Threshold);
            Assert.Equal(PasswordSendMode.Separate, holder.SendMode);
            Assert.True(holder.SecureMailEnforced);
            Assert.Equal("example.com;corp.example", holder.InternalMails);
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Zenvelia"))
            {
                // Enums are stored by name, and the app password is kept under 'Password', not
                // under 'AppPassword', and not as plain text.
                Assert.Equal("Separate", key.GetValue("SendMode"));
                Assert.Null(key.GetValue("AppPassword"));
                Assert.DoesNotContain("app-secret", (string)key.GetValue("Password"));
            }
            // The holder's JSON never holds the plain app password either.
            Assert.DoesNotContain("app-secret", JsonConvert.SerializeObject(holder));
        }

        [Fact]
        public async Task BehindTheGateServerAppSettingsAndThemingAreApplied()
        {
            // The server's default valvatec.json with one icon color swapped, so the theming
            // assert can tell that this file was applied.
            var json = File.ReadAllText(Path.Combine(Server.DefaultDataFolder, "valvatec.json"))
                .Replace("\"GeneralIconColor\", \"value\": \"#151c62\"", "\"GeneralIconColor\", \"value\": \"#0a0b0c\"");
            using (var server = StartServer(json))
            {
                var holder = SaveLogin(server, "admin");
                HttpManager.Initialize(holder.Url, holder.Username, holder.AppPassword);
                var capabilities = await new OcsApiFunctions().CapabilitiesAsync();
                // All features are licensed so that the gated settings and theming apply; the
                // finally block sets Features to null whatever happens.
                LicenseManager.Instance.Features = Enum.GetValues(typeof(Feature)).Cast<Feature>().ToList();
                try
                {
                    // With status First the server app settings are applied and written to the
                    // registry, and the Read below proves the write by overwriting 'changed/'.
                    await ZenveliaSettingsCache.ProcessServerAppSettings(AddinStatus.First);
                    await ZenveliaSettingsCache.Theming(capabilities);
                }
                finally
                {
                    LicenseManager.Instance.Features = null;
                }

                holder.PathUploadFiles = "changed/";
                RegistryManager.Instance.Read();
                Assert.Equal("Zenvelia/Uploads/", holder.PathUploadFiles);
                Assert.Equal("Zenvelia/SecureMail/", holder.PathSecureMail);
                Assert.Equal(InterceptMode.Ask, holder.InterceptMode);
                Assert.Equal(PasswordDialog.BeforeSend, holder.PasswordDialog);
                Assert.Equal(10, holder.Threshold);
                Assert.True(holder.DateAddition);
                Assert.Contains("{FILES}", holder.HtmlSnippetUploadFiles);
                var theme = ZenveliaSettingsCache.Instance;
                Assert.Equal("#0a0b0c", theme.AdvancedThemingObject.GeneralIconColor);
                Assert.True(theme.AdvancedThemingObject.AdvancedThemingEnabled);
                Assert.Equal("Nextcloud", theme.ThemingName);
                // These theming values come from the capabilities passed in.
                Assert.Equal("#0082c9", theme.ColorHex);
                Assert.Equal("index.php/apps/theming/image/logo", theme.Logo);
            }
        }

        [Fact]
        public async Task LoggedInFetchKeepsLocalChoicesAndAMissingKeyLeavesSettingsUnsaved()
        {
            using (var server = StartServer())
            {
                var holder = SaveLogin(server, "admin");
                HttpManager.Initialize(holder.Url, holder.Username, holder.AppPassword);
                // The setting keys with their values for template id '0', fetched from the server
                // app.
                var values = await ServerAppClient.GetSettingKeyWithValuesForTemplateId("0");
                holder.DefaultLanguage = "nl";
                holder.DebuggingEnabled = true;

                // With LoggedIn, the language and debugging choices made locally are kept; with
                // First, the server's values replace them.
                RegistryManager.Instance.SetFromServerAppSettings(AddinStatus.LoggedIn, values);
                Assert.Equal("nl", holder.DefaultLanguage);
                Assert.True(holder.DebuggingEnabled);

                RegistryManager.Instance.SetFromServerAppSettings(AddinStatus.First, values);
                Assert.Equal("en", holder.DefaultLanguage);
                Assert.False(holder.DebuggingEnabled);

                // Without 'disablesettings' the apply throws, and Read brings back the stored
                // 'Zenvelia/Uploads/', so the changed path was never persisted.
                values.RemoveAll(v => v.Name == "disablesettings");
                values.First(v => v.Name == "pathuploadfiles").Value = "Elsewhere";
                Assert.ThrowsAny<System.Exception>(() => RegistryManager.Instance.SetFromServerAppSettings(AddinStatus.First, values));
                RegistryManager.Instance.Read();
                Assert.Equal("Zenvelia/Uploads/", holder.PathUploadFiles);
            }
        }

        [Fact]
        public async Task FreeSpaceIsCheckedAgainstTheUsersQuota()
        {
            using (var server = StartServer())
            {
                var holder = SaveLogin(server, "alice");
                HttpManager.Initialize(holder.Url, holder.Username, holder.AppPassword);
                var webDav = new SDK.Networking.WebDav(holder.UserId);
                await webDav.ValidateBasePath("Outlook/UploadFiles/");
                await webDav.FolderCreate("Outlook/UploadFiles/", "Quota");
                var local = Path.GetTempFileName();
                File.WriteAllBytes(local, new byte[600]);
                // The quota that the test takes for this user; the local file is 600 bytes.
                var quota = 1073741824L;

                // Worked numbers: 600 + (quota - 601) = quota - 1 fits, while 600 + (quota - 600)
                // = quota does not, so the check fails once the total reaches the quota.
                var fits = new List<DataObject> { new DataObject(SourceType.LocalFile, local, true), new DataObject(SourceType.ServerFile, "/a.txt", true, quota - 601) };
                var full = new List<DataObject> { new DataObject(SourceType.LocalFile, local, true), new DataObject(SourceType.ServerFile, "/a.txt", true, quota - 600) };

                // A local file's size is read from disk, while a server file takes the size given.
                Assert.Equal(600, fits[0].Size);
                Assert.True(await new FileSpaceAvailable().EnoughSpaceAvailable(fits, "Outlook/UploadFiles/", "Quota"));
                Assert.False(await new FileSpaceAvailable().EnoughSpaceAvailable(full, "Outlook/UploadFiles/", "Quota"));

                // As admin, the same list that failed above fits in a new folder.
                holder.UserId = "admin";
                HttpManager.Initialize(holder.Url, "admin", "admin");
                await new SDK.Networking.WebDav("admin").FolderCreate("", "Unlimited");
                Assert.True(await new FileSpaceAvailable().EnoughSpaceAvailable(full, "", "Unlimited"));
            }
        }

        [Fact]
        public void ShareSettingFromSubjectHasDateFolderNamePasswordAndExpiry()
        {
            var policy = new ZenveliaSettings
            {
                PasswordEnabled = true, PasswordMinRequired = 10, PasswordEnforceNumeric = true,
                PasswordEnforceLowerUpper = true, PasswordEnforceSpecial = true,
                ExpirationDaysEnabled = true, ExpirationDays = 7
            };
            var share = new ShareSetting("Outlook/UploadFiles/", true);
            // Set with a subject gives a date folder under the base path (from the true above).
            // The name is the subject with ':' dropped and '/' turned into a space, plus a
            // bracketed 6-character code. The password and expiry follow the policy.
            share.Set(policy, "Offer: Q3/Q4");

            Assert.Equal($"Outlook/UploadFiles/{DateTime.Now:yyyy-MM-dd}/", share.BasePath);
            Assert.Matches(@"^Offer Q3 Q4 \([a-zA-Z0-9]{6}\)$", share.Name);
            Assert.Equal(10, share.Password.Length);
            Assert.True(Password.Validate(share.Password, 10, true, true, true));
            // The expiry is 7 days from now, checked to within one minute.
            Assert.InRange(share.ExpirationDate.Value, DateTime.Now.AddDays(7).AddMinutes(-1), DateTime.Now.AddDays(7));

            // With false and an empty policy there is no date folder and no password,
            // DateTime.MinValue stands for no expiry, and the name is a bare 6-character code.
            var noPolicy = new ShareSetting("Outlook/", false);
            noPolicy.Set(new ZenveliaSettings());
            Assert.Equal("Outlook/", noPolicy.BasePath);
            Assert.Null(noPolicy.Password);
            Assert.Equal(DateTime.MinValue, noPolicy.ExpirationDate);
            Assert.Matches(@"^[a-zA-Z0-9]{6}$", noPolicy.Name);
        }

        [Fact]
        public void PasswordIsGeneratedAndValidatedAgainstThePolicy()
        {
            // With all three flags on, the password has the given length and a digit, an
            // upper-case letter, a lower-case letter and a character from the special set below.
            var password = Password.Generate(12, true, true, true);
            Assert.Equal(12, password.Length);
            Assert.Contains(password, char.IsDigit);
            Assert.Contains(password, char.IsUpper);
            Assert.Contains(password, char.IsLower);
            Assert.Contains(password, c => "!@#$%^*-+=~?".IndexOf(c) >= 0);
            Assert.True(Password.Validate(password, 12, true, true, true));
            // A passing check leaves Comments empty, and a failing one fills it again.
            Assert.Empty(Password.Comments);

            Assert.False(Password.Validate("short1A!", 12, true, true, true));
            Assert.Equal(4, Password.Comments.Count);
            // 'longenoughpassword' has enough length but lacks a digit, an upper-case letter and a
            // special character, which gives 3 comments; with all flags off it passes.
            Assert.False(Password.Validate("longenoughpassword", 8, true, true, true));
            Assert.Equal(3, Password.Comments.Count);
            Assert.True(Password.Validate("longenoughpassword", 8, false, false, false));
        }

        [Fact]
        public void HtmlTemplateIsFilledWithEveryPlaceholder()
        {
            // Named and numbered placeholders share one template; {0} to {3} take Url, Password,
            // ExpirationDate and Files, so '{0}{1}{2}{3}' becomes 'upex'.
            var named = "{URL}|{PASSWORD}|{EXPIRATIONDATE}|{RECIPIENTS}|{FROM}|{SUBJECT}|{FILES}|{CURRENTDATE}|{CURRENTTIME}|{0}{1}{2}{3}";
            var html = new HtmlBody().Create(named, new HtmlBodyObject
            {
                Url = "u", Password = "p", ExpirationDate = "e", Recipients = "r", From = "f", Subject = "s", Files = "x"
            });
            // CURRENTDATE uses the short date format; CURRENTTIME changes from run to run, so only
            // the text around it is checked.
            Assert.StartsWith($"u|p|e|r|f|s|x|{DateTime.Now.ToShortDateString()}|", html);
            Assert.EndsWith("|upex", html);
            Assert.DoesNotContain("{", html);

            // The numbered overload URL-decodes the password ('a%21b' becomes 'a!b'), writes 'No
            // expiration date' for null and lists files by name inside a <ul>.
            var numbered = new HtmlBody().Create("{0};{1};{2};{3}", "http://s/x", "a%21b", null, new List<string> { "/tmp/a.txt", "C:/b.pdf" });
            Assert.Equal("http://s/x;a!b;No expiration date;<ul><li>a.txt</li><li>b.pdf</li></ul>", numbered);
            // An empty password gives 'No password required', DateTime.MinValue counts as no
            // expiry, and with no file list {3} is empty.
            Assert.Equal("http://s/x;No password required;No expiration date;",
                new HtmlBody().Create("{0};{1};{2};{3}", "http://s/x", "", DateTime.MinValue));
        }

        [Fact]
        public void FolderNamesComeFromTheSubjectOrAreGenerated()
        {
            // FromSubject appends a bracketed 6-character code; FromDefault makes 6 characters
            // with at least one lower-case letter, one upper-case letter and one digit.
            Assert.Matches(@"^Report \([a-zA-Z0-9]{6}\)$", FolderNaming.FromSubject("Report"));
            Assert.Matches(@"^(?=.*[a-z])(?=.*[A-Z])(?=.*[0-9])[a-zA-Z0-9]{6}$", FolderNaming.FromDefault());
        }

        [Fact]
        public void FileSizeIsShownInTheNearestUnit()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The invariant culture fixes '.' as the decimal separator, and the finally block
            // restores the thread's culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // 1536/1024 = 1.5 KB and 600/1024 rounds to 0.6 KB, while 500 stays in bytes; null
                // gives an empty string.
                Assert.Equal("1.5 KB", FileSizeBeautified.FormatSize(1536));
                Assert.Equal("0.6 KB", FileSizeBeautified.FormatSize(600));
                Assert.Equal("500.0 Bytes", FileSizeBeautified.FormatSize(500));
                Assert.Equal("", FileSizeBeautified.FormatSize(null));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MimeTypeMapsToIconName()
        {
            Assert.Equal("package-x-generic", ImageTranslation.Get("application/zip"));
            // The lookup is case-sensitive, so a differently cased type falls back to 'file'.
            Assert.Equal("file", ImageTranslation.Get("Application/Zip"));
        }

        [Fact]
        public void IgnoringALockedFileUploadsAnExactTempCopy()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var local = Path.Combine(folder, Path.GetRandomFileName() + ".png");
            // Fixed bytes that include values above 0x7F, so any text re-encoding of the copy
            // would change them.
            var bytes = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0xFF, 0xFE, 0x80, 0xC3 };
            File.WriteAllBytes(local, bytes);
            var check = new FileLockCheck(new List<DataObject> { new DataObject(SourceType.LocalFile, local, true) }, "{0}", "{0}");
            // A WinForms timer clicks any 'Ignore' button every 200 ms, answering the locked-file
            // prompt that CheckFiles shows while the stream below holds the file open.
            using (var ignore = new System.Windows.Forms.Timer { Interval = 200 })
            using (new FileStream(local, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                ignore.Tick += (sender, e) => System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                    .SelectMany(f => f.Controls.OfType<System.Windows.Forms.Button>()).Where(b => b.Text == "Ignore").ToList().ForEach(b => b.PerformClick());
                ignore.Start();
                // With Ignore chosen, CheckFiles succeeds and replaces the file's path with a temp
                // copy.
                Assert.True(check.CheckFiles());
            }
            var copy = check.Files.Single().Path;
            Assert.NotEqual(local, copy);
            // The copy holds exactly the same bytes as the locked file.
            Assert.Equal(bytes, File.ReadAllBytes(copy));
            File.Delete(copy);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NotificationBalloonStaysUpAfterSend()
        {
            // Send shows the balloon as an open, visible form, and the test closes it so that
            // later tests find no stray forms.
            new Notification.NotificationEventArgs("Zenvelia Outlook", "Copied the share password to the clipboard.").Send();
            var balloons = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Visible).ToList();
            Assert.NotEmpty(balloons);
            balloons.ForEach(f => f.Close());
        }

        [Fact]
        public void SendSettingsSnapshotFollowsTheEnforcedFlags()
        {
            // InternalMails is split on ';', an unset ExternalMails gives one empty entry, and
            // GuestAccountsEnforced turns guest accounts on.
            var settings = new AddinSettings { InternalMails = "a.com;b.com", GuestAccountsEnforced = true, SecureMailEnabled = true };
            var snapshot = new SendMailSettingsObject(settings);
            Assert.Equal(new[] { "a.com", "b.com" }, snapshot.InternalMails);
            Assert.Equal(new[] { "" }, snapshot.ExternalMails);
            Assert.True(snapshot.GuestAccountsEnabled);
            Assert.True(snapshot.SecureMailEnabled);
            settings.SecureMailEnabled = false;
            settings.SecureMailEnforced = true;
            // SecureMailEnforced turns secure mail on even while SecureMailEnabled is false.
            Assert.True(new SendMailSettingsObject(settings).SecureMailEnabled);
        }
    }

    public class SupportEventTests
    {
        [Fact]
        public async Task ConnectionEventsAreThrottledToOneAPause()
        {
            // Of the three events raised in quick succession, only the first reaches the
            // subscriber at once.
            var events = new ZenveliaEvents();
            var received = new List<object>();
            events.ConnectionEvent += (sender, e) => { lock (received) received.Add(sender); };

            events.RaiseConnectionEvent(this, new ConnectionEventArg { MessageSubject = "first" });
            events.RaiseConnectionEvent(this, new ConnectionEventArg { MessageSubject = "second" });
            events.RaiseConnectionEvent(this, new ConnectionEventArg { MessageSubject = "third" });
            Assert.Equal(new object[] { this }, received);

            // After waiting 11 seconds, exactly one more event has arrived, with a null sender.
            await Task.Delay(11000);
            lock (received)
                Assert.Equal(new object[] { this, null }, received);

            // With OpenMessageBox true, raising adds nothing to the received list.
            events.OpenMessageBox = true;
            events.RaiseConnectionEvent(this, new ConnectionEventArg());
            lock (received)
                Assert.Equal(2, received.Count);
        }
    }
}
