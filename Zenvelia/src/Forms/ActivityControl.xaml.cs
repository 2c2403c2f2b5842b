using System.Windows.Controls;
using Zenvelia.Data;

namespace Zenvelia.Forms
{
    /// <summary>
    /// The shared mails and the activity the background sync found for them.
    /// </summary>
    public partial class ActivityControl : UserControl
    {
        public ActivityControl()
        {
            InitializeComponent();
            lvActivity.ItemsSource = new ActivityManager().GetData();
        }
    }
}
