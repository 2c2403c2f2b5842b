namespace Zenvelia.SDK.Networking
{
    /// <summary>
    /// A generic error object needed for various classes to communicate errors.
    /// </summary>
    public delegate void ErrorOnSendEventHandler(object source, CustomEventArgs.ConnectionEventArg e);
}
