/*
 * Holds the visibility state of the minimized conference window's application bar, plus a
 * read-only flag copied from the conference feature's contact-center mode. The constructor logs
 * its entry and exit. Dispose releases the visibility property through its CompositeDisposable.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using Reactive.Bindings;
using Reactive.Bindings.Extensions;

using V5LiteCommon;

namespace V5Lite
{
    public class MinApplicationBarGridVM : IDisposable
    {
        private V5Lite.Models.RXLibVM5 rxLibVM5;

        public ReactiveProperty<bool> IsMinApplicationBarVisible { get; private set; }
        public ReadOnlyReactiveProperty<bool> IsElapsedTimeOnly { get; private set; }

        private CompositeDisposable Disposable { get; } = new CompositeDisposable();

        public MinApplicationBarGridVM(Models.RXLibVM5 rxLibVM5)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] ApplicationBarGridVM");

            this.rxLibVM5 = rxLibVM5;

            // お客様サポート画面用のアプリケーションバー
            IsElapsedTimeOnly = this.rxLibVM5.ConferenceFeature.IsContactCenterMode.ToReadOnlyReactiveProperty();

            IsElapsedTimeOnly.Do(x => Logging.Instance.Log(VM5LoggingBase.Level.Debug, "  ApplicationBarGridVM IsElapsedTimeOnly x : {0}", x));

            // 最小化した会議室ウィンドウのアプリケーションバーの表示制御用プロパティ
            IsMinApplicationBarVisible = new ReactiveProperty<bool>(false).AddTo(Disposable);

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] ApplicationBarGridVM");
        }
        /// <summary>
        /// The finalizer passes false, so the CompositeDisposable is released only by an explicit
        /// Dispose() call.
        /// </summary>
        ~MinApplicationBarGridVM()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }
    }
}
