/*
 * A user control with no logic of its own; its constructor only loads the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenvelia.SDK.UI.Settings
{
    /// <summary>
    /// Interaction logic for SettingsControl.xaml
    /// </summary>
    public partial class SettingsControl : UserControl
    {

        public SettingsControl()
        {
            InitializeComponent();
        }
    }
}
