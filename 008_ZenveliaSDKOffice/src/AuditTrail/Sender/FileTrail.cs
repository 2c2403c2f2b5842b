using Zenvelia.SDK.Office.AuditTrail.Objects;

namespace Zenvelia.SDK.Office.AuditTrail.Sender
{
    /// <summary>
    /// Writes an audit trail to a location given at construction.
    /// </summary>
    public class FileTrail : IAuditTrail
    {
        private string _exportPath;
        public FileTrail(string exportPath)
        {
            _exportPath = exportPath;
        }

        /// <summary>
        /// Has no effect yet.
        /// </summary>
        public void Send(MailTrailObject item)
        {
        }
    }
}
