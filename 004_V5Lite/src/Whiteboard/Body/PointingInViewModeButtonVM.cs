/*
 * Provides an on/off toolbar button that, on each command execution, makes the laser the model's
 * view-mode tool, passing true as SetViewModeTool's second argument, and shows itself on while the
 * view-mode tool equals the laser.
 */
using System;
using System.Reactive.Linq;
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
    public class PointingInViewModeButtonVM : ToolBarOnOffButtonVM
    {
        /// <summary>
        /// WhiteboardModelに指定するツールタイプ
        /// </summary>
        private const WhiteboardToolType_tag ToolType = WhiteboardToolType_tag.WhiteboardToolTypeLaser;

        public PointingInViewModeButtonVM(WhiteboardModel whiteboardModel) : base(whiteboardModel)
        {
            Command = new ReactiveCommand().AddTo(Disposable);
            Command.Subscribe(_ => this.WhiteboardModel.SetViewModeTool(ToolType, true));

            // On-state follows the view-mode tool only, so this button and the edit-mode laser
            // button track separate settings.
            IsOn = WhiteboardModel.ToolSetting.CurrentViewModeTool
                .Select(x => x == ToolType)
                .ToReactiveProperty(false, ReactivePropertyMode.Default)
                .AddTo(Disposable);
        }
    }
}
