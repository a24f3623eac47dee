/*
 * Backs the text toolbar button. Executing Command selects the text tool on the model, and IsOn
 * mirrors whether the model's current edit tool equals the text tool.
 */
using libvm5wbWrapper;
using System;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
	public class TextButtonVM : ToolBarOnOffButtonVM
	{
		const WhiteboardToolType_tag ToolType = WhiteboardToolType_tag.WBToolType_Text;

		public TextButtonVM(WhiteboardModel whiteboardModel) : base(whiteboardModel)
		{
			Command = new ReactiveCommand().AddTo(Disposable);
			Command.Subscribe(_ =>
			{
				WhiteboardModel.SetEditModeTool(ToolType);
			}).AddTo(Disposable);

			IsOn = WhiteboardModel.ToolSetting.CurrentEditModeTool.Select(x => x == ToolType).ToReactiveProperty().AddTo(Disposable);
		}
	}
}
