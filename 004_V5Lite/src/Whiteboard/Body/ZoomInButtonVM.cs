/*
 * Zoom-in button, enabled while the current rate index is below the last index. With RateNum 5,
 * indices 3 and below allow RateUp, but index 4 does not.
 */
using System;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
	public class ZoomInButtonVM : ToolBarNormalButtonVM
	{
		public ZoomInButtonVM(WhiteboardModel whiteboardModel) : base(whiteboardModel)
		{
			// CombineLatest produces nothing until both streams have given a value.
			var canExecute = WhiteboardModel.ScaleSetting.CurrentRateNo.CombineLatest(
				WhiteboardModel.ScaleSetting.RateNum, (a, b) => a < b - 1);
			Command = canExecute.ToReactiveCommand().AddTo(Disposable);
			Command.Subscribe(_ =>
			{
				WhiteboardModel.RateUp();
			}).AddTo(Disposable);
			IsEnabled = canExecute.ToReactiveProperty().AddTo(Disposable);
		}
	}
}
