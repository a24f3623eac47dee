/*
 * Renders the first page of a PDF into WPF or GDI+ bitmaps through a PdfiumConverter it owns. Load
 * opens the file. GetDrawingBitmap maps a view rectangle given in page units onto the requested
 * pixel size and has the converter render it. GetBitmapSource turns that bitmap into a
 * BitmapSource and disposes the GDI+ bitmap. The async variants run rendering on the thread pool
 * and record each running task. Dispose closes the converter and then waits for those tasks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using V5LiteCommon.Extensions;
using V5LiteCommon.Util.Pdfium;
namespace V5LiteCommon.Util
{
    public class PdfDocument : IDisposable
    {
        /// <summary>
        /// Every call in this class uses this index, so only the first page is ever rendered.
        /// </summary>
        const int KPageNo = 0;

        PdfiumConverter pdfConverter;
        bool disposed;
        /// <summary>
        /// The lock is static, so the task lists of all instances are guarded by one shared lock.
        /// </summary>
        static readonly object LockObj = new object();
        /// <summary>
        /// Holds the rendering tasks started by GetBitmapSourceAsync that have not yet completed.
        /// Dispose waits on whatever is here.
        /// </summary>
        List<Task<BitmapSource>> tasks = new List<Task<BitmapSource>>();
        VM5LoggingBase logging;

        public PdfDocument(VM5LoggingBase logging)
        {
            this.logging = logging;
            pdfConverter = new PdfiumConverter(this.logging);
        }

        ~PdfDocument()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the disposing path does any work. When the finalizer calls this with false, nothing
        /// happens.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                // This is set first so the entry points refuse new work. GetBitmapSource also
                // discards a bitmap that finishes rendering after this point.
                disposed = true;
                if (pdfConverter != null)
                {
                    pdfConverter.Dispose();
                }
                // Task.WaitAll reports failed renders as an AggregateException. It is swallowed so
                // a faulted task cannot make Dispose throw.
                try
                {
                    // Waits on a copy, so tasks that remove themselves while finishing do not
                    // change the set being waited on.
                    var taskList = tasks.ToArray();
                    Task.WaitAll(taskList);
                }
                catch(Exception)
                {
                }
            }
        }

        void AddToTask(Task<BitmapSource> task)
        {
            lock (LockObj)
            {
                tasks.Add(task);
            }
        }

        void RemoveFromTask(Task<BitmapSource> task)
        {
            lock (LockObj)
            {
                tasks.Remove(task);
            }
        }

        /// <summary>
        /// Load PDF document from file
        /// </summary>
        /// <param name="path">path to file</param>
        public bool Load(string path)
        {
            if (pdfConverter == null)
            {
                return false;
            }
            // Returns false for an empty path, a file that cannot be opened, or a file PDFium will
            // not load.
            return pdfConverter.Load(path);
        }

        public async Task<BitmapSource> GetBitmapSourceAsync(System.Windows.Size outputSize, Rect pdfViewArea)
        {
            if (disposed)
            {
                return null;
            }
            // Rendering runs on a thread-pool thread. The native calls take the single Pdfium
            // lock, so parallel requests still render one at a time.
            var task = Task.Run(
                 delegate {
                     return GetBitmapSource(outputSize, pdfViewArea);
                 });
            AddToTask(task);
            // With ConfigureAwait(false), the removal and the rest of this method may continue on
            // a pool thread rather than the caller's context.
            await task.ConfigureAwait(false);
            RemoveFromTask(task);

            // The task has already completed here, so this await only unwraps its result or
            // rethrows its exception.
            return await task;
        }

        public async Task<BitmapSource> GetBitmapSourceAsync(System.Windows.Size outputSize)
        {
            if (disposed)
            {
                return null;
            }
            if (pdfConverter == null) {
                return null;
            }
            // The page size is in PDF page units and comes back as (0, 0) when no document or page
            // is loaded.
            SizeF pageSize = pdfConverter.GetPageSize(KPageNo);
            Rect pdfViewArea = new Rect(0, 0, pageSize.Width, pageSize.Height);


            return await GetBitmapSourceAsync(outputSize, pdfViewArea);
        }


        public BitmapSource GetBitmapSource(System.Windows.Size outputSize, Rect pdfViewArea)
        {
            System.Drawing.Bitmap bitmap = GetDrawingBitmap(outputSize, pdfViewArea);
            // This is checked after rendering because Dispose may have run during the render. In
            // that case the finished bitmap is released and nothing is returned.
            if (disposed)
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
                return null;
            }

            BitmapSource bitmapSource;
            try
            {
                // Any exception during conversion is logged with the requested size and gives a
                // null result.
                bitmapSource = bitmap.ToBitmapSource();
            }
            catch (Exception e)
            {
                bitmapSource = null;
                logging.Log(VM5LoggingBase.Level.ERROR, "  PdfDocument.GetBitmapSource() exception:{0}  width:{1} height:{2}", e.GetType(), outputSize.Width, outputSize.Height);
                logging.Log(VM5LoggingBase.Level.ERROR, "  {0}", e.StackTrace);
            }
            finally
            {
                // The GDI+ bitmap is released on every path, so only the converted BitmapSource
                // leaves this method.
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
            return bitmapSource;
        }

        /// <summary>
        /// Uses the whole first page as the view area, so the full page is scaled into outputSize.
        /// </summary>
        public System.Drawing.Bitmap GetDrawingBitmap(System.Windows.Size outputSize)
        {
            if (disposed)
            {
                return null;
            }
            if (pdfConverter == null) {
                return null;
            }
            SizeF pageSize = pdfConverter.GetPageSize(KPageNo);
            Rect pdfViewArea = new Rect(0, 0, pageSize.Width, pageSize.Height);
            return GetDrawingBitmap(outputSize, pdfViewArea);
        }

        /// <summary>
        /// Convert PDF page to bitmap. 
        /// Bitmap contains pixel data to display
        /// </summary>
        /// <param name="outputSizeWPF">model size</param>
        /// <param name="pdfViewArea">model size</param>
        public System.Drawing.Bitmap GetDrawingBitmap(System.Windows.Size outputSizeWPF, Rect pdfViewArea)
        {
            if (disposed)
            {
                return null;
            }
            if (pdfConverter == null) {
                return null;
            }
            // A zero or negative size is refused up front, because a GDI+ Bitmap cannot be created
            // with a zero dimension.
            if (outputSizeWPF.Width <= 0 || outputSizeWPF.Height <= 0)
            {
                return null;
            }
            // Fractional WPF sizes are rounded up to whole pixels. For example, 100.2 by 50
            // becomes 101 by 50.
            System.Drawing.Size outputSize = new System.Drawing.Size((int)Math.Ceiling(outputSizeWPF.Width), (int)Math.Ceiling(outputSizeWPF.Height));
            System.Drawing.Rectangle fullImageForOriginal = new System.Drawing.Rectangle();
            SizeF pageSize = pdfConverter.GetPageSize(KPageNo);

            // The whole page is rendered at the scale that makes the view area fill the output,
            // and shifted so the view area's corner lands on pixel (0, 0). For a 600x800 page,
            // view area (150, 200, 300, 400) and output 600x800, the values are X =
            // -ceil(150*600/300) = -300, Y = -ceil(200*800/400) = -400, Width = ceil(600*600/300)
            // = 1200 and Height = ceil(800*800/400) = 1600. The page is drawn at twice its size,
            // and only the view area falls inside the bitmap.
            fullImageForOriginal.X = -(int)Math.Ceiling(pdfViewArea.X * outputSizeWPF.Width / pdfViewArea.Width);
            fullImageForOriginal.Y = -(int)Math.Ceiling(pdfViewArea.Y * outputSizeWPF.Height / pdfViewArea.Height);
            fullImageForOriginal.Width = (int)Math.Ceiling(outputSizeWPF.Width * pageSize.Width / pdfViewArea.Width);
            fullImageForOriginal.Height = (int)Math.Ceiling(outputSizeWPF.Height * pageSize.Height / pdfViewArea.Height);

            return pdfConverter.Convert(KPageNo, outputSize, fullImageForOriginal);
        }
    }
}
