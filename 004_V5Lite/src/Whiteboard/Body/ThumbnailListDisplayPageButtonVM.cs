/*
 * View model for the thumbnail list's button that switches the whiteboard to the selected page.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// サムネイル画面の「画面を表示」ボタンのVM
    /// </summary>
    public class ThumbnailListDisplayPageButtonVM : ToolBarNormalButtonVM
    {
        public event System.Action OnFinished;

        private ReadOnlyReactiveProperty<int> SelectedIndex { get; set; }

        public ThumbnailListDisplayPageButtonVM(WhiteboardModel whiteboardModel, ThumbnailListVM thumbnailListVM) : base(whiteboardModel)
        {
            this.SelectedIndex = thumbnailListVM.SelectedIndex.ToReadOnlyReactiveProperty().AddTo(this.Disposable);

            // Enabled only when exactly one thumbnail is selected, its index lies in [0, PageNum)
            // and it is not the current page. With PageNum 5 and current page 2, index 3 enables
            // the button, while 2 or 5 do not. It stays disabled until all four sources have
            // emitted a value.
            this.Command = Observable.CombineLatest(
                thumbnailListVM.SelectedNum,
                this.SelectedIndex,
                this.WhiteboardModel.PageNum,
                this.WhiteboardModel.CurrentPageNo,
                (a, b, c, d) => a == 1 && b >= 0 && b < c && b!= d
            )
            .ToReactiveCommand().AddTo(this.Disposable);
            this.Command.Subscribe(_ =>
            {
                // OnFinished is raised before ChangePage, using the selected index at the moment
                // of the press.
                if (this.OnFinished != null)
                {
                    this.OnFinished();
                }
                this.WhiteboardModel.ChangePage(this.SelectedIndex.Value);
            }).AddTo(this.Disposable);
        }
    }
}
