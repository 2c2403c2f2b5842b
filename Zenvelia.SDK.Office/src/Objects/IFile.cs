namespace Zenvelia.SDK.Office.Objects
{
    /// <summary>
    /// IFile for storing attachment information
    /// </summary>
    public class IFile
    {
        /// <summary>
        /// Index of the file
        /// </summary>
        public int Index = 0;
        /// <summary>
        /// Size of file in bytes
        /// </summary>
        public int Size = 0;
        /// <summary>
        /// Name of file
        /// </summary>
        public string Name;
        /// <summary>
        /// Path to file
        /// </summary>
        public string Path;
        /// <summary>
        /// Mime type of the file
        /// </summary>
        public string Mime;
        /// <summary>
        /// Is file inline/embedded?
        /// </summary>
        public bool IsEmbedded = false;
        /// <summary>
        /// Is visible, to know if an embedded image should be shown as an attachment.
        /// </summary>
        public bool IsVisible = true;
        /// <summary>
        /// Remove this attachment
        /// </summary>
        public bool Remove = false;
    }
}
