/*
 * Message severity levels; Error, the first member, is the zero default.
 */
namespace Zenvelia.SDK.Support.CustomEventArgs
{
    public enum MessageType
    {
        Error,
        Warning,
        Information
    }
}
