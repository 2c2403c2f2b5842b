using System.Windows;
using System.Windows.Controls;

namespace Zenvelia.SDK.UI
{
    /// <summary>
    /// Hosts one view under a themed title bar. The views close it through Window.GetWindow(this).
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(UserControl content, string title)
        {
            InitializeComponent();

            Title = title;
            lblTitle.Text = title;
            gridTop.Background = UISupport.CreateMenubarBackgroundColorBrush();
            lblTitle.Foreground = UISupport.CreateMenubarTextColorBrush();
            contentHolder.Content = content;
        }
    }
}
