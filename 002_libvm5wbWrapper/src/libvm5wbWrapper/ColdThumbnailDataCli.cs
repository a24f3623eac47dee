/*
 * Reports thumbnail results through two events: a success event carrying a PageEditorCli and a
 * failure event with no arguments. The raise_ methods are protected, so only this class or a
 * subclass fires the events. The class also holds a native thumbnail handle that the explicit
 * Dispose path disposes.
 */
using System;
using vrms5tools;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace libvm5wbWrapper
{
    // @class ColdThumbnailDataCli thumbnailの取得を行う
    public class ColdThumbnailDataCli : IDisposable
    {
        public delegate void OnThumbnailGetSuccessDelegate(PageEditorCli pageEditor);
        public delegate void OnThumbnailGetFailedDelegate();
        public event OnThumbnailGetSuccessDelegate OnThumbnailGetSuccess;
        [SpecialName]
        protected void raise_OnThumbnailGetSuccess(PageEditorCli pageEditor)
        {
            // The event is copied to a local before the null check, so a handler removed between
            // the check and the call cannot cause a null invocation.
            OnThumbnailGetSuccessDelegate handler = this.OnThumbnailGetSuccess;
            if (handler != null)
            {
                handler(pageEditor);
            }
        }
        public event OnThumbnailGetFailedDelegate OnThumbnailGetFailed;
        [SpecialName]
        protected void raise_OnThumbnailGetFailed()
        {
            // Same pattern as the success event: copy first, then test and invoke.
            OnThumbnailGetFailedDelegate handler = this.OnThumbnailGetFailed;
            if (handler != null)
            {
                handler();
            }
        }

        private readonly vrms5tools.ColdThumbnailHandle m_Thumbnail;

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the explicit path touches the handle, because the handle is itself a managed
            // object that the finalizer thread may already have cleaned up.
            if (disposing)
            {
                ((IDisposable)this.m_Thumbnail).Dispose();
            }
        }

        /// <summary>
        ///  Calls the protected Dispose method.
        ///  Dispose(true) executes when the user code calls Dispose.
        ///  Dispose(false) executes during the finalizer call.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            return;
        }
    }
}
