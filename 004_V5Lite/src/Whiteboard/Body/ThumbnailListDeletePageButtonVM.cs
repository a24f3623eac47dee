/*
 * View model for the thumbnail list's delete-page button. It is visible only while the whiteboard
 * is not in view mode. Its command only raises OnDeletePagesEvent, leaving the actual deletion to
 * the event's handlers.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// サムネイル画面の「ページを削除」ボタンのVM
    /// </summary>
    public class ThumbnailListDeletePageButtonVM : ToolBarNormalButtonVM
    {
        public event System.Action OnDeletePagesEvent;

        private ReadOnlyReactiveProperty<int> SelectedIndex { get; set; }

        public ThumbnailListDeletePageButtonVM(WhiteboardModel whiteboardModel, ThumbnailListVM thumbnailListVM) : base(whiteboardModel)
        {
            // Visibility is the inverse of InViewMode and follows its changes.
            this.IsVisible = whiteboardModel.ToolSetting.InViewMode.Select(x => !x).ToReactiveProperty().AddTo(this.Disposable);
            this.SelectedIndex = thumbnailListVM.SelectedIndex.ToReadOnlyReactiveProperty().AddTo(this.Disposable);

            this.Command = new ReactiveCommand().AddTo(this.Disposable);

            // 「ページを削除」押下でObserverを呼ぶ
            this.Command.Subscribe(_ =>
            {
                // With no handler attached, pressing the button has no effect.
                if (this.OnDeletePagesEvent != null)
                {
                    this.OnDeletePagesEvent();
                }
            }).AddTo(this.Disposable);
        }
    }
}
