/*
 * Carries a subject, a body and a severity from a sender to handlers of a connection or send
 * event, all set after construction.
 */
namespace Zenvelia.SDK.Networking.CustomEventArgs
{
    public enum MessageType
    {
        Error,
        Warning,
        Information
    }

    public class ConnectionEventArg : System.EventArgs
    {
        public ConnectionEventArg()
        {
            //default
        }

        public string MessageSubject { get; set; }

        public string MessageBody { get; set; }

        public MessageType MessageType { get; set; }
    }
}
