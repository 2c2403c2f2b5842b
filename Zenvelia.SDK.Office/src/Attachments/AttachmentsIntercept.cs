using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Zenvelia.SDK.Office.Objects;
using Zenvelia.SDK.Support.Objects;

namespace Zenvelia.SDK.Office.Attachments
{
    /// <summary>
    /// Decides from the intercept mode whether the attachments (embedded ones aside) go to the
    /// server instead of out with the mail.
    /// </summary>
    public class AttachmentsIntercept
    {
        private List<IFile> _files;
        private SendMailSettingsObject _settings;

        public AttachmentsIntercept(List<IFile> files, SendMailSettingsObject settings)
        {
            _files = files;
            _settings = settings;
        }

        public bool Intercept()
        {
            var files = _files.Where(x => !x.IsEmbedded).ToList();
            var intercept = false;
            switch (_settings.InterceptMode)
            {
                case InterceptMode.MaximumAttachmentSize:
                    // The threshold is set in MB; a total equal to it stays attached.
                    intercept = files.Sum(x => (long)x.Size) > _settings.Threshold * 1024L * 1024L;
                    break;
                case InterceptMode.Ask:
                    intercept = files.Count > 0 && MessageBox.Show("Would you like to upload the mail attachments to Zenvelia?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                    break;
            }

            Trace.WriteLine($"Attachments, intercept?: {intercept}");
            return intercept;
        }
    }
}
