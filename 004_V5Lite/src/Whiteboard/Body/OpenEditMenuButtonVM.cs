/*
 * Provides a toolbar command with no execution condition that, on each execution, switches the
 * whiteboard model into edit mode; the command and its subscription end with the base class's
 * Disposable.
 */
using System;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
    public class OpenEditMenuButtonVM : ToolBarNormalButtonVM
    {
        public OpenEditMenuButtonVM(WhiteboardModel whiteboardModel) : base(whiteboardModel)
        {
            Command = new ReactiveCommand().AddTo(Disposable);
            Command.Subscribe 
            (
                _ => this.WhiteboardModel.ChangeToEditMode()
            ).AddTo(Disposable);
        }
    }
}
