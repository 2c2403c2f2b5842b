/*
 * A progress control whose cancel button finds the enclosing FileTransferExplorer named
 * FileTransferExplorerControl and cancels that explorer's cancellationTokenSource.
 */
using System.Windows;
using Zenvelia.SDK.UI.Base;

namespace Zenvelia.SDK.UI.FileTransfer
{
    /// <summary>
    /// Interaction logic for FileTotalProgress.xaml
    /// </summary>
    public partial class FileTotalProgress : BaseUserControl
    {
        public FileTotalProgress()
        {
            InitializeComponent();
        }

        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            ControlSupport.FindParent<FileTransferExplorer>(this, "FileTransferExplorerControl").cancellationTokenSource.Cancel();
        }
    }
}
