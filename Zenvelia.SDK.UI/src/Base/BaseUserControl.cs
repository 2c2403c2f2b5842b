using System.Windows.Controls;

namespace Zenvelia.SDK.UI.Base
{
    /// <summary>
    /// Common base of the add-in's views; each is hosted in a MainWindow.
    /// </summary>
    public class BaseUserControl : UserControl
    {
    }
}
