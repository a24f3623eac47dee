/*
 * Backs a colour-picker button. Executing the command toggles IsOpen to show or hide the picker.
 * Picking a colour in SelectedColor sends it to the model's drawing tool, with null skipped. Color
 * mirrors the model's current tool colour for display.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Reactive.Bindings;
using System.Windows.Media;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
	public class ColorSelectVM : ToolBarNormalButtonVM
	{
		public ReactiveProperty<bool> IsOpen { get; set; }
		public ReactiveProperty<Color?> SelectedColor { get; private set; }
		public ReadOnlyReactiveProperty<Color> Color { get; set; }

		public ColorSelectVM(WhiteboardModel whiteboardModel) : base(whiteboardModel)
		{
			IsOpen = new ReactiveProperty<bool>(false).AddTo(Disposable);
			// The initial value is black, so the model receives black as soon as this subscription
			// is made.
			SelectedColor = new ReactiveProperty<Color?>(System.Windows.Media.Colors.Black).AddTo(Disposable);
			SelectedColor
				.Where(x => x.HasValue)
				.Select(x => x.Value)
				.Subscribe(x => 
				{
					WhiteboardModel.ChangeDrawingToolColor(x);
				});
			Command = new ReactiveCommand().AddTo(Disposable);
			Command
				.Subscribe(_ =>
				{
					OpenClose();
				})
				.AddTo(Disposable);

			// Color follows the model rather than SelectedColor, so it shows the tool's real
			// colour whichever path changed it.
			Color = 
				this.WhiteboardModel.DrawingToolInfoRX.Color
				.ToReadOnlyReactiveProperty()
				.AddTo(Disposable);
		}

		private void OpenClose()
		{
			IsOpen.Value = !IsOpen.Value;
		}


	}
}
