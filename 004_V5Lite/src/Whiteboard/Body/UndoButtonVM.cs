/*
 * Undo button: executing it calls WhiteboardModel.Undo, and IsEnabled is true only while the
 * current page canvas has at least one annotation.
 */
using System;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
	public class UndoButtonVM : ToolBarNormalButtonVM
	{
		public UndoButtonVM(WhiteboardModel whiteboardModel, WBDocumentVM wbDocumentVM) : base(whiteboardModel)
		{
			Command = new ReactiveCommand().AddTo(Disposable);
			Command.Subscribe(_ =>
			{
				WhiteboardModel.Undo();
			}).AddTo(Disposable);
			// The command itself is not gated; IsEnabled carries the condition.
			IsEnabled = wbDocumentVM.AnnotationCountInCurrentPageCanvas.Select(x => x > 0).ToReactiveProperty().AddTo(Disposable);
		}
	}
}
