/*
 * Lets the user browse their server files over WebDAV and pick files or folders for a caller-owned
 * list. Load fetches the items at _currentPath through the parser and lists them, folders first
 * and then by name, with each ListBoxItem tagged with its WebDavItem. Double-clicking a folder or
 * pressing Up changes _currentPath and reloads. Add turns the matching selected items into
 * DataObjects, appends them to the shared list while skipping paths already present, and closes
 * the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Networking.Objects;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI.Base;
using DataObject = Zenvelia.SDK.Support.Objects.DataObject;

namespace Zenvelia.SDK.UI
{
    /// <summary>
    /// Tells whether the WebDAV explorer picks a file or a folder.
    /// </summary>
    public enum WebDavExplorerMode
    {
        File,
        Folder
    }

    /// <summary>
    /// Browses the user's server files; Add puts the chosen files (or folders, in Folder mode)
    /// into the list it was given, as paths from the user's root ("/dir/file").
    /// </summary>
    public partial class WebDavExplorer : BaseUserControl
    {
        private readonly List<DataObject> _selection;
        private readonly WebDavExplorerMode _mode;
        private readonly WebDavParser _parser = new WebDavParser(RegistryManager.Instance.Holder.UserId);
        /// <summary>
        /// Path relative to the user's root, such as "/dir/sub"; an empty string means the root
        /// itself.
        /// </summary>
        private string _currentPath = "";

        public WebDavExplorer(List<DataObject> selection, WebDavExplorerMode mode)
        {
            InitializeComponent();
            _selection = selection;
            _mode = mode;
            Load();
        }

        private async void Load()
        {
            // Produces exactly one leading slash, so the root shows as "/".
            lblPath.Text = "/" + _currentPath.TrimStart('/');
            lbItems.Items.Clear();

            // Splits the path at its last slash: "/dir/sub" gives index 4, so the parent is
            // "/dir/" and the name is "sub". An empty path gives -1, which makes both parts empty.
            var index = _currentPath.LastIndexOf('/');
            var items = await _parser.GetItemsParsed(_currentPath.Substring(0, index + 1), _currentPath.Substring(index + 1));
            foreach (var item in items.OrderBy(x => !x.IsCollection).ThenBy(x => x.Name))
            {
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                if (item.IsCollection)
                    row.Children.Add(new Image { Source = UISupport.CreateDirectory(), Width = 16, Height = 16, Margin = new Thickness(0, 0, 5, 0) });
                row.Children.Add(new TextBlock { Text = Uri.UnescapeDataString(item.Name) });
                lbItems.Items.Add(new ListBoxItem { Content = row, Tag = item });
            }
        }

        /// <summary>
        /// The item's href less the prefix up to the user's root, e.g. "/dir/file".
        /// </summary>
        private string RelativePath(WebDavItem item)
        {
            // Example: an href ending in "remote.php/dav/files/u1/dir/file/" is unescaped and
            // trimmed, and the result is "/dir/file".
            var path = Uri.UnescapeDataString(item.Path).TrimEnd('/');
            var root = "remote.php/dav/files/" + RegistryManager.Instance.Holder.UserId;
            return path.Substring(path.IndexOf(root) + root.Length);
        }

        private void LbItems_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if ((lbItems.SelectedItem as ListBoxItem)?.Tag is WebDavItem item && item.IsCollection)
            {
                _currentPath = RelativePath(item);
                Load();
            }
        }

        private void BtUp_Click(object sender, RoutedEventArgs e)
        {
            // Drops the last segment: "/dir/sub" becomes "/dir", and "/dir" becomes "". At the
            // root, Math.Max clamps the -1 to 0, so the path stays "".
            _currentPath = _currentPath.Substring(0, Math.Max(0, _currentPath.LastIndexOf('/')));
            Load();
        }

        private void BtAdd_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in lbItems.SelectedItems.Cast<ListBoxItem>().Select(x => (WebDavItem)x.Tag))
            {
                // Skips folders in File mode and files in Folder mode.
                if (item.IsCollection != (_mode == WebDavExplorerMode.Folder))
                    continue;

                var path = RelativePath(item);
                if (!_selection.Any(f => f.Path == path))
                {
                    // A null Length is stored as 0.
                    _selection.Add(new DataObject(item.IsCollection ? SourceType.ServerFolder : SourceType.ServerFile, path, true, item.Length ?? 0));
                }
            }
            Window.GetWindow(this).Close();
        }
    }
}
