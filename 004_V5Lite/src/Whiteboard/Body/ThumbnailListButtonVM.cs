/*
 * Toggle button whose IsOn flips on each command execution. ChangeOff forces it off, as does any
 * null emitted by the model's DocumentEditorCli stream.
 */
using System;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
	public class ThumbnailListButtonVM : ToolBarOnOffButtonVM
	{
		protected ReadOnlyReactiveProperty<int> CurrentPageNo { get; private set; }

		public ThumbnailListButtonVM(WhiteboardModel whiteboardModel, WBDocumentVM wbDocumentVM) : base(null)
		{
			CurrentPageNo = whiteboardModel.CurrentPageNo.ToReadOnlyReactiveProperty().AddTo(Disposable);
			Command = new ReactiveCommand().AddTo(Disposable);
			Command.Subscribe(_ => ChangeIsOn()).AddTo(Disposable);
			IsOn = new ReactiveProperty<bool>(false).AddTo(Disposable);
			// Resets the toggle each time the editor stream reports null, so the button cannot
			// stay on without an editor.
			whiteboardModel.DocumentEditorCli
				.Where(x => x == null)
				.Subscribe(_ => { IsOn.Value = false; })
				.AddTo(Disposable);
		}

		public void ChangeOff()
		{
			IsOn.Value = false;
		}

		private void ChangeIsOn()
		{
			IsOn.Value = !IsOn.Value;
		}
	}
}
