/*
 * Offers a fixed list of line weights, each paired with an image path for display, and keeps the
 * selected index in step with the drawing tool's thickness. A model thickness is mapped to the
 * nearest listed weight at or below it. Setting the index, including from that subscription, sends
 * the listed weight back to the model.
 */
using System;
using System.Collections.ObjectModel;
using Reactive.Bindings;

namespace V5Lite.Whiteboard.Body
{
	public class WeightComboBoxItem : BindableBase
	{
		public double Weight { get; private set; }

		/// <summary>
		/// ImageName is a path to the picture that represents the weight in the combo box.
		/// </summary>
		public string ImageName { get; private set; }

		public WeightComboBoxItem(double weight, string imageName)
		{
			Weight = weight;
			ImageName = imageName;
		}
	}

	public class WeightComboBoxVM : BindableBase
	{
		public ObservableCollection<WeightComboBoxItem> ImageNames { get; private set; }

		private int selectedIndex;
		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
				// Change notification is raised before the model is told, and -1 is checked next
				// because it means no selection and would be an invalid index.
				this.SetProperty(ref this.selectedIndex, value);
				if(selectedIndex == -1)
				{
					return;
				}
				// The weight sent is the listed value, so a model thickness of 5 is written back
				// as 4.
				this.whiteboardModel.ChangeDrawingToolThickness(ImageNames[selectedIndex].Weight);
			}
		}

		private WhiteboardModel whiteboardModel;

		public WeightComboBoxVM(WhiteboardModel whiteboardModel, double initialValue)
		{
			this.whiteboardModel = whiteboardModel;
			this.ImageNames = new ObservableCollection<WeightComboBoxItem>();
			this.ImageNames.Add(new WeightComboBoxItem(1, "/images/WBTool_LineWeight-1_up.png"));
			this.ImageNames.Add(new WeightComboBoxItem(2, "/images/WBTool_LineWeight-2_up.png"));
			this.ImageNames.Add(new WeightComboBoxItem(4, "/images/WBTool_LineWeight-4_up.png"));
			this.ImageNames.Add(new WeightComboBoxItem(6, "/images/WBTool_LineWeight-6_up.png"));
			this.ImageNames.Add(new WeightComboBoxItem(10, "/images/WBTool_LineWeight-10_up.png"));

			// Each thickness change from the model reselects the matching item, which in turn
			// calls the setter and the model.
			this.whiteboardModel.DrawingToolInfoRX.Thickness.Subscribe(x => 
			{
				this.SelectedIndex = this.GetItemNoFromValue(x);
			});
		}

		/// <summary>
		/// Returns the index of the largest weight not above value, or 0 when value is below every
		/// entry: 5 gives index 2 (4), 0.5 gives 0, and 12 gives 4 (10).
		/// </summary>
		private int GetItemNoFromValue(double value)
		{
			int nRet = 0;
			for (int i = 0; i < this.ImageNames.Count; i++)
			{
				if (value < this.ImageNames[i].Weight)
				{
					break;
				}
				nRet = i;
			}
			return nRet;
		}
	}
}
