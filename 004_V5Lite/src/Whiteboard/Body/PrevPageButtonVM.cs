/*
 * Enables a previous-page toolbar command only while the current zero-based page index is above 0
 * and forwards each execution to the model's PrevPage; IsEnabled mirrors the same condition.
 */
using System;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
    public class PrevPageButtonVM : ToolBarNormalButtonVM
    {
        public PrevPageButtonVM(WhiteboardModel whiteboardModel) : base(whiteboardModel)
        {
            var canExecute = WhiteboardModel.CurrentPageNo.Select(x => x > 0);

            Command = canExecute.ToReactiveCommand().AddTo(Disposable);
            Command.Subscribe
            (
                _ => this.WhiteboardModel.PrevPage()
            ).AddTo(Disposable);

            IsEnabled = canExecute.ToReactiveProperty().AddTo(Disposable);
        }
    }
}
