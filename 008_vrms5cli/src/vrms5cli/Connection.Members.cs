/*
 * Frees the native signal connection. Both release paths end in ReleaseUnmanaged, which deletes
 * pImpl through NativeSignals.
 */
namespace vrms5cli {
    namespace signals {
        // Connection の解放処理
        internal partial class Connection {
            internal Connection() {
            }
            private unsafe void ReleaseManaged() {
                ReleaseUnmanaged();
            }
            private unsafe void ReleaseUnmanaged() {
                vrms5.signals.Connection* l = this.pImpl;
                // Clearing pImpl first means a second release finds null and deletes nothing.
                this.pImpl = null;
                if (l != null) {
                    NativeSignals.Delete(l);
                }
            }
        }
    }
}
