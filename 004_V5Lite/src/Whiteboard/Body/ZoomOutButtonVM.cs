/*
 * Zoom-out button: one CurrentRateNo > 0 stream gates both the command and IsEnabled, so RateDown
 * cannot run at rate index 0.
 */
using System;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
	public class ZoomOutButtonVM : ToolBarNormalButtonVM
	{
		public ZoomOutButtonVM(WhiteboardModel whiteboardModel) : base(whiteboardModel)
		{
			var canExecute = WhiteboardModel.ScaleSetting.CurrentRateNo.Select(x => x > 0);
			Command = canExecute.ToReactiveCommand().AddTo(Disposable);
			Command.Subscribe(_ =>
			{
				WhiteboardModel.RateDown();
			}).AddTo(Disposable);
			IsEnabled = canExecute.ToReactiveProperty().AddTo(Disposable);
		}
	}
}
