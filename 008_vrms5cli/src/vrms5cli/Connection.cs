/*
 * Wraps a pointer to a native vrms5 signal connection. Disconnect hands the pointer to
 * NativeSignals.Disconnect when it is set. Dispose picks its release step from the disposing flag.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace vrms5cli {
    namespace signals {
        internal partial class Connection : IDisposable {
            private unsafe vrms5.signals.Connection *pImpl = null;

            /// <summary>
            /// 接続を切断する．
            ///
            /// 接続が切断されると，delegateは動作しなくなる．
            /// </summary>
            public unsafe void Disconnect() {
                // The pointer is read once into a local, so the null test and the native call use
                // the same value.
                vrms5.signals.Connection *l = this.pImpl;
                if (l != null) {
                    NativeSignals.Disconnect(l);
                }
            }

            //マネージリソースとアンマネージリソースを解放する
            [HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
                if (disposing) {
                    ReleaseManaged();
                }
                else {
                    ReleaseUnmanaged();
                }
            }

            public void Dispose() {
                Dispose(true);
                // Tells the runtime to skip this object's finalizer, if it has one, after
                // Dispose(true) has run.
                GC.SuppressFinalize(this);
            }
        }
    }


}
