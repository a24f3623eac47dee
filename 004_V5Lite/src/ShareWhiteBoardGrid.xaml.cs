using libvm5wbWrapper;
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
	public partial class ShareWhiteBoardGrid : Grid
	{
		/// <summary>
		/// Code-behind only loads the XAML; the Preview border is filled elsewhere.
		/// </summary>
		public ShareWhiteBoardGrid()
		{
			this.InitializeComponent();
		}
	}
}
