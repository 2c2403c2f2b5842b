/*
 * Provides the explorer's menu panel. On Loaded it finds the parent FileTransferExplorer by name,
 * and the file buttons add entries to that explorer's fileObjects, either from a file dialog or
 * from a WebDav picker. The start button calls the explorer's StartUpload. The settings buttons
 * open a modal editor on the ShareSetting received through Init. The handlers that use
 * parentExplorer depend on Loaded having run first.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.UI.Base;
using Zenvelia.SDK.UI.Content.Language;
using Zenvelia.SDK.UI.SupportControls;
using DataObject = Zenvelia.SDK.Support.Objects.DataObject;

namespace Zenvelia.SDK.UI.FileTransfer
{
    /// <summary>
    /// Interaction logic for FileTransferMenu.xaml
    /// </summary>
    public partial class FileTransferMenu : BaseUserControl
    {
        private ShareSetting _shareSetting;
        /// <summary>
        /// Assigned only in UserControl_Loaded.
        /// </summary>
        private FileTransferExplorer parentExplorer;

        public FileTransferMenu()
        {
            InitializeComponent();
        }

        public void Init(ShareSetting sharesetting)
        {
            // This is the setting the explorer's constructor supplies; the settings dialogs
            // receive it.
            _shareSetting = sharesetting;            
        }

        private void BtSelect_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog()
            {
                Multiselect = true
            };
            dialog.ShowDialog();


            // A cancelled dialog leaves FileNames empty, so nothing is added, but the list is
            // still redrawn. Duplicates are skipped by exact, case-sensitive path comparison, so
            // the same file spelled differently is added twice.
            foreach (var filename in dialog.FileNames)
            {
                if (
                    !parentExplorer.fileObjects.Any(f => f.Path == filename) 
                )
                {
                    parentExplorer.fileObjects.Add(new DataObject(SourceType.LocalFile, filename, true, 0L));
                }
            }

            parentExplorer.Refresh();
        }

        private async void BtStartUpload_Click(object sender, RoutedEventArgs e)
        {
            // An empty list shows a message instead of starting, so no share folder is created.
            if (parentExplorer.fileObjects.Count > 0)
            {
                parentExplorer.StartUpload();
            }
            else
            {
                MessageBox.Show(StatusTranslations.NoFileOnUpload);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            parentExplorer = ControlSupport.FindParent<FileTransferExplorer>(this, "FileTransferExplorerControl");
        }

        private void BtGeneric_Click(object sender, RoutedEventArgs e)
        {
            Button sender_button = (sender as Button);
            GenericSupportControlType viewType = GenericSupportControlType.SetShareName;

            // The view type is chosen by the clicked button's Name. Any name not listed keeps the
            // SetShareName default.
            switch (sender_button.Name)
            {
                case "btSetPassword":
                    viewType = GenericSupportControlType.SetSharePassword;
                    break;
                case "btSetShareName":
                    viewType = GenericSupportControlType.SetShareName;
                    break;
                case "btSetExpirationDate":
                    viewType = GenericSupportControlType.SetShareExpirationDate;
                    break;
            }

            var genericWindow = new MainWindow(new GenericSupportControl(_shareSetting, viewType), ZenveliaSettingsCache.Instance.ThemingName);
            genericWindow.ShowDialog();
        }

        private void BtWebDav_Click(object sender, RoutedEventArgs e)
        {
            // The picker receives the explorer's list itself, and the redraw after the modal
            // window closes shows whatever it added.
            var window = new MainWindow(new WebDavExplorer(parentExplorer.fileObjects, WebDavExplorerMode.File), ZenveliaSettingsCache.Instance.ThemingName);
            window.ShowDialog();

            parentExplorer.Refresh();
        }

        private void selectFiles_Click(object sender, RoutedEventArgs e)
        {

        }
    }

}
