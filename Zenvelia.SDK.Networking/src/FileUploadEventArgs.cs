using System;

namespace Zenvelia.SDK.Networking
{
    public class FileUploadEventArgs : EventArgs
    {
        public FileUploadEventArgs(long bytesSent, long bytesTotal)
        {
            BytesSent = bytesSent;
            BytesTotal = bytesTotal;
        }

        public long BytesSent { get; }

        public long BytesTotal { get; }

        /// <summary>
        /// Share of the bytes sent, 0 to 100; nothing to send counts as done.
        /// </summary>
        public int Percentage()
        {
            return BytesTotal <= 0 ? 100 : (int)(BytesSent * 100 / BytesTotal);
        }
    }
}
