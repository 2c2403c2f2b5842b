using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Networking.Webdav;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.UI.Webdav;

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
}
