/*
 * Internal or External classification; Internal is the zero default.
 */
namespace Zenvelia.SDK.Support.Objects
{
    public enum Area
    {
        Internal,
        External
    }
}
