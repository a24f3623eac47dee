/*
 * Each execution of the toolbar button's command calls StartSketchbook on the shared whiteboard
 * model, and the command and its subscription are released with the base class's Disposable.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;

namespace V5Lite.Whiteboard.Body
{
	public class AddPageButtonVM : ToolBarNormalButtonVM
	{
		public AddPageButtonVM(WhiteboardModel whiteboardModel)
			: base(whiteboardModel)
		{
			Command = new ReactiveCommand().AddTo(Disposable);
			Command
				.Subscribe(_ =>
				{
					WhiteboardModel.StartSketchbook();
				})
				.AddTo(Disposable);
		}
	}
}
