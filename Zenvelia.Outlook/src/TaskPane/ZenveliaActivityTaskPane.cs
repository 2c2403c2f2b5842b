/*
 * Shows a strip for one Outlook mail with the stored share's expiration, whether public-link
 * activity was found, and a menu to view or unshare the share. The constructor copies the mail's
 * stored properties into strings, releases the mail, styles the controls and starts AddControl.
 * AddControl builds the activity object, awaits GetShare to fill AvailableUntil and the date
 * label, and then attaches the menu. GetShare starts GetActivity, which merges the activity of the
 * shared file id and of each non-folder item under the stored path into _activityObject. Its
 * LastActivity sets the check state, and cbDownloaded_Paint draws that state. The async void steps
 * are not awaited, so labels, menu and check state change after the constructor has returned.
 */
using Newtonsoft.Json;
using Zenvelia.SDK.Logging;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Networking.Objects;
using Zenvelia.SDK.Office.Mail;
using Zenvelia.SDK.Office.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI;
using Zenvelia.SDK.UI.Content.Language;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Licensing;

namespace Zenvelia.Outlook.TaskPane
{
    public class ZenveliaActivityTaskPane : UserControl
    {
        private MailItem _currentMail;
        private ActivityMailStorageItemConvert _convert;

        /// <summary>
        /// Filled from the mail's stored properties in the constructor: _privateUrl is the path
        /// that GetActivity splits and ViewClick opens, _shareid selects the share for GetShare and
        /// Unshare, and an empty _fileid skips the activity lookup.
        /// </summary>
        private string _privateUrl = "";
        private string _shareType = "";
        private string _activities = "";
        private string _shareid = "";
        private string _fileid = "";

        /// <summary>
        /// Created by ActivityParse and then changed in place by GetShare and
        /// GetActivitiesByFileId. It is set before the menu exists, so the menu handlers can rely
        /// on it.
        /// </summary>
        private TaskPaneActivityObject _activityObject;
        /// <summary>
        /// Field initialisers run before the constructor body, so RegistryManager.Instance.Holder
        /// must already be populated when the pane is created.
        /// </summary>
        private WebDavParser webDavParser = new WebDavParser(RegistryManager.Instance.Holder.UserId);
        private OcsApiFunctions apiFunctions = new OcsApiFunctions();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableSecureMailboxToggle;
        private System.Windows.Forms.Label lblValidUntil;
        private System.Windows.Forms.PictureBox pbLogo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblActions;
        private System.Windows.Forms.Label lblValidUntilDate;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label lblOpened;
        private System.Windows.Forms.CheckBox cbDownloaded;
        private System.Windows.Forms.Label lblDots;
        private System.Windows.Forms.Panel panelOptions;
		
        /// <summary>
        /// InitializeComponent must run before Styling and SetLicensingConditions, because both set
        /// properties on the controls it creates.
        /// </summary>
        public ZenveliaActivityTaskPane(MailItem currentMail)
        {
            _currentMail = currentMail;
            InitializeComponent();
            Styling();
            _convert = new ActivityMailStorageItemConvert(RegistryManager.Instance.Holder.Username, RegistryManager.Instance.Holder.Url);

            using (var item = new StorageItem(currentMail))
            {
                _privateUrl = item.GetProperty("zenveliapath").ToString();
                _shareType = item.GetProperty("zenveliasharetype").ToString();
                _activities = item.GetProperty("zenveliaactivityid").ToString();
                _shareid = item.GetProperty("zenveliashareid").ToString();
                _fileid = item.GetProperty("zenveliafileid").ToString();
            }

            // All the values the pane needs are copied into strings above, and nothing after this
            // line reads the mail item.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(currentMail);

            // AddControl is async void, so the constructor returns and the licence states apply
            // before any share or activity request finishes.
            AddControl();
            SetLicensingConditions();
        }

        /// <summary>
        /// The licence state is read once, at construction; a later change to it is not reflected
        /// until a new pane is built.
        /// </summary>
        private void SetLicensingConditions()
        {
            // Without a valid licence these labels are shown disabled.
            lblOpened.Enabled = LicenseManager.Instance.IsLicenseValid;
            lblActions.Enabled = LicenseManager.Instance.IsLicenseValid;
            lblValidUntil.Enabled = LicenseManager.Instance.IsLicenseValid;
        }

