/*
 * Password dialog options numbered zero to three; Off is the default.
 */
namespace Zenvelia.SDK.Support.Objects
{
    public enum PasswordDialog
    {
        Off,
        BeforeSend,
        BeforeSendAndAfter,
        ClipboardCopy
    }
}
