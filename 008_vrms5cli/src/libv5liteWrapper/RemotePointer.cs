/*
 * Holds the shared-window data handed to listeners and a per-participant pointer object whose
 * three events are raised from inside the wrapper assembly. Only the internal dispach methods
 * raise the events. Each copies the event to a local first, so a listener that unsubscribes on
 * another thread between the null check and the call cannot cause a NullReferenceException.
 */
namespace libv5liteWrapper {
    /// <summary>
    /// 共有ウィンドウのポインティング許可通知の情報
    /// </summary>
    public class V5RemoteDesktopInfo {
        public string Uri;
        public Dimension Size;
        public V5RemoteDesktopInfo(string uri, Dimension size) {
            Uri = uri;
            Size = size;
        }
    }

    /// <summary>
    /// 他参加者のリモートポインタ。表示・移動・削除をイベントで知らせる
    /// </summary>
    public class V5RemotePointer {
        public delegate void PointShowHandler(V5RemotePointer pointer, bool isVisible);
        public delegate void PointMoveHandler(V5RemotePointer pointer, int x, int y);
        public delegate void PointDeleteHandler(V5RemotePointer pointer);
        public event PointShowHandler OnPointShow;
        public event PointMoveHandler OnPointMove;
        public event PointDeleteHandler OnPointDelete;

        public string DisplayName;

        public V5RemotePointer(string displayName) {
            DisplayName = displayName;
        }
        /// <summary>
        /// With no listener attached, the call does nothing.
        /// </summary>
        internal void dispachOnPointShow(bool isVisible) {
            PointShowHandler handler = OnPointShow;
            if (handler != null)
                handler(this, isVisible);
        }
        internal void dispachOnPointMove(int x, int y) {
            PointMoveHandler handler = OnPointMove;
            if (handler != null)
                handler(this, x, y);
        }
        internal void dispachOnPointDelete() {
            PointDeleteHandler handler = OnPointDelete;
            if (handler != null)
                handler(this);
        }
    }
}
