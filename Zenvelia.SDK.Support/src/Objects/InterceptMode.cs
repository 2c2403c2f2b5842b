/*
 * Intercept mode options; Off has value zero and is the default.
 */
namespace Zenvelia.SDK.Support.Objects
{
    public enum InterceptMode
    {
        Off,
        MaximumAttachmentSize,
        Ask
    }
}
