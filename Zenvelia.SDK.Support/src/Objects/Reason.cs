/*
 * Reason values numbered from zero in declared order; Domain is the default.
 */
namespace Zenvelia.SDK.Support.Objects
{
    public enum Reason
    {
        Domain,                
        UsernameDomain,
        NotInList
    }
}
