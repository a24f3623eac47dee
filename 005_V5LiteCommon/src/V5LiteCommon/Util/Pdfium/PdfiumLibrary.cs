/*
 * Holds one PDFium library reference per instance. The constructor calls FPDF_AddRef, and Dispose
 * calls FPDF_Release once, guarded by the disposed flag. Exceptions from either native call are
 * logged and swallowed, so a missing or failing library does not stop construction or disposal.
 */
using System;

namespace V5LiteCommon.Util.Pdfium
{
    public class PdfiumLibrary : IDisposable
    {
        bool disposed;
        protected VM5LoggingBase Logging { get; private set; }

        public PdfiumLibrary(VM5LoggingBase logging)
        {
            this.Logging = logging;
            try
            {
                Pdfium.FPDF_AddRef();
            }
            catch(Exception e)
            {
                Logging.Log(VM5LoggingBase.Level.ERROR, "  PdfiumLibrary.PdfiumLibrary() exception:{0}", e.GetType());
                Logging.Log(VM5LoggingBase.Level.ERROR, "  {0}", e.StackTrace);
            }
        }

        /// <summary>
        /// The finalizer path releases nothing, so the reference is only given back by an explicit
        /// Dispose.
        /// </summary>
        ~PdfiumLibrary()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            try
            {
                GC.SuppressFinalize(this);
            }
            catch(Exception e)
            {
                Logging.Log(VM5LoggingBase.Level.ERROR, "  PdfiumLibrary.Dispose(void) exception:{0}", e.GetType());
                Logging.Log(VM5LoggingBase.Level.ERROR, "  {0}", e.StackTrace);
            }
        }

        /// <summary>
        /// Subclasses override this to free their own resources and then call this base version,
        /// which releases the library reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    try
                    {
                        Pdfium.FPDF_Release();
                    }
                    catch (Exception e)
                    {
                        Logging.Log(VM5LoggingBase.Level.ERROR, "  PdfiumLibrary.Dispose() exception:{0}", e.GetType());
                        Logging.Log(VM5LoggingBase.Level.ERROR, "  {0}", e.StackTrace);
                    }
                    disposed = true;
                }
            }
        }
    }
}
