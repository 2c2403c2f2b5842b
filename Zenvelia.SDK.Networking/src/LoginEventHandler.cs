/*
 * Declares the login event's handler signature and the outcomes a login can report.
 */
namespace Zenvelia.SDK.Networking
{
    public enum SuccesEnum
    {
        Yes,
        TimeOut,
        NotValid
    }

    public delegate void LoginEventHandler(object source, LoginEventArgs e);
}
