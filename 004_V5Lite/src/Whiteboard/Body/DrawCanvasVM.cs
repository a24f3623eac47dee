/*
 * Keeps an observable list of annotation view models in step with the annotations of a
 * ViewerCanvasCli. The constructor builds models for the annotations already present and can
 * subscribe to the add and remove events. Those handlers queue their work on the UI dispatcher,
 * and OnAddAnnotationCore or the removal block then updates Shapes, the dictionary and
 * CanvasAnnotationCount together. Dispose unsubscribes, disposes every model and clears all three.
 */
#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Disposables;
using System.Windows;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using libvm5wbWrapper;

#endregion

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// 注釈の描画領域view を扱うクラス。
    /// 注釈が追加された際は描画し、注釈が削除された場合は、注釈の描画リソースを破棄する
    /// </summary>
    public class DrawCanvasVM : BindableBase, System.IDisposable
    {
        /// <summary>
        /// 表示している注釈のリスト
        /// </summary>
        public ObservableCollection<DrawAnnotationVM> Shapes { get; set; }

        /// <summary>
        /// 描画領域に表示されている図形の数
        /// </summary>
        public ReactiveProperty<int> CanvasAnnotationCount { get; private set; }

        /// <summary>
        /// Maps each native annotation to its single view model. Adds use it to skip duplicates,
        /// and removals use it to find the model to dispose. Lookups go through the key's Equals
        /// and GetHashCode, which is why the hash is logged.
        /// </summary>
        private Dictionary<IAnnotationCli, DrawAnnotationVM> dict;

        private AnnotationVMFactory annotationVMFactory;

        /// <summary>
        /// Owns the CanvasAnnotationCount subscription, which is released in Dispose.
        /// </summary>
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        /// <summary>
        /// Set by Dispose. Callbacks already queued on the dispatcher may run after disposal, so
        /// they check this flag first.
        /// </summary>
        private bool disposed;

        private ViewerCanvasCli canvasCli;

        /// <summary>
        /// Passing false for enablesAnnotationChangeEventReceive gives a snapshot: the existing
        /// annotations are drawn once, and later additions and removals are not shown.
        /// </summary>
        public DrawCanvasVM(ViewerCanvasCli canvasCli, AnnotationVMFactory annotationVMFactory, bool enablesAnnotationChangeEventReceive = true)
        {
            Logging.Instance.Log(Logging.Level.Info, "[In] DrawCanvasVM.DrawCanvasVM()");

            this.canvasCli = canvasCli;
            this.Shapes = new ObservableCollection<DrawAnnotationVM>();
            this.dict = new Dictionary<IAnnotationCli, DrawAnnotationVM>();

            this.annotationVMFactory = annotationVMFactory;

            this.CanvasAnnotationCount = new ReactiveProperty<int>(0).AddTo(this.Disposable);

            // 注釈の削除、追加に対するイベントを登録する
            if (enablesAnnotationChangeEventReceive)
            {
                // Subscribing before the initial loop means an annotation can arrive both through
                // the loop and through a queued event. The dictionary check in OnAddAnnotationCore
                // keeps only one model for it.
                this.canvasCli.OnAddAnnotation += this.OnAddAnnotation;
                this.canvasCli.OnRemoveAnnotation += this.OnRemoveAnnotation;
            }

            Logging.Instance.Log(Logging.Level.Info, " DrawCanvasVM.DrawCanvasVM() annotation count:{0}", this.canvasCli.Annotations.Count);
            // 初期描画
            for (int i = 0; i < this.canvasCli.Annotations.Count; i++)
            {
                Logging.Instance.Log(Logging.Level.Info, " DrawCanvasVM.DrawCanvasVM() is null:{0}", i, this.canvasCli.Annotations[i] == null);
                if (this.canvasCli.Annotations[i] == null)
                {
                    continue;
                }
                Logging.Instance.Log(Logging.Level.Info, " DrawCanvasVM.DrawCanvasVM() no:{0}, ID:{1}, hash:{2}", i, this.canvasCli.Annotations[i].ID, this.canvasCli.Annotations[i].GetHashCode());
                // This only logs the duplicate; the duplicate is actually skipped inside
                // OnAddAnnotationCore.
                if (dict.ContainsKey(this.canvasCli.Annotations[i]))
                {
                    Logging.Instance.Log(Logging.Level.Info, " DrawCanvasVM.DrawCanvasVM() already exists no:{0}, ID:{1}, hash:{2}", i, this.canvasCli.Annotations[i].ID, this.canvasCli.Annotations[i].GetHashCode());
                }
                this.OnAddAnnotationCore(this.canvasCli.Annotations[i]);
            }

            Logging.Instance.Log(Logging.Level.Info, "[Out] DrawCanvasVM.DrawCanvasVM()");
        }

        ~DrawCanvasVM()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // The flag is set first, so add and remove callbacks that are still queued do
                // nothing once they run.
                this.disposed = true;

                // canvasCli is set to null after unsubscribing, so a repeated Dispose skips this
                // block.
                if (this.canvasCli != null)
                {
                    this.canvasCli.OnAddAnnotation -= this.OnAddAnnotation;
                    this.canvasCli.OnRemoveAnnotation -= this.OnRemoveAnnotation;
                    this.canvasCli = null;
                }

                // Each model is disposed before the collections are cleared, so subclasses can
                // detach from their native annotations.
                foreach (var shape in this.Shapes)
                {
                    shape?.Dispose();
                }
                this.Shapes.Clear();
                this.dict.Clear();
                this.Disposable.Dispose();
            }
        }

        private void OnAddAnnotation(IAnnotationCli annotationCli)
        {
            // BeginInvoke queues the work and returns at once. Shapes, which the view binds to, is
            // therefore changed only on the dispatcher thread, and the raising thread does not
            // wait.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                Logging.Instance.Log(Logging.Level.Info, "[In] DrawCanvasVM.OnAddAnnotation()");

                if (annotationCli == null)
                {
                    return;
                }

                Logging.Instance.Log(Logging.Level.Info, " OnAddAnnotation() type:{0} id:{1}", annotationCli.GetType(), annotationCli.ID);

                // The view model can be disposed between queueing and running, and then the add is
                // dropped.
                if (disposed)
                {
                    return;
                }

                Logging.Instance.Log(Logging.Level.Info, " DrawCanvasVM.OnAddAnnotation() ID:{0}, hash:{1}", annotationCli.ID, annotationCli.GetHashCode());

                this.OnAddAnnotationCore(annotationCli);

                Logging.Instance.Log(Logging.Level.Info, "[Out] DrawCanvasVM.OnAddAnnotation()");
            }));
        }

        private void OnRemoveAnnotation(IAnnotationCli annotationCli)
        {
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                Logging.Instance.Log(Logging.Level.Info, "[In] DrawCanvasVM.OnRemoveAnnotation()");

                if (annotationCli == null)
                {
                    return;
                }

                Logging.Instance.Log(Logging.Level.Info, " OnRemoveAnnotation() type:{0} id:{1}", annotationCli.GetType(), annotationCli.ID);

                if (disposed)
                {
                    return;
                }

                Logging.Instance.Log(Logging.Level.Info, " DrawCanvasVM.OnRemoveAnnotation() ID:{0}, hash:{1}", annotationCli.ID, annotationCli.GetHashCode());
                if (annotationCli == null)
                {
                    return;
                }

                // An annotation that was never added, for example because the factory returned
                // null for it, is ignored and the count is left unchanged.
                if (dict.ContainsKey(annotationCli))
                {
                    var draw = dict[annotationCli];
                    
                    // The model is disposed before it leaves Shapes, so it releases its
                    // subscriptions even if the view still holds it.
                    draw.Dispose();
                    this.Shapes.Remove(draw);
                    dict.Remove(annotationCli);
                    // The counter is decremented only together with a dictionary removal, so it
                    // stays equal to the number of entries in the dictionary.
                    this.CanvasAnnotationCount.Value--;
                }

                Logging.Instance.Log(Logging.Level.Info, "[Out] DrawCanvasVM.OnRemoveAnnotation()");
            }));
        }

        private void OnAddAnnotationCore(IAnnotationCli annotationCli)
        {
            Logging.Instance.Log(Logging.Level.Info, "[In] DrawCanvasVM.OnAddAnnotationCore()");

            if (disposed)
            {
                return;
            }

            if (annotationCli == null)
            {
                Logging.Instance.Log(Logging.Level.Info, " DrawCanvasVM.OnAddAnnotationCore() annotation is null");
                return;
            }

            // A second add of the same annotation returns here, so no duplicate model is created
            // and the count is not raised twice.
            if (dict.ContainsKey(annotationCli))
            {
                return;
            }

            // A null result means there is no model for this annotation, so nothing is added and
            // the count does not change.
            var draw = this.annotationVMFactory.Create(annotationCli);
            if (draw == null)
            {
                return;
            }

            this.Shapes.Add(draw);
            dict.Add(annotationCli, draw);
            this.CanvasAnnotationCount.Value++;

            Logging.Instance.Log(Logging.Level.Info, "[Out] DrawCanvasVM.OnAddAnnotationCore()");
        }
    }
}
