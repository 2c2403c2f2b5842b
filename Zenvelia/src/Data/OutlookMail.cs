/*
 * Builds the HTML block that announces a share and places it in an Outlook mail. The share type
 * picks a template from DynamicSettings, and GenerateHtml fills that template's placeholders from
 * the NextObject given to the constructor. The filled text is either returned for copying or
 * prepended to the mail body by Insert. Insert first embeds the logo when the template refers to
 * it. Nothing is inserted once FileUpload reports a cancel.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.IO;
using System.Linq;
using Zenvelia.Forms;
using Zenvelia.Data.Logging;

namespace Zenvelia.Data
{
    public class OutlookMail
    {
        #region owncloud properties
        private NextObject _no { get; set; }

        #endregion
        public OutlookMail(NextObject no)
        {
            _no = no;
        }

        /// <summary>
        /// Needs CurrentMail set on the NextObject, because Insert writes to that mail's
        /// attachments and body.
        /// </summary>
        public void InsertMail(NextType type)
        {
            Insert(Generate(type));
        }
        /// <summary>
        /// Returns the filled template without touching the mail; the result is empty when ShareUrl
        /// is empty.
        /// </summary>
        public string CopyMail(NextType type)
        {
            return Generate(type);
        }
        /// <summary>
        /// Any type other than ShareFolder, ShareFiles or Drive yields null, and Insert would then
        /// fail on html.Contains.
        /// </summary>
        private string Generate(NextType type)
        {

            switch (type)
            {
                case NextType.ShareFolder:
                    return GenerateHtml(DynamicSettings.Settings.ShareFolderHtml);
                case NextType.ShareFiles:
                case NextType.Drive:
                    return GenerateHtml(DynamicSettings.Settings.UploadFilesHtml);
            }
            return null;
        }
        private void Insert(string html)
        {
            #region cancel check
            if (!FileUpload.IsCanceled)
            {
                #region logo logic
                // The logo is attached only when the template's img src uses this content id; the
                // id set below must equal it for the image to show inline instead of as a plain
                // attachment.
                if (html.Contains("cid:zenvelia.png@zenvelia"))
                {
                    string path = AppDomain.CurrentDomain.BaseDirectory + @"\Resources\Images\zenvelia-logo.png";

                    Logger.TraceLine(path);
                    var oAttach = _no.CurrentMail.Attachments.Add(path, OlAttachmentType.olEmbeddeditem, null, "Zenvelia");

                    // -----------------------------------------------------------------------------------------
                    // Set the Content-Id on the attachment.  
                    // The src attribute for the <img> tag should match this value.
                    // -----------------------------------------------------------------------------------------
                    string contentId = "zenvelia.png@zenvelia";

                    const string PR_ATTACH_CONTENT_ID = "http://schemas.microsoft.com/mapi/proptag/0x3712001E";
                    oAttach.PropertyAccessor.SetProperty(PR_ATTACH_CONTENT_ID, contentId);
                }
                #endregion

                #region insert html
                // Prepends, so the share block appears above any text already in the mail.
                _no.CurrentMail.HTMLBody = html + _no.CurrentMail.HTMLBody;

                #endregion
            }
            #endregion
        }

        #region  templating engine
        private string GenerateHtml(string html)
        {
            // An empty ShareUrl yields an empty string, so nothing visible is inserted.
            if (_no.ShareUrl != "")
            {
                var htm = html;
                var exp = _no.ExpirationDate.ToShortDateString();
                var pw = _no.Password;
                var sharetoken = _no.ShareUrl.Split(new[] { "/s/" }, StringSplitOptions.None)[1];

                if (string.IsNullOrEmpty(pw))
                {
                    pw = $"({Language.Translations.noPassword})";
                }

                if (_no.ExpirationDate == new DateTime())
                {
                    exp = $"({Language.Translations.noExpDate})";
                }

                string attachedFiles = "";

                // The list is built only when the template has a {3} slot; e.g. C:\Temp\report.pdf
                // becomes <ul><li>report.pdf</li></ul>, while no files leave {3} empty.
                if (_no.Files != null && (_no.Files.Count > 0 && htm.Contains("{3}")))
                {
                    attachedFiles = "<ul>";
                    foreach (var item in _no.Files)
                    {
                        attachedFiles = attachedFiles + "<li>" + System.IO.Path.GetFileName(item) + "</li>";
                    }
                    attachedFiles = attachedFiles + "</ul>";
                }
                // Placeholders: {0} share URL, {1} password, {2} expiry date, {3} file list, {4}
                // share token.
                htm = htm.Replace("{0}", _no.ShareUrl).Replace("{0}", _no.ShareUrl).Replace("{1}", pw).Replace("{2}", exp).Replace("{3}", attachedFiles).Replace("{4}", sharetoken);
                Logger.TraceLine("Inserting HTML: " + htm);

                return htm;
            }
            return "";

        }
        #endregion
    }
}
