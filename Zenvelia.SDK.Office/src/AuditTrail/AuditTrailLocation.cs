/*
 * Names two audit trail targets, File and Http, with the values 0 and 1.
 */
namespace Zenvelia.SDK.Office.AuditTrail
{
    public enum AuditTrailLocation
    {
        File,
        Http
    }
}
