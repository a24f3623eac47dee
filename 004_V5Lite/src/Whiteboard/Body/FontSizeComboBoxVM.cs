/*
 * Offers a fixed list of font sizes and keeps the list's selected index in step with the drawing
 * tool's font size. Model changes are mapped to the nearest listed size at or below the new value.
 * Setting the index, including from that subscription, sends the listed size back to the model.
 */
using System;
using System.Collections.ObjectModel;
using Reactive.Bindings;


namespace V5Lite.Whiteboard.Body
{
	public class FontSizeComboBoxItem
	{
		public double FontSize { get; private set; }

		public FontSizeComboBoxItem(double fontSize)
		{
			FontSize = fontSize;
		}
	}

	public class FontSizeComboBoxVM : BindableBase
	{
		public ObservableCollection<FontSizeComboBoxItem> FontSizes { get; private set; }

		private int selectedIndex;
		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
				// SetProperty raises change notification before the model is updated, so bound
				// views see the new index first.
				this.SetProperty(ref this.selectedIndex, value);
				// An index of -1 means nothing is selected, and indexing FontSizes with it would
				// throw.
				if (selectedIndex == -1)
				{
					return;
				}
				this.whiteboardModel.ChangeDrawingToolFontSize(FontSizes[selectedIndex].FontSize);
			}
		}

		private WhiteboardModel whiteboardModel;

		public FontSizeComboBoxVM(WhiteboardModel whiteboardModel)
		{
			this.whiteboardModel = whiteboardModel;
			FontSizes = new ObservableCollection<FontSizeComboBoxItem>();
			FontSizes.Add(new FontSizeComboBoxItem(10));
			FontSizes.Add(new FontSizeComboBoxItem(12));
			FontSizes.Add(new FontSizeComboBoxItem(14));
			FontSizes.Add(new FontSizeComboBoxItem(18));
			FontSizes.Add(new FontSizeComboBoxItem(24));
			FontSizes.Add(new FontSizeComboBoxItem(36));
			FontSizes.Add(new FontSizeComboBoxItem(48));
			FontSizes.Add(new FontSizeComboBoxItem(64));
			FontSizes.Add(new FontSizeComboBoxItem(72));

			this.whiteboardModel.DrawingToolInfoRX.FontSize.Subscribe(x =>
			{
				this.SelectedIndex = this.GetItemNoFromValue(x);
			});
		}

		/// <summary>
		/// Returns the index of the largest listed size not above value, or 0 when value is below
		/// every entry: 20 gives index 3 (18), 5 gives 0, and 100 gives 8 (72).
		/// </summary>
		private int GetItemNoFromValue(double value)
		{
			int nRet = 0;
			for (int i = 0; i < this.FontSizes.Count; i++)
			{
				if (value < this.FontSizes[i].FontSize)
				{
					break;
				}
				nRet = i;
			}
			return nRet;
		}
	}
}