        private async void Styling()
        {
            BackColor = UISupport.CreateSecureMailBackgroundColor();

            // The background colour above is set synchronously inside the constructor, while the
            // label colours below wait until the logo task completes.
            pbLogo.Image = await new LogoConverter().GenericLogoControlWinForms(true);

            lblDots.ForeColor = UISupport.CreateSecureMailTextColor();
            lblActions.ForeColor = UISupport.CreateSecureMailTextColor();
            lblOpened.ForeColor = UISupport.CreateSecureMailTextColor();
            lblValidUntil.ForeColor = UISupport.CreateSecureMailTextColor();
            lblValidUntilDate.ForeColor = UISupport.CreateSecureMailTextColor();

            // Runs only once the logo has loaded, so the designer texts show until then.
            lblOpened.Text = OperationTranslations.Opened;
            lblActions.Text = OperationTranslations.Actions;
            lblValidUntil.Text = OperationTranslations.ValidUntil;
        }

        private async void AddControl()
        {
            // ActivityParse always returns a new object, so the block below runs every time.
            _activityObject = await ActivityParse();

            if (_activityObject != null)
            {
                // Awaited before the menu is built, so AvailableUntil already holds the server's
                // expiration when the Unshare entry is decided.
                await GetShare(_activityObject.ShareId);
                // The menu is attached only after the share lookup. A click before then finds
                // ContextMenu null, and panelOptions_MouseUp shows nothing.
                var tempMenu = new ContextMenu();

                tempMenu.MenuItems.Add(new MenuItem(OperationTranslations.View, ViewClick));

                if (_activityObject.IsCurrentConnection)
                {
                    // A share that never expires (DateTime.MinValue) or is still valid can be
                    // unshared; a null AvailableUntil, left by a missing share, omits the entry.
                    if (_activityObject.AvailableUntil == DateTime.MinValue || _activityObject.AvailableUntil > DateTime.Now)
                        tempMenu.MenuItems.Add(new MenuItem(OperationTranslations.Unshare, UnshareClick));
                }
                else
                    panelOptions.Enabled = false;

                panelOptions.ContextMenu = tempMenu;
            }
        }

        /// <summary>
        /// Hands the URL to the shell with the stored path escaped, for example "/a/b c" becomes
        /// dir=%2Fa%2Fb%20c. The configured Url is concatenated directly, so it must end with '/'.
        /// </summary>
        private async void ViewClick(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(RegistryManager.Instance.Holder.Url + "index.php/apps/files/?dir=" + Uri.EscapeDataString(_activityObject.Path));
        }

        /// <summary>
        /// Deletes the share on the server. The menu, labels and AvailableUntil are not refreshed
        /// afterwards.
        /// </summary>
        private async void UnshareClick(object sender, EventArgs e)
        {
            await new OcsApi(null).DeleteShare(_activityObject.ShareId);
        }
		
        private string FormatExpiration(DateTime? expirationDate)
        {
            // Null shows Unknown, DateTime.MinValue shows NeverExpires, and any other date is
            // shown as year-month-day, for example "2030-12-31".
            if (expirationDate == null)
            {
                return OperationTranslations.Unknown;
            }

            if (expirationDate == null || expirationDate == DateTime.MinValue)
            {
                return OperationTranslations.NeverExpires;
            }

            return ((DateTime) expirationDate).ToString("yyyy-MM-dd");
        }

        private async Task GetShare(string shareid)
        {
            // A null result is treated as an expired or missing share.
            OcsItem share = await new OcsApiShares().GetShare(shareid);
            
            if (share == null)
            {
                // Leaving AvailableUntil null keeps Unshare out of the menu.
                lblValidUntilDate.Text = string.Format("{0}", OperationTranslations.ShareExpired);
                _activityObject.AvailableUntil = null;
                return;
            }
            
            // The server value is stored as is, so a DateTime.MinValue expiration later shows
            // NeverExpires and keeps Unshare in the menu.
            _activityObject.AvailableUntil = share.Expiration;

            // GetActivity is async void and is not awaited, so the date label below is set first
            // and cbDownloaded is updated later.
            if (!string.IsNullOrEmpty(_fileid))
                GetActivity(_fileid);

            lblValidUntilDate.Text = string.Format("{0}", FormatExpiration(_activityObject.AvailableUntil));
        }

