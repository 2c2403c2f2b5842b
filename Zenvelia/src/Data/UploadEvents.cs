/*
 * Event data for uploads: ProgressEventArgs carries an integer result, and CurrentFileEventArgs
 * carries a file id with a visibility flag.
 */
using System;

namespace Zenvelia.Data
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int r)
        {
            Result = r;
        }

        public int Result { get; set; }
    }

    public class CurrentFileEventArgs : EventArgs
    {
        public CurrentFileEventArgs(int cur, bool vis)
        {
            CurrentFileId = cur;
            Visible = vis;
        }

        public int CurrentFileId { get; set; }
        public bool Visible { get; set; }
    }

}
