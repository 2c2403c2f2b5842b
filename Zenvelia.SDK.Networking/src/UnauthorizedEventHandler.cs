/*
 * Declares the handler signature for an unauthorized event, passing the source and its arguments.
 */
namespace Zenvelia.SDK.Networking
{
    public delegate void UnauthorizedEventHandler(object source, UnauthorizedEventArgs e);
}
