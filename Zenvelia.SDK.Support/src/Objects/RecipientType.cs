/*
 * Recipient kinds numbered from Self as 0 through Max as 4.
 */
namespace Zenvelia.SDK.Support.Objects
{
    public enum RecipientType
    {
        Self,
        To,
        CC,
        BCC,
        Max
    }
}
