/*
 * Carries a message's subject, body and severity to event handlers; all three are set after the
 * empty constructor.
 */
using System;

namespace Zenvelia.SDK.Support.CustomEventArgs
{
    public class ConnectionEventArg : EventArgs
    {
        public ConnectionEventArg() {
        }
        public string MessageSubject { get; set; }
        public string MessageBody { get; set; }
        public MessageType MessageType { get; set; }
    }
}
