/*
 * Provides an on/off toolbar button that, on each command execution, makes the laser the model's
 * edit-mode tool, and shows itself on whenever the current edit-mode tool equals the laser.
 */
using System;
using System.Reactive.Linq;
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
    public class PointingInEditModeButtonVM : ToolBarOnOffButtonVM
    {
        /// <summary>
        /// WhiteboardModelに指定するツールタイプ
        /// </summary>
        private const WhiteboardToolType_tag ToolType = WhiteboardToolType_tag.WhiteboardToolTypeLaser;

        public PointingInEditModeButtonVM(WhiteboardModel whiteboardModel) : base(whiteboardModel)
        {
            Command = new ReactiveCommand().AddTo(Disposable);
            Command.Subscribe(_ => this.WhiteboardModel.SetEditModeTool(ToolType));

            // IsOn starts false until the tool stream emits, and ReactivePropertyMode.Default
            // raises no change when the comparison gives the same result twice.
            IsOn = WhiteboardModel.ToolSetting.CurrentEditModeTool
                .Select(x => x == ToolType)
                .ToReactiveProperty(false, ReactivePropertyMode.Default)
                .AddTo(Disposable);
        }
    }
}
