/*
 * Tests of the UI helpers against the cloud server fixture: icon and logo bitmaps, task pane
 * colours, and uploads through FilesManager. The image and colour tests read from the shared
 * settings cache and licence manager. They save what they change in a tuple and restore it in
 * finally, so later tests see the original state. The upload tests write local files into the
 * fixture folder, create a share folder over WebDAV, run FilesManager, and then check the progress
 * events, the per-file status, and the bytes stored on the server side.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using Zenvelia.SDK.Licensing;
using Zenvelia.SDK.Licensing.Model;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Networking.Objects.ServerApp;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings.Extensions;
using Zenvelia.SDK.UI;
using Zenvelia.SDK.UI.FileTransfer;

namespace Zenvelia.Tests
{
    /// <summary>
    /// What of the UI part runs under Mono: the colours, icons and logo of the ribbon and the task
    /// pane, and the uploads behind the upload dialog. Theme and licence are process-wide, so each
    /// test that changes them puts them back.
    /// </summary>
    public class UITests : IClassFixture<CloudServerFixture>
    {
        private readonly CloudServerFixture _fixture;
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own eight hex-digit
        /// suffix and its share folders never collide with those left by earlier tests.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N").Substring(0, 8);

        public UITests(CloudServerFixture fixture)
        {
            _fixture = fixture;
            // This runs before every test, pointing the HTTP layer at the fixture's server with
            // the same account the WebDAV and upload calls use.
            HttpManager.Initialize(fixture.Server.BaseAddress, "admin", "admin");
        }

        [Fact]
        public void RibbonIconsAreDrawnInTheIconColourOnWhite()
        {
            // The expected colour comes from the current theming object, so this test holds for
            // whatever theme the cache was loaded with.
            var iconColour = ColorTranslator.FromHtml(ZenveliaSettingsCache.Instance.AdvancedThemingObject.GeneralIconColor);
            foreach (var icon in new[] { UISupport.CreateUploadFiles(), UISupport.CreatePublicShare(), UISupport.CreateSettings() })
            {
                Assert.Equal(new Size(32, 32), icon.Size);
                // The centre pixel lies on the glyph, while the pixel at (1, 1) lies in the margin
                // that must stay white.
                Assert.Equal(iconColour.ToArgb(), icon.GetPixel(16, 16).ToArgb());
                Assert.Equal(Color.White.ToArgb(), icon.GetPixel(1, 1).ToArgb());
            }
            // Rendered once, then served from the cache.
            Assert.Same(UISupport.CreateSettings(), UISupport.CreateSettings());
        }

        [Fact]
        public void IconsAreDrawnWithoutAnAdvancedThemingObject()
        {
            var settings = ZenveliaSettingsCache.Instance;
            var saved = settings.AdvancedThemingObject;
            try
            {
                // A null theming object is the case under test; the bitmap must still be 32 by 32
                // on a white background.
                settings.AdvancedThemingObject = null;
                var icon = UISupport.CreateValvatecBitmap();
                Assert.Equal(new Size(32, 32), icon.Size);
                Assert.Equal(Color.White.ToArgb(), icon.GetPixel(1, 1).ToArgb());
            }
            finally
            {
                settings.AdvancedThemingObject = saved;
            }
        }

        [Fact]
        public void TaskPaneColoursFollowTheThemeAndAdvancedThemingBehindItsGate()
        {
            var settings = ZenveliaSettingsCache.Instance;
            var baseTheme = ColorTranslator.FromHtml(settings.ColorHex);
            Assert.Equal(baseTheme, UISupport.CreateSecureMailBackgroundColor());
            Assert.Equal(ColorTranslator.FromHtml(settings.ColorTextHex), UISupport.CreateSecureMailTextColor());
            Assert.Equal(ControlPaint.Light(baseTheme, 1.7f), UISupport.CreatePrimaryRibbonColor(1.7f));

            // These are the two process-wide values this test changes; the tuple is assigned back
            // in finally even when an assert fails.
            var saved = (settings.AdvancedThemingObject, LicenseManager.Instance.Features);
            try
            {
                var values = new List<SettingGroupValue>
                {
                    new SettingGroupValue { Name = "AdvancedThemingEnabled", Value = "true" },
                    new SettingGroupValue { Name = "TaskpaneSecureMailColor", Value = "#112233" },
                    new SettingGroupValue { Name = "TaskpaneSecureMailFontColor", Value = "#445566" },
                    new SettingGroupValue { Name = "TaskpaneActivityTrackerColor", Value = "#778899" },
                };

                // Not licensed: the server's theming is not applied.
                LicenseManager.Instance.Features = new List<Feature>();
                // A fresh theming object keeps earlier server values from leaking in, so the first
                // assert only sees the effect of the missing licence.
                settings.AdvancedThemingObject = new AdvancedThemingObject();
                settings.AdvancedThemingObject.SetFromServerAppSettings(values);
                Assert.Equal(baseTheme, UISupport.CreateSecureMailBackgroundColor());

                LicenseManager.Instance.Features = new List<Feature> { Feature.AdvancedTheming };
                // The values are applied again after the feature is granted, and the next asserts
                // depend on that order: licence first, then apply.
                settings.AdvancedThemingObject.SetFromServerAppSettings(values);
                Assert.Equal(ColorTranslator.FromHtml("#112233"), UISupport.CreateSecureMailBackgroundColor());
                Assert.Equal(ColorTranslator.FromHtml("#445566"), UISupport.CreateSecureMailTextColor());
                // The configured colour as it is: the lighten factor applies to the base theme only.
                Assert.Equal(ColorTranslator.FromHtml("#778899"), UISupport.CreatePrimaryRibbonColor(1.7f));
            }
            finally
            {
                (settings.AdvancedThemingObject, LicenseManager.Instance.Features) = saved;
            }
        }

        [Fact]
        public async Task TaskPaneLogoIsReadFromDiskThenFromTheServerWhenThemingIsLicensed()
        {
            var settings = ZenveliaSettingsCache.Instance;
            // Free level: the logos shipped beside the add-in, a PNG icon and an SVG logo.
            Assert.Equal(new Size(32, 32), (await new LogoConverter().GenericLogoControlWinForms(true)).Size);
            Assert.Equal(new Size(32, 32), (await new LogoConverter().GenericLogoControlWinForms(false)).Size);

            // Everything the theming call below may overwrite is captured here, together with the
            // licence features.
            var saved = (settings.Logo, settings.LogoIcon, settings.ThemingName, settings.ColorHex, settings.ColorTextHex, settings.ColorElementHex, LicenseManager.Instance.Features);
            try
            {
                LicenseManager.Instance.Features = new List<Feature> { Feature.Theming };
                // The capabilities come from the fixture server, so the logo URL now names the
                // server rather than the files shipped beside the add-in.
                await ZenveliaSettingsCache.Theming(await new OcsApiFunctions().CapabilitiesAsync());
                Assert.False(settings.LogoIcon.StartsWith("file://"));

                // The reference image is the file the fixture serves. Matching size and centre
                // pixel shows the logo was downloaded and decoded rather than taken from disk.
                var served = new Bitmap(Path.Combine(_fixture.Folder, "logo.png"));
                var logo = (Bitmap)await new LogoConverter().GenericLogoControlWinForms(true);
                Assert.Equal(served.Size, logo.Size);
                Assert.Equal(served.GetPixel(served.Width / 2, served.Height / 2), logo.GetPixel(logo.Width / 2, logo.Height / 2));
            }
            finally
            {
                (settings.Logo, settings.LogoIcon, settings.ThemingName, settings.ColorHex, settings.ColorTextHex, settings.ColorElementHex, LicenseManager.Instance.Features) = saved;
            }
        }

        /// <summary>
        /// Local files of 100, 200 and 300 bytes, and the share folder made as the upload dialog
        /// makes it; gives the folder's path.
        /// </summary>
        private async Task<(string folder, List<string> files)> ShareFolderWithFiles(string name)
        {
            // Each file holds `size` copies of 'x', so its byte length equals the number in its
            // name; the progress percentages in the tests depend on that.
            var files = new[] { 100, 200, 300 }.Select(size =>
            {
                var path = Path.Combine(_fixture.Folder, name + "-" + size + ".txt");
                File.WriteAllText(path, new string('x', size));
                return path;
            }).ToList();

            var webdav = new SDK.Networking.WebDav("admin");
            // The base path is validated before the folder is created inside it.
            await webdav.ValidateBasePath("Outlook/UploadFiles/");
            await webdav.FolderCreate("Outlook/UploadFiles/", name);
            return ("Outlook/UploadFiles/" + name, files);
        }

        [Fact]
        public async Task FilesManagerUploadsEveryFileWithProgress()
        {
            var (folder, files) = await ShareFolderWithFiles("all-" + _id);
            var manager = new FilesManager("admin", folder, files);
            var progress = new List<int>();
            manager.FilesProgress += (s, e) => progress.Add(e.Percentage());

            // The token comes from a source that is never cancelled, so all three files should
            // reach Done.
            await manager.Start(new CancellationTokenSource().Token);

            // The three files total 600 bytes. After the first file, 100/600 gives 16 after
            // truncation. After the second, 300/600 gives 50. After the third, 100.
            Assert.Equal(new[] { 16, 50, 100 }, progress);
            Assert.All(manager.managerList, x => Assert.Equal(FileUploadStatus.Done, x.Status));
            // The fixture keeps uploaded files under its folder in files/<user>/<share path>,
            // which lets the test compare contents byte for byte.
            var stored = Path.Combine(_fixture.Folder, "files", "admin", folder);
            Assert.Equal(files.Select(x => File.ReadAllText(x)), files.Select(x => File.ReadAllText(Path.Combine(stored, Path.GetFileName(x)))));

            // Server files only: nothing to upload, one event at 100, so the dialog goes on to share.
            var empty = new FilesManager("admin", folder, new List<string>());
            progress.Clear();
            empty.FilesProgress += (s, e) => progress.Add(e.Percentage());
            await empty.Start(CancellationToken.None);
            Assert.Equal(new[] { 100 }, progress);
        }

        [Fact]
        public async Task FilesManagerCancelAndFailureEndFilesAsCancelled()
        {
            var (folder, files) = await ShareFolderWithFiles("cancel-" + _id);
            var manager = new FilesManager("admin", folder, files);
            var cancel = new CancellationTokenSource();
            var progress = new List<int>();
            manager.FilesProgress += (s, e) =>
            {
                progress.Add(e.Percentage());
                // Cancelling inside the first progress event stops the transfer after the first
                // file has finished.
                cancel.Cancel();
            };

            // Start returns normally after cancellation; the outcome shows only in the statuses
            // and events.
            await manager.Start(cancel.Token);

            // Every file still reports its end, so the dialog learns the transfer was cancelled.
            Assert.Equal(new[] { 16, 16, 16 }, progress);
            // The first file had completed before the token was cancelled, so it stays Done while
            // the other two end Cancelled.
            Assert.Equal(new[] { FileUploadStatus.Done, FileUploadStatus.Cancelled, FileUploadStatus.Cancelled }, manager.managerList.Select(x => x.Status).ToArray());
            // Only the first file appears in the share folder listing, showing that cancelled
            // files were never stored.
            Assert.Single(await new WebDavParser("admin").GetItemsParsed("Outlook/UploadFiles/", "cancel-" + _id));

            // Into a folder that does not exist the PUTs fail, and those files end Cancelled too.
            var failing = new FilesManager("admin", "Outlook/Missing-" + _id + "/x", files);
            await failing.Start(CancellationToken.None);
            Assert.All(failing.managerList, x => Assert.Equal(FileUploadStatus.Cancelled, x.Status));
        }
    }
}