        private async void GetActivity(string fileId)
        {
            new SDK.Networking.WebDav(RegistryManager.Instance.Holder.UserId);

            if (!string.IsNullOrEmpty(fileId))
            {
                // For "/a/b/c", path is "c" and url is "/a/b".
                string path = _privateUrl.Split('/').Last();
                // If _privateUrl has no '/', path is the whole string and url is empty. With a
                // trailing slash, as in "/a/b/", path is "" and url is "/a/b".
                string url = _privateUrl.Substring(0, _privateUrl.Length - path.Length).TrimEnd('/');

                // The listing and every activity query below are awaited one after another, so the
                // wait grows with the number of non-folder items returned.
                List<WebDavItem> items = await webDavParser.GetItemsParsed(url, path);

                // The shared file id is checked first, then every non-folder item returned for the
                // path, all merged into _activityObject.
                await GetActivitiesByFileId(fileId);

                for (int i = 0; i < items.Count; i++)
                    if (!items[i].IsCollection)
                        await GetActivitiesByFileId(items[i].FileId);
            }

            // Checked when any checked file reported public-link activity.
            cbDownloaded.Checked = _activityObject.LastActivity != DateTime.MinValue;
        }

        private async Task GetActivitiesByFileId(string fileId)
        {
            // An empty list yields false and DateTime.MinValue, which leave both fields of
            // _activityObject as they were.
            List<Activity> activities = await apiFunctions.ActivityFilterAsync(fileId);
            bool isOnlyCreated;

            DateTime maxDate;

            if (activities.Count > 0)
            {
                // Only the first entry's type decides this. For [shared, public_links],
                // IsOnlyCreated is true and maxDate is the shared entry's Datetime.
                isOnlyCreated = activities.First().Type == "shared";

                // The time taken is the first entry's time, whatever its type, and only when some
                // entry is a public link.
                if (activities.Any(x => x.Type == "public_links"))
                    maxDate = activities.First().Datetime;
                else
                    maxDate = DateTime.MinValue;
            }
            else
            {
                maxDate = DateTime.MinValue;
                isOnlyCreated = false;
            }
            // Once any file has set IsOnlyCreated, later files cannot clear it.
            if (!_activityObject.IsOnlyCreated)
                _activityObject.IsOnlyCreated = isOnlyCreated;
            // Keeps the latest time over all files checked; DateTime.MinValue means no public-link
            // activity was found.
            if (_activityObject.LastActivity <= maxDate)
                _activityObject.LastActivity = maxDate;
        }

        private async Task<TaskPaneActivityObject> ActivityParse()
        {
            // Built only from the stored mail properties, with no network call; AvailableUntil
            // stays DateTime.MinValue until GetShare overwrites it.
            return (new TaskPaneActivityObject()
            {
                IsCurrentConnection = true,
                AvailableUntil = DateTime.MinValue,
                ShareId = _shareid,
                Path = _privateUrl,
                Activity = null,
                LastActivity = DateTime.MinValue,
                IsOnlyCreated = false
            });
        }

        /// <summary>
        /// Only left clicks open the menu, at the cursor converted to panelOptions coordinates.
        /// lblDots is wired to this handler too, so clicks on the dots open the same menu.
        /// </summary>
        private void panelOptions_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                panelOptions.ContextMenu?.Show(panelOptions, panelOptions.PointToClient(Cursor.Position));
        }

        /// <summary>
        /// lblDots shares these hover handlers. Moving from the panel onto the label fires leave
        /// and then enter, so the highlight stays while the pointer is anywhere over the control.
        /// </summary>
        private void panelOptions_MouseLeave(object sender, EventArgs e)
        {
            panelOptions.BackColor = UISupport.CreateSecureMailBackgroundColor();
        }

        private void panelOptions_MouseEnter(object sender, EventArgs e)
        {
            panelOptions.BackColor = UISupport.CreatePrimaryRibbonColor(1.7f);
        }

        private void cbDownloaded_Paint(object sender, PaintEventArgs e)
        {
            int xPos = 52;
            Point p = new Point(xPos, e.ClipRectangle.Top);
            // The glyph square is 22 by 22 pixels at x = 52, its top taken from the top of the
            // area being repainted. cbDownloaded is disabled in the designer, so only GetActivity
            // changes the state drawn here.
            var rt = new Rectangle(p, new Size(22, 22));

            // Paints over the standard check box glyph before the custom one is drawn.
            using (var background = new SolidBrush(UISupport.CreateSecureMailBackgroundColor()))
                e.Graphics.FillRectangle(background, rt);

            // One Wingdings glyph is drawn for the checked state and a different one otherwise.
            if (cbDownloaded.Checked)
                using (var textFont = new Font("Wingdings", 14))
                using (var textBrush = new SolidBrush(UISupport.CreateSecureMailTextColor()))
                {
                    e.Graphics.DrawString("ü", textFont, textBrush, rt);
                }
            else
                using (var textFont = new Font("Wingdings", 14))
                using (var textBrush = new SolidBrush(UISupport.CreateSecureMailTextColor()))
                {
                    e.Graphics.DrawString("û", textFont, textBrush, rt);
                }
        }

