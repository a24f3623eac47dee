/*
 * An application info window whose close request is cancelled and turned into hiding, so the same
 * instance can be shown again.
 */
#region include
using System.Windows;
#endregion

namespace V5Lite
{
	/// <summary>
	/// AppInfoWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class AppInfoWindow : Window
	{
		public AppInfoWindow()
		{
			InitializeComponent();
			DataContext = this;
		}

		void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Visibility = System.Windows.Visibility.Collapsed;
			e.Cancel = true;
		}
	}
}
