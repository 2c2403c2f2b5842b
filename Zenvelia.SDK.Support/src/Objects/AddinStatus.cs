/*
 * Add-in status values; First has value zero and is the default.
 */
namespace Zenvelia.SDK.Support.Objects
{
    public enum AddinStatus
    {
        First,
        LoggedIn,
        Error,
        Ignore
    }
}
