/*
 * Event kinds, a connection error or None; ConnectionError is zero.
 */
namespace Zenvelia.SDK.Support.Objects
{
    public enum EventType
    {
        ConnectionError,
        None
    }
}
