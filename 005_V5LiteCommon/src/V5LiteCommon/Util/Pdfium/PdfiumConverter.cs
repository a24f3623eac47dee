/*
 * Opens a PDF file and renders its pages into GDI+ bitmaps through the Pdfium wrappers. Load opens
 * a FileStream, registers it with StreamManager to get an integer id, and hands PDFium a
 * file-access record. That record's callback is the static FPDF_GetBlock and its parameter is the
 * id. PDFium then reads bytes on demand through the callback, which looks the stream up again by
 * id. Page sizes are cached right after loading, and Convert renders into the locked pixels of a
 * new GDI+ bitmap. Dispose closes the document before it unregisters and closes the stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace V5LiteCommon.Util.Pdfium
{
    public class PdfiumConverter : PdfiumLibrary
    {
        /// <summary>
        /// The delegate is static, so it is never collected while native code holds its function
        /// pointer. One instance serves every document because each read finds its stream by id.
        /// </summary>
        static readonly Pdfium.FPDF_GetBlockDelegate GetBlockDelegate = new Pdfium.FPDF_GetBlockDelegate(FPDF_GetBlock);

        bool disposed;
        /// <summary>
        /// Handle to document
        /// </summary>
        IntPtr document;
        /// <summary>
        /// This id is the StreamManager key, passed to PDFium as the callback parameter. It is 0
        /// before any load, and 0 is never handed out because ids start at 1.
        /// </summary>
        int streamId;
        Stream stream;
        /// <summary>
        /// Load resets pageNum and pageSizes and LoadPageSizes fills them. GetPageSize only reads
        /// them.
        /// </summary>
        int pageNum;
        IList<SizeF> pageSizes;

        public PdfiumConverter(VM5LoggingBase logging) : base(logging)
        {
        }

        /// <summary>
        /// Closes the document first and then releases its stream. The base class finally gives
        /// back the library reference.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (document != IntPtr.Zero)
                    {
                        try
                        {
                            Pdfium.FPDF_CloseDocument(document);
                        }
                        catch (Exception e)
                        {
                            Logging.Log(VM5LoggingBase.Level.ERROR, "  PdfiumConverter.Dispose() exception:{0}", e.GetType());
                            Logging.Log(VM5LoggingBase.Level.ERROR, "  {0}", e.StackTrace);
                        }
                        // The handle is cleared even when closing threw, so the document is never
                        // closed a second time.
                        document = IntPtr.Zero;
                    }
                    if (disposing)
                    {
                        ClearStream();
                    }
                    disposed = true;
                }
            }

            base.Dispose(disposing);
        }

        void ClearStream()
        {
            // The stream leaves the registry before it is closed, so a late read callback gets
            // null and reports failure rather than touching a closed stream.
            StreamManager.Unregister(streamId);

            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }

        bool SetStream(string path)
        {
            try
            {
                // If opening fails, stream stays null and streamId keeps its earlier,
                // already-unregistered value.
                stream = File.OpenRead(path);
                streamId = StreamManager.Register(stream);

                return true;
            }
            catch (Exception e)
            {
                Logging.Log(VM5LoggingBase.Level.ERROR, "  PdfiumConverter.SetStream() exception:{0}", e.GetType());
                Logging.Log(VM5LoggingBase.Level.ERROR, "  {0}", e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Load PDF document from file
        /// </summary>
        /// <param name="path">path to file</param>
        public bool Load(string path)
        {
            // These are reset first, so after any failed load GetPageSize returns (0, 0) for every
            // index.
            pageNum = 0;
            pageSizes = null;
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // Closes the previous document and releases its stream before opening a new one.
            if (document != IntPtr.Zero)
            {
                Pdfium.FPDF_CloseDocument(document);
                document = IntPtr.Zero;
            }
            ClearStream();

            if (!SetStream(path))
            {
                return false;
            }

            try
            {
                // The id travels as the callback's param pointer, and FPDF_GetBlock casts it back
                // to int to find the stream.
                var access = new Pdfium.FPDF_FILEACCESS
                {
                    FileLen = (uint)stream.Length,
                    GetBlock = Marshal.GetFunctionPointerForDelegate(GetBlockDelegate),
                    Param = (IntPtr)streamId
                };

                // A zero handle means PDFium did not load the file. The stream then stays
                // registered until the next Load or Dispose.
                document = Pdfium.FPDF_LoadCustomDocument(access, null);
                if (document == IntPtr.Zero)
                {
                    return false;
                }

                if (!LoadPageSizes())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Logging.Log(VM5LoggingBase.Level.ERROR, "  PdfiumConverter.Load() exception:{0}", e.GetType());
                Logging.Log(VM5LoggingBase.Level.ERROR, "  {0}", e.StackTrace);
                return false;
            }

            return true;
        }

        public SizeF GetPageSize(int pageNo)
        {
            // With 3 pages, indices 0 to 2 return cached sizes, while -1 or 3 return (0, 0).
            if (pageNo < 0 || pageNum <= pageNo)
            {
                return new SizeF(0, 0);
            }

            return pageSizes[pageNo];
        }

        /// <summary>
        /// Returns a new bitmap that the caller must dispose. It returns null when the converter is
        /// disposed, no document is loaded, or any step throws.
        /// </summary>
        public Bitmap Convert(int pageNo, System.Drawing.Size outputSize, Rectangle fullImageForOriginal)
        {
            if (disposed)
            {
                return null;
            }

            if (document == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                // 32-bit ARGB gives 4 bytes per pixel in the locked buffer, which the PDFium
                // bitmap below writes into directly.
                var bmp = new Bitmap(outputSize.Width, outputSize.Height, PixelFormat.Format32bppArgb);
                var data = bmp.LockBits(new Rectangle(0, 0, outputSize.Width, outputSize.Height), ImageLockMode.ReadWrite, bmp.PixelFormat);

                // The PDFium bitmap shares bmp's pixel memory through Scan0 and Stride, so
                // rendering writes straight into bmp. It is destroyed before UnlockBits releases
                // that memory.
                IntPtr bitmapHandle = Pdfium.FPDFBitmap_CreateEx(outputSize.Width, outputSize.Height, 4, data.Scan0, data.Stride);
                // If either handle comes back zero, bmp is still returned, only without page
                // content.
                if (bitmapHandle != IntPtr.Zero)
                {
                    // The whole surface is filled first, so areas the page does not cover get a
                    // fixed background.
                    Pdfium.FPDFBitmap_FillRect(bitmapHandle, 0, 0, outputSize.Width, outputSize.Height, 0xFFFFFFFF);

                    // The page is loaded for each call and closed right after rendering, so
                    // nothing page-level is kept between renders.
                    IntPtr page = Pdfium.FPDF_LoadPage(document, pageNo);
                    if (page != IntPtr.Zero)
                    {
                        // The rectangle positions the scaled page relative to the bitmap, and
                        // anything outside outputSize is clipped.
                        Pdfium.FPDF_RenderPageBitmap(bitmapHandle, page, fullImageForOriginal.X, fullImageForOriginal.Y, fullImageForOriginal.Width, fullImageForOriginal.Height, 0, Pdfium.FPDF.NON);

                        Pdfium.FPDF_ClosePage(page);
                    }

                    Pdfium.FPDFBitmap_Destroy(bitmapHandle);
                }
                bmp.UnlockBits(data);

                return bmp;
            }
            catch (Exception e)
            {
                Logging.Log(VM5LoggingBase.Level.ERROR, "  PdfiumConverter.Convert() exception:{0}", e.GetType());
                Logging.Log(VM5LoggingBase.Level.ERROR, "  {0}", e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// PDFium calls this during the locked wrapper calls to read size bytes starting at
        /// position. It returns 1 on a full read, and 0 when the id has no stream or the read comes
        /// up short.
        /// </summary>
        static int FPDF_GetBlock(IntPtr param, uint position, IntPtr buffer, uint size)
        {
            Stream stream = StreamManager.Get((int)param);
            if (stream == null)
            {
                return 0;
            }

            byte[] array = new byte[size];
            stream.Position = position;
            // Any read shorter than size counts as failure, including one that runs past the end
            // of the file.
            if (stream.Read(array, 0, (int)size) != size)
            {
                return 0;
            }

            // Bytes are copied into PDFium's buffer only after a complete read.
            Marshal.Copy(array, 0, buffer, (int)size);

            return 1;
        }

        /// <summary>
        /// Reads the page count and then each page's width and height, storing them as floats.
        /// </summary>
        bool LoadPageSizes()
        {
            if (disposed)
            {
                return false;
            }

            if (document == IntPtr.Zero)
            {
                return false;
            }

            try
            {
                int pageNum = Pdfium.FPDF_GetPageCount(document);
                List<SizeF> pageSizes = new List<SizeF>(pageNum);

                for (int pageNo = 0; pageNo < pageNum; ++pageNo)
                {
                    double height;
                    double width;

                    Pdfium.FPDF_GetPageSizeByIndex(document, pageNo, out width, out height);

                    pageSizes.Add(new SizeF((float)width, (float)height));
                }

                // Both fields are assigned together after the loop, so an exception part-way
                // leaves the values Load reset.
                this.pageNum = pageNum;
                this.pageSizes = pageSizes;
            }
            catch(Exception e)
            {
                Logging.Log(VM5LoggingBase.Level.ERROR, "  PdfiumConverter.LoadPageSizes() exception:{0}", e.GetType());
                Logging.Log(VM5LoggingBase.Level.ERROR, "  {0}", e.StackTrace);
            }
            return true;
        }
    }
}
