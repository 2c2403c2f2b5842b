using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Zenvelia.SDK.Office.Objects;
using Zenvelia.SDK.Support;

namespace Zenvelia.SDK.Office.Attachments
{
    /// <summary>
    /// Saves the attachments of an item into a temporary folder, so they can be offered for
    /// upload. Dispose removes that folder.
    /// </summary>
    public class Attachments : IDisposable
    {
        private OutlookWrapperItem _item;
        private string _folder;

        public Attachments(OutlookWrapperItem item)
        {
            _item = item;
        }

        /// <summary>
        /// An attachment counts as embedded when the body refers to its content id, and as visible
        /// unless it is marked hidden.
        /// </summary>
        public List<IFile> Get()
        {
            var files = new List<IFile>();
            var attachments = _item.Attachments;
            if (attachments == null || attachments.Count == 0) return files;

            _folder = Folder.GetTempFolder();
            var body = _item.Body;
            // Outlook collections are 1-based.
            for (var i = 1; i <= attachments.Count; i++)
            {
                var attachment = attachments[i];
                // One folder per attachment keeps equal file names apart.
                var path = Path.Combine(_folder, i.ToString(), attachment.FileName);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                attachment.SaveAsFile(path);

                var contentId = attachment.PropertyAccessor.GetPropertySafe("0x3712001E") as string;
                var hidden = attachment.PropertyAccessor.GetPropertySafe("0x7FFE000B") as bool?;
                files.Add(new IFile
                {
                    Index = attachment.Index,
                    Size = attachment.Size,
                    Name = attachment.FileName,
                    Path = path,
                    Mime = MimeMapping.GetMimeMapping(attachment.FileName),
                    IsEmbedded = !string.IsNullOrEmpty(contentId) && body.Contains("cid:" + contentId),
                    IsVisible = hidden != true
                });
            }

            return files;
        }

        public void Dispose()
        {
            if (_folder != null && Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }
    }
}
