using Zenvelia.SDK.Office.AuditTrail.Objects;

namespace Zenvelia.SDK.Office.AuditTrail
{
    /// <summary>
    /// Destination of a collected audit trail.
    /// </summary>
    public interface IAuditTrail
    {
        void Send(MailTrailObject item);
    }
}
