using libvm5wbWrapper;
using System;
using System.Windows;
using System.Windows.Controls;

namespace V5Lite
{
	public partial class ShareWhiteBoardGrid : Grid
	{
		/// <summary>
		/// The Preview border is filled elsewhere. The add button's command opens the add-method choice.
		/// </summary>
		public ShareWhiteBoardGrid()
		{
			this.InitializeComponent();
			DataContextChanged += (s, e) => (e.NewValue as ShareWhiteBoardGridVM)?.AddDocumentButtonCommand.Subscribe(_ => AddMethodPopup.IsOpen = true);
		}
	}
}
