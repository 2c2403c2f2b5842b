using Zenvelia.SDK.Office.AuditTrail.Objects;

namespace Zenvelia.SDK.Office.AuditTrail.Sender
{
    /// <summary>
    /// Audit trail sender over HTTP.
    /// </summary>
    public class HttpTrail : IAuditTrail
    {
        public HttpTrail() { }

        /// <summary>
        /// Has no effect.
        /// </summary>
        public void Send(MailTrailObject item)
        {
        }
    }
}
