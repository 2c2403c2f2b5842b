/*
 * Shows a panel colored from the shared dynamic settings, with a button that starts a quote
 * request by email.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvelia.Data;
using System.Diagnostics;

namespace Zenvelia.Forms
{
	/// <summary>
	/// Interaction logic for FreeEdition.xaml
	/// </summary>
	public partial class FreeEdition : UserControl
	{
		public FreeEdition()
		{
			InitializeComponent();
			// BrushConverter parses each settings color string, so one it cannot parse makes the
			// constructor throw.
			tb.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.TextColor);
			tb1.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor);
			button1.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.TextColor);
			button1.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor);
		}
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// The subject is percent-encoded inside the mailto URI handed to Process.Start.
			Process.Start("mailto:sales@vendor.example?Subject=Quote%20for%20Zenvelia%20Outlook%20Addin");
		}
	}
}
