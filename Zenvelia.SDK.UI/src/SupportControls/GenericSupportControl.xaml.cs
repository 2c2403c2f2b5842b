using System.Windows;
using System.Windows.Controls;

using Zenvelia.SDK.Support;
using Zenvelia.SDK.UI.Base;

namespace Zenvelia.SDK.UI.SupportControls
{
    /// <summary>
    /// Interaction logic for GenericSupportControl.xaml
    /// </summary>
    public partial class GenericSupportControl : BaseUserControl
    {
        private UserControl childControl;
        private Support.Objects.ShareSetting _shareSettings;

        public GenericSupportControl(Support.Objects.ShareSetting shareSettings, GenericSupportControlType type)
        {
            InitializeComponent();

            // Placeholder so an unknown type still shows an empty control rather than null
            // content.
            childControl = new UserControl();
            _shareSettings = shareSettings;

            // Each case hands the same settings object to the child, which writes into it on
            // Apply.
            switch (type) {
                case GenericSupportControlType.SetShareName:
                    childControl = new ShareName(_shareSettings);
                    break;
                case GenericSupportControlType.SetSharePassword:
                    childControl = new Password(_shareSettings);
                    break;
                case GenericSupportControlType.SetShareExpirationDate:
                    childControl = new ExpirationDate(_shareSettings);
                    break;
                default:
                    break;
            }
            SetUserControl.Content = childControl;
        }

        private void BtClose_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// The window stays open when the child rejected the input, so it can be corrected. The
        /// placeholder does not implement IGenericControl, so the cast yields null for an unknown
        /// type.
        /// </summary>
        private void BtApply_Click(object sender, RoutedEventArgs e)
        {
            if ((childControl as IGenericControl).Apply())
                Window.GetWindow(this).Close();
        }
    }
}
