/*
 * Exposes a native notifier pointer to managed code as an Action delegate that calls it through
 * the stored field. Disposal makes two native calls on the pointer, then clears the field.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.ExceptionServices;

namespace c {
    internal partial class FnWrapper : IDisposable {
        unsafe std.Notifier* fn;

        public unsafe static Action wrap(std.Notifier* fn) => new Action(new FnWrapper(fn).invoke);

        unsafe void ec() {
            std.Notifier* r = fn;
            if(r != null) {
                fln.Notifier_12(r);
                fln.Notifier_4(r, 40);
            }
            // Clearing the field makes any later disposal skip the native calls, so releasing
            // twice does nothing.
            fn = null;
        }

        unsafe void ed() {
            std.Notifier* r = fn;
            if(r != null) {
                fln.Notifier_12(r);
                fln.Notifier_4(r, 40);
            }
            fn = null;
        }

        unsafe void invoke() => fln.Notifier_11(fn);

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            // ec and ed have identical bodies, so both disposal paths release the pointer the same
            // way.
            if(A_0)
                ec();
            else
                ed();
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
