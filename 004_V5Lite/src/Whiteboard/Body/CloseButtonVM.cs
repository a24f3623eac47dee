/*
 * The command hides the edit toolbar by setting the shared editToolBarIsVisible property, which is
 * passed in by the caller, to false.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;

namespace V5Lite.Whiteboard.Body
{
	public class CloseButtonVM : ToolBarNormalButtonVM
	{
		public CloseButtonVM(WhiteboardModel whiteboardModel, ReactiveProperty<bool> editToolBarIsVisible)
			: base(whiteboardModel)
		{
			Command = new ReactiveCommand().AddTo(Disposable);
			Command
				.Subscribe(_ =>
				{
					editToolBarIsVisible.Value = false;
				})
				.AddTo(Disposable);
		}
	}
}
