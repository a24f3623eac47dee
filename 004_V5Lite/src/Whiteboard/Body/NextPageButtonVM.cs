/*
 * Enables a next-page toolbar command only while the current zero-based page index is below the
 * last index, and forwards each execution to the whiteboard model's NextPage; IsEnabled mirrors
 * the same condition.
 */
using System;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
    public class NextPageButtonVM : ToolBarNormalButtonVM
    {
        public NextPageButtonVM(WhiteboardModel whiteboardModel) : base(whiteboardModel)
        {
            // CombineLatest emits only after both sources have a value; with PageNum 5, indexes 0
            // to 3 allow advancing, while at index 4 the test 4 < 4 is false.
            var canExecute = WhiteboardModel.CurrentPageNo.CombineLatest(
                WhiteboardModel.PageNum,
                (a, b) => a < (b - 1)
            );

            Command = canExecute.ToReactiveCommand().AddTo(Disposable);
            Command.Subscribe
            (
                _ => this.WhiteboardModel.NextPage()
            ).AddTo(Disposable);

            IsEnabled = canExecute.ToReactiveProperty().AddTo(Disposable);
        }
    }
}