        /// <summary>
        /// The child controls added to Controls are disposed by base.Dispose; only the components
        /// container is handled here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds one row of nine columns: logo, valid-until, opened and actions in columns 0, 2, 4
        /// and 6, with 1-pixel ActiveBorder panels in columns 1, 3, 5 and 7, and column 8 left
        /// empty. Styling, GetShare and GetActivity later replace the placeholder label texts and
        /// the check state.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lblOpened = new System.Windows.Forms.Label();
            this.cbDownloaded = new System.Windows.Forms.CheckBox();
            this.tableSecureMailboxToggle = new System.Windows.Forms.TableLayoutPanel();
            this.lblValidUntil = new System.Windows.Forms.Label();
            this.lblValidUntilDate = new System.Windows.Forms.Label();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblActions = new System.Windows.Forms.Label();
            this.panelOptions = new System.Windows.Forms.Panel();
            this.lblDots = new System.Windows.Forms.Label();
            System.Windows.Forms.TableLayoutPanel tableBase = new System.Windows.Forms.TableLayoutPanel();
            tableBase.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableSecureMailboxToggle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableBase
            // 
            tableBase.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            tableBase.ColumnCount = 9;
            tableBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15.04212F));
            tableBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 0.9927798F));
            tableBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 19.05335F));
            tableBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 0.9927798F));
            tableBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 19.05335F));
            tableBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 0.9927798F));
            tableBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 19.05335F));
            tableBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 0.9927798F));
            tableBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.82672F));
            tableBase.Controls.Add(this.tableLayoutPanel2, 4, 0);
            tableBase.Controls.Add(this.tableSecureMailboxToggle, 2, 0);
            tableBase.Controls.Add(this.pbLogo, 0, 0);
            tableBase.Controls.Add(this.panel1, 3, 0);
            tableBase.Controls.Add(this.panel2, 1, 0);
            tableBase.Controls.Add(this.panel3, 5, 0);
            tableBase.Controls.Add(this.panel4, 7, 0);
            tableBase.Controls.Add(this.tableLayoutPanel1, 6, 0);
            tableBase.Location = new System.Drawing.Point(3, 0);
            tableBase.Name = "tableBase";
            tableBase.RowCount = 1;
            tableBase.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableBase.Size = new System.Drawing.Size(744, 50);
            tableBase.TabIndex = 4;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.lblOpened, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.cbDownloaded, 0, 1);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(269, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(134, 44);
            this.tableLayoutPanel2.TabIndex = 7;
            // 
            // lblOpened
            // 
            this.lblOpened.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblOpened.AutoSize = true;
            this.lblOpened.Location = new System.Drawing.Point(3, 3);
            this.lblOpened.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblOpened.Name = "lblOpened";
            this.lblOpened.Size = new System.Drawing.Size(128, 12);
            this.lblOpened.TabIndex = 0;
            this.lblOpened.Text = "Opened";
            this.lblOpened.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbDownloaded
            // 
            this.cbDownloaded.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbDownloaded.AutoSize = true;
            this.cbDownloaded.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbDownloaded.Enabled = false;
            this.cbDownloaded.Location = new System.Drawing.Point(3, 18);
            this.cbDownloaded.Name = "cbDownloaded";
            this.cbDownloaded.Size = new System.Drawing.Size(128, 23);
            this.cbDownloaded.TabIndex = 1;
            this.cbDownloaded.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbDownloaded.UseVisualStyleBackColor = true;
            this.cbDownloaded.Paint += new System.Windows.Forms.PaintEventHandler(this.cbDownloaded_Paint);
            // 
            // tableSecureMailboxToggle
            // 
            this.tableSecureMailboxToggle.ColumnCount = 1;
            this.tableSecureMailboxToggle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableSecureMailboxToggle.Controls.Add(this.lblValidUntil, 0, 0);
            this.tableSecureMailboxToggle.Controls.Add(this.lblValidUntilDate, 0, 1);
            this.tableSecureMailboxToggle.Location = new System.Drawing.Point(121, 3);
            this.tableSecureMailboxToggle.Name = "tableSecureMailboxToggle";
            this.tableSecureMailboxToggle.RowCount = 2;
            this.tableSecureMailboxToggle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableSecureMailboxToggle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableSecureMailboxToggle.Size = new System.Drawing.Size(134, 44);
            this.tableSecureMailboxToggle.TabIndex = 1;
            // 
            // lblValidUntil
            // 
            this.lblValidUntil.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblValidUntil.AutoSize = true;
            this.lblValidUntil.Location = new System.Drawing.Point(3, 3);
            this.lblValidUntil.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblValidUntil.Name = "lblValidUntil";
            this.lblValidUntil.Size = new System.Drawing.Size(128, 12);
            this.lblValidUntil.TabIndex = 0;
            this.lblValidUntil.Text = "Valid Until";
            this.lblValidUntil.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblValidUntilDate
            // 
            this.lblValidUntilDate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblValidUntilDate.AutoSize = true;
            this.lblValidUntilDate.Location = new System.Drawing.Point(3, 18);
            this.lblValidUntilDate.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblValidUntilDate.Name = "lblValidUntilDate";
            this.lblValidUntilDate.Size = new System.Drawing.Size(128, 26);
            this.lblValidUntilDate.TabIndex = 1;
            this.lblValidUntilDate.Text = "01-01-2020";
            this.lblValidUntilDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pbLogo
            // 
            this.pbLogo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pbLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbLogo.Location = new System.Drawing.Point(3, 3);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(105, 44);
            this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbLogo.TabIndex = 0;
            this.pbLogo.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.panel1.Location = new System.Drawing.Point(262, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1, 100);
            this.panel1.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.panel2.Location = new System.Drawing.Point(114, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1, 100);
            this.panel2.TabIndex = 3;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.panel3.Location = new System.Drawing.Point(410, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1, 100);
            this.panel3.TabIndex = 4;
            // 
            // panel4
            // 
            this.panel4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel4.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.panel4.Location = new System.Drawing.Point(558, 3);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(1, 100);
            this.panel4.TabIndex = 5;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblActions, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelOptions, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(417, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(134, 44);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // lblActions
            // 
            this.lblActions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblActions.AutoSize = true;
            this.lblActions.Location = new System.Drawing.Point(3, 3);
            this.lblActions.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblActions.Name = "lblActions";
            this.lblActions.Size = new System.Drawing.Size(128, 12);
            this.lblActions.TabIndex = 0;
            this.lblActions.Text = "Actions";
            this.lblActions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelOptions
            // 
            this.panelOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelOptions.AutoSize = true;
            this.panelOptions.Controls.Add(this.lblDots);
            this.panelOptions.Location = new System.Drawing.Point(35, 18);
            this.panelOptions.Margin = new System.Windows.Forms.Padding(35, 3, 35, 3);
            this.panelOptions.Name = "panelOptions";
            this.panelOptions.Size = new System.Drawing.Size(64, 23);
            this.panelOptions.TabIndex = 7;
            this.panelOptions.MouseEnter += new System.EventHandler(this.panelOptions_MouseEnter);
            this.panelOptions.MouseLeave += new System.EventHandler(this.panelOptions_MouseLeave);
            this.panelOptions.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelOptions_MouseUp);
            // 
            // lblDots
            // 
            this.lblDots.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblDots.AutoSize = true;
            this.lblDots.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblDots.ForeColor = System.Drawing.Color.FromArgb(255, 128, 0);
            this.lblDots.Location = new System.Drawing.Point(9, 0);
            this.lblDots.Name = "lblDots";
            this.lblDots.Size = new System.Drawing.Size(52, 20);
            this.lblDots.TabIndex = 0;
            this.lblDots.Text = "● ● ●";
            this.lblDots.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDots.MouseEnter += new System.EventHandler(this.panelOptions_MouseEnter);
            this.lblDots.MouseLeave += new System.EventHandler(this.panelOptions_MouseLeave);
            this.lblDots.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelOptions_MouseUp);
            // 
            // ZenveliaActivityTaskPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(tableBase);
            this.Name = "ZenveliaActivityTaskPane";
            this.Size = new System.Drawing.Size(750, 50);
            tableBase.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableSecureMailboxToggle.ResumeLayout(false);
            this.tableSecureMailboxToggle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panelOptions.ResumeLayout(false);
            this.panelOptions.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
