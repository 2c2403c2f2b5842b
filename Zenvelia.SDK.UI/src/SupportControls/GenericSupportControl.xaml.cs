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
        private UserControl temp;
        private Support.Objects.ShareSetting _shareSettings;

        public GenericSupportControl(Support.Objects.ShareSetting shareSettings, GenericSupportControlType type)
        {
            InitializeComponent();

            // Placeholder so an unknown type still shows an empty control rather than null
            // content.
            temp = new UserControl();
            _shareSettings = shareSettings;

            // Each case hands the same settings object to the child, which writes into it on
            // Apply.
            switch (type) {
                case GenericSupportControlType.SetShareName:
                    temp = new ShareName(_shareSettings);
                    break;
                case GenericSupportControlType.SetSharePassword:
                    temp = new Password(_shareSettings);
                    break;
                case GenericSupportControlType.SetShareExpirationDate:
                    temp = new ExpirationDate(_shareSettings);
                    break;
                default:
                    break;
            }
            SetUserControl.Content = temp;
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
            if ((temp as IGenericControl).Apply())
                Window.GetWindow(this).Close();
        }
    }
}
