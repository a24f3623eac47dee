/*
 * Adds the constructors and state accessors of a renderer that wraps a native renderer shared
 * pointer. Every constructor path runs the parameterless one first. That constructor creates the
 * lock, an empty current frame, an empty position and name, and empty signal connections before
 * any native handle is attached. VideoSubscriber.setOccupant reaches changeOccupant through
 * setOccupant.
 */
using System.Runtime.InteropServices;

namespace vrms5cli {
    // IVideoRenderer の残りの実装 (生成・接続・配置/固定化の状態)
    public partial class VideoRenderer {
        private bool inLayout;
        private bool topMost;

        /// <summary>
        /// ネイティブのレンダラ共有ポインタから生成する。VideoSubscriber のレンダラ追加通知で呼ばれる
        /// </summary>
        unsafe internal VideoRenderer(boost.aae* handle) : this() {
            // The chained this() call has already set up the lock and connections when pImpl is
            // assigned from the native handle.
            pImpl = new vrms5tools.VideoRendererSharedPtr(handle);
        }
        internal VideoRenderer() {
            lockObj = new object();
            currentFrame = new VideoFrame();
            position = System.Windows.Rect.Empty;
            displayName = string.Empty;
            disposeSignalConnection = new vrms5cli.signals.Connection();
            moveSignalConnection = new vrms5cli.signals.Connection();
            renderSignalConnection = new vrms5cli.signals.Connection();
            displayNameChangedConnection = new vrms5cli.signals.Connection();
            recommendedMirrorImageChangedConnection = new vrms5cli.signals.Connection();
            isOccupantChangedConnection = new vrms5cli.signals.Connection();
            frameFixedChangedConnection = new vrms5cli.signals.Connection();
        }
        /// <summary>
        /// ネイティブ側のシグナルとの接続。ネイティブのレンダラが無い場合、接続は空のまま
        /// </summary>
        internal void connect() {
        }
        internal void setOccupant(bool value) {
            changeOccupant(value);
        }
        public virtual void setInLayout([MarshalAs(UnmanagedType.U1)] bool value) {
            lock (lockObj) {
                inLayout = value;
            }
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool isInLayout() {
            return inLayout;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool isTopMost() {
            return topMost;
        }
        /// <summary>
        /// Always reports true, after passing the value to changeFrameFixed.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool frameFixedRequest([MarshalAs(UnmanagedType.U1)] bool value) {
            changeFrameFixed(value);
            return true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsFixed() {
            return isFixed;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsDisposed() {
            return isReleased;
        }
        /// <summary>
        /// Builds a new VideoRendererSharedPtr from pImpl.toStd() on each call, so each returned
        /// wrapper is a separate object.
        /// </summary>
        public virtual IVideoRenderer.VideoRendererPtrCli unwrap() {
            unsafe {
                return new IVideoRenderer.VideoRendererPtrCli(new vrms5tools.VideoRendererSharedPtr(pImpl.toStd()));
            }
        }
    }
}
