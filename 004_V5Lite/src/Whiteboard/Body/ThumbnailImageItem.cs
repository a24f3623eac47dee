/*
 * One thumbnail entry, holding a page number, page id, selection flag and a reactive holder for
 * its SimpleWBPageVM. Dispose(true) disposes the held page VM and sets the holder to null, then
 * disposes both reactive properties. Finalization calls Dispose(false), which releases nothing in
 * this class.
 */
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;

namespace V5Lite.Whiteboard.Body
{
    public class ThumbnailImageItem : IDisposable
    {
        public ReactiveProperty<int> PageNo { get; set; }
        public ReactiveProperty<SimpleWBPageVM> WBPageVM { get; set; }
        public string PageId { get; private set; }
        public bool IsSelected { get; set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public ThumbnailImageItem(int pageNo, string pageId, SimpleWBPageVM wbPageVM)
        {
            this.PageNo = new ReactiveProperty<int>(pageNo).AddTo(this.Disposable);
            this.PageId = pageId;
            this.WBPageVM = new ReactiveProperty<SimpleWBPageVM>(wbPageVM).AddTo(this.Disposable);
            this.IsSelected = false;
        }

        ~ThumbnailImageItem()
        {
            this.Dispose(false);
        }

        #region ImplementIDisposable

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                if (this.WBPageVM != null)
                {
                    // Setting Value to null notifies anything bound to WBPageVM before the
                    // properties themselves are disposed.
                    if (this.WBPageVM.Value != null)
                    {
                        this.WBPageVM.Value.Dispose();    // GCが動かないバグ対策
                        this.WBPageVM.Value = null;
                    }
                }
                // Disposes the PageNo and WBPageVM properties registered in the constructor.
                this.Disposable.Dispose();
            }
        }

        #endregion
    }
}
