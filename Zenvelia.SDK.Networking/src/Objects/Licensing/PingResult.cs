/*
 * Records which user connected and when, in a plain settable data holder.
 */
using System;

namespace Zenvelia.SDK.Networking.Objects.Licensing
{
    public class PingResult
    {
        public PingResult()
        {
            // default.
        }

        public string UserId { get; set; }

        public DateTime DateConnected { get; set; }
    }
}
