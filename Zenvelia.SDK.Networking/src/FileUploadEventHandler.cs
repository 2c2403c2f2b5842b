/*
 * Declares the upload event's handler signature and the states an upload can report.
 */
namespace Zenvelia.SDK.Networking
{
    public delegate void FileUploadEventHandler(object source, FileUploadEventArgs e);

    public enum FileUploadStatus
    {
        Awaiting,
        InProgress,
        Done,
        Error,
        Cancelled
    }
}
