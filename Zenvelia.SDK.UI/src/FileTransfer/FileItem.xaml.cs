using System.IO;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.UI.Base;
using DataObject = Zenvelia.SDK.Support.Objects.DataObject;

namespace Zenvelia.SDK.UI.FileTransfer
{
    /// <summary>
    /// One row of the explorer's list: the file's name and size.
    /// </summary>
    public partial class FileItem : BaseUserControl
    {
        public FileItem(DataObject file)
        {
            InitializeComponent();
            lblName.Text = Path.GetFileName(file.Path);
            lblSize.Text = FileSizeBeautified.FormatSize(file.Size);
        }
    }
}
