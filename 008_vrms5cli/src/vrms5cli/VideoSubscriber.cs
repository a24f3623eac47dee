/*
 * Wraps a native video subscriber and turns each renderer that the native side creates into a
 * VideoRenderer, raised through VideoRendererAddedEvent. onVideoRendererAdded builds the wrapper
 * from the native handle, connects it, and finds the owning subscriber from the native self
 * pointer. Disposing cuts the added-renderer connection before pImpl is disposed; the finalizer
 * only cuts the connection.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

using boost;
using boost.detail;
using libv5liteWrapper;
using std;
using msclr;
using vrms5;

using vrms5cli.signals;
using vrms5tools;

namespace vrms5cli {
    /// <summary>
    /// V5サブスクライバを利用するクラスのラッパー
    /// </summary>
    public partial class VideoSubscriber : IVideoSubscriber, System.IDisposable {
        public virtual event IVideoSubscriber.VideoRendererAddedHandler VideoRendererAddedEvent;
        /// <summary>
        /// The delegate is copied to a local so a concurrent unsubscribe cannot null it between the
        /// test and the call.
        /// </summary>
        protected virtual void raise_VideoRendererAddedEvent(IVideoRenderer value0) {
            var handler = VideoRendererAddedEvent;
            if (handler != null) {
                handler(value0);
            }
        }

        private vrms5cli.signals.Connection videoRendererAddedSignalConnection;

        private readonly vrms5tools.VideoSubscriberAdapter pImpl;// impl構造体のポインタを保持する

        private void destruct() {
            videoRendererAddedSignalConnection.Disconnect();
        }
        private void finalize() {
            videoRendererAddedSignalConnection.Disconnect();
        }
        /// <summary>
        /// 新しくレンダラが作られた時のハンドラ。作られたレンダラを指定して呼ばれる。
        /// 
        /// 上記のレンダラは継続して更新し続けるWPF_Imageを得ることが出来るので、描画処理などはユーザーアプリ側で行う
        /// </summary>
        unsafe private static void onVideoRendererAdded(msclr.aix* self, boost.aae* handle) {
            // connect runs before the event is raised, so subscribers receive a renderer that is
            // already linked to the native one.
            var r = new global::vrms5cli.VideoRenderer(handle);
            r.connect();// videoライブラリ側のレンダラの中身が書き変わる
            global::Module1.flq(self).raise_VideoRendererAddedEvent(r);// 新規レンダラ生成イベント
        }
        /// <summary>
        /// destruct runs inside the using block, so the connection is cut while pImpl is still
        /// alive.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            // このオブジェクトに属するすべてのリソースをクリーンアップします。
            if (disposing) {
                using (pImpl) {
                    destruct();
                    // デタッチが必要なイベントの解放
                }
            } else {
                finalize();
            }
        }

        ~VideoSubscriber() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
