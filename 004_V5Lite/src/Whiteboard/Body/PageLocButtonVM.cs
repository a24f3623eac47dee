/*
 * Exposes the current page as a one-based display number and the document's total page count, both
 * as read-only views of model state, for a page-location button built on the thumbnail-list
 * button.
 */
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace V5Lite.Whiteboard.Body
{
    public class PageLocButtonVM : ThumbnailListButtonVM
    {
        /// <summary>
        /// ページ番号（1オリジン）
        /// </summary>
        public ReadOnlyReactiveProperty<int> CurrentPageDispNo { get; private set; }

        /// <summary>
        /// 開いているドキュメントの総ページ数
        /// </summary>
        public ReadOnlyReactiveProperty<uint> PageNum { get; private set; }

        public PageLocButtonVM(WBDocumentVM wbDocumentVM, WhiteboardModel whiteboardModel) : base(whiteboardModel, wbDocumentVM)
        {
            // The inherited page index starts at zero and is shifted by one for display, so index
            // 0 shows as 1 and index 4 as 5.
            CurrentPageDispNo = CurrentPageNo.Select(x => x + 1).ToReadOnlyReactiveProperty().AddTo(Disposable);
            PageNum = whiteboardModel.PageNum.ToReadOnlyReactiveProperty().AddTo(Disposable);
        }
    }
}
