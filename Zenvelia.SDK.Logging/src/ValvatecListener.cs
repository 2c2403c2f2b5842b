/*
 * Writes trace output to a file, putting the local time in front of each WriteLine message and
 * recording version details when the listener is created.
 */
using System.Diagnostics;
using System.IO;

namespace Zenvelia.SDK.Logging
{
    public class ValvatecListener : TextWriterTraceListener
    {
        public ValvatecListener()
        {}

        public ValvatecListener(
            string addinVersion,
            string outlookVersion,
            string windowsVersion,
            string path
        ) : base(path)
        {
            // These calls go through the WriteLine override below, so each header line is
            // timestamped too.
            this.WriteLine("Logging Path " + path);
            this.WriteLine("Current Windows Version: " + windowsVersion + " with Outlook Version " + outlookVersion);
            this.WriteLine("Current Add-In Version: " + addinVersion);
        }

        public override void WriteLine(string message)
        {
            // The local time, formatted by the current culture, is joined to the message with a
            // pipe, giving "<time>|message".
            var write = string.Format("{0}|{1}", System.DateTime.Now.ToString(), message);
            base.WriteLine(write);
        }

        public override void Flush()
        {
            base.Flush();
        }
    }
}
