/*
 * Each execution of the toolbar button's command asks the shared whiteboard model for a print
 * through RequestPrint.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;

namespace V5Lite.Whiteboard.Body
{
	public class PrintButtonVM : ToolBarNormalButtonVM
	{
		public PrintButtonVM(WhiteboardModel whiteboardModel)
			: base(whiteboardModel)
		{
			Command = new ReactiveCommand().AddTo(Disposable);
			Command
				.Subscribe(_ =>
				{
					WhiteboardModel.RequestPrint();
				})
				.AddTo(Disposable);
		}
	}
}
