/*
 * Wraps the native PDFium functions used to load documents, read page sizes and render pages into
 * bitmaps. Each public method forwards to its P/Invoke declaration while holding one static lock.
 * At most one call into the library runs at a time, across all threads and all documents.
 * FPDF_FILEACCESS and FPDF_GetBlockDelegate let PDFium pull file bytes through a managed callback
 * rather than open a path itself. The FPDF flags select rendering options.
 */
using System;
using System.Runtime.InteropServices;

namespace V5LiteCommon.Util.Pdfium
{
    public static class Pdfium
    {
        /// <summary>
        /// A single lock covers all wrappers, so a long render on one thread blocks page loads,
        /// size queries and document closes on every other thread until it returns.
        /// </summary>
        static readonly object LockObj = new object();

        /// <summary>
        /// These are the raw imports. The nested class is private, so code outside Pdfium can only
        /// reach the locked wrappers below.
        /// </summary>
        static class NativeMethods
        {
            [DllImport("pdfium.dll")]
            public static extern void FPDF_AddRef();
            [DllImport("pdfium.dll")]
            public static extern void FPDF_Release();
            /// <summary>
            /// With CharSet.Unicode the password is marshalled as a UTF-16 string, and a null
            /// password is passed as a null pointer.
            /// </summary>
            [DllImport("pdfium.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr FPDF_LoadCustomDocument([MarshalAs(UnmanagedType.LPStruct)] FPDF_FILEACCESS access, string password);
            [DllImport("pdfium.dll", CharSet = CharSet.Unicode)]
            public static extern IntPtr FPDF_LoadMemDocument(byte[] data_buf, int size, string password);
            [DllImport("pdfium.dll")]
            public static extern void FPDF_CloseDocument(IntPtr document);
            [DllImport("pdfium.dll")]
            public static extern int FPDF_GetPageCount(IntPtr document);
            /// <summary>
            /// Width and height are returned through out parameters. The status result is passed
            /// through unchanged, and LoadPageSizes ignores it.
            /// </summary>
            [DllImport("pdfium.dll")]
            public static extern int FPDF_GetPageSizeByIndex(IntPtr document, int page_index, out double width, out double height);
            [DllImport("pdfium.dll")]
            public static extern IntPtr FPDF_LoadPage(IntPtr document, int page_index);
            [DllImport("pdfium.dll")]
            public static extern void FPDF_ClosePage(IntPtr page);
            /// <summary>
            /// start_x and start_y place the page's top-left corner within the bitmap, and size_x
            /// and size_y give the size the page is scaled to. Negative starts combined with sizes
            /// larger than the bitmap therefore crop into an enlarged page. A rotate value of 0
            /// leaves the page unrotated.
            /// </summary>
            [DllImport("pdfium.dll")]
            public static extern void FPDF_RenderPageBitmap(IntPtr bitmapHandle, IntPtr page, int start_x, int start_y, int size_x, int size_y, int rotate, FPDF flags);
            /// <summary>
            /// first_scan and stride let PDFium draw straight into memory the caller owns, such as
            /// the locked pixels of a GDI+ bitmap. That memory must stay valid until the PDFium
            /// bitmap is destroyed.
            /// </summary>
            [DllImport("pdfium.dll")]
            public static extern IntPtr FPDFBitmap_CreateEx(int width, int height, int format, IntPtr first_scan, int stride);
            [DllImport("pdfium.dll")]
            public static extern void FPDFBitmap_FillRect(IntPtr bitmapHandle, int left, int top, int width, int height, uint color);
            [DllImport("pdfium.dll")]
            public static extern IntPtr FPDFBitmap_Destroy(IntPtr bitmapHandle);
        }

        /// <summary>
        /// PdfiumLibrary calls AddRef once when an instance is constructed and Release once when it
        /// is explicitly disposed.
        /// </summary>
        public static void FPDF_AddRef()
        {
            lock (LockObj)
            {
                NativeMethods.FPDF_AddRef();
            }
        }

        public static void FPDF_Release()
        {
            lock (LockObj)
            {
                NativeMethods.FPDF_Release();
            }
        }

        /// <summary>
        /// The GetBlock pointer inside access must stay callable while the document is open.
        /// PdfiumConverter holds its delegate in a static field, which keeps the delegate from
        /// being collected.
        /// </summary>
        public static IntPtr FPDF_LoadCustomDocument(FPDF_FILEACCESS access, string password)
        {
            lock (LockObj)
            {
                return NativeMethods.FPDF_LoadCustomDocument(access, password);
            }
        }

        public static IntPtr FPDF_LoadMemDocument(byte[] data_buf, int size, string password)
        {
            lock (LockObj)
            {
                return NativeMethods.FPDF_LoadMemDocument(data_buf, size, password);
            }
        }

        public static void FPDF_CloseDocument(IntPtr document)
        {
            lock (LockObj)
            {
                NativeMethods.FPDF_CloseDocument(document);
            }
        }

        public static int FPDF_GetPageCount(IntPtr document)
        {
            lock (LockObj)
            {
                return NativeMethods.FPDF_GetPageCount(document);
            }
        }

        public static int FPDF_GetPageSizeByIndex(IntPtr document, int page_index, out double width, out double height)
        {
            lock (LockObj)
            {
                return NativeMethods.FPDF_GetPageSizeByIndex(document, page_index, out width, out height);
            }
        }

        public static IntPtr FPDF_LoadPage(IntPtr document, int page_index)
        {
            lock (LockObj)
            {
                return NativeMethods.FPDF_LoadPage(document, page_index);
            }
        }

        public static void FPDF_ClosePage(IntPtr page)
        {
            lock (LockObj)
            {
                NativeMethods.FPDF_ClosePage(page);
            }
        }

        public static void FPDF_RenderPageBitmap(IntPtr bitmapHandle, IntPtr page, int start_x, int start_y, int size_x, int size_y, int rotate, FPDF flags)
        {
            lock (LockObj)
            {
                NativeMethods.FPDF_RenderPageBitmap(bitmapHandle, page, start_x, start_y, size_x, size_y, rotate, flags);
            }
        }

        public static IntPtr FPDFBitmap_CreateEx(int width, int height, int format, IntPtr first_scan, int stride)
        {
            lock (LockObj)
            {
                return NativeMethods.FPDFBitmap_CreateEx(width, height, format, first_scan, stride);
            }
        }

        public static void FPDFBitmap_FillRect(IntPtr bitmapHandle, int left, int top, int width, int height, uint color)
        {
            lock (LockObj)
            {
                NativeMethods.FPDFBitmap_FillRect(bitmapHandle, left, top, width, height, color);
            }
        }

        public static IntPtr FPDFBitmap_Destroy(IntPtr bitmapHandle)
        {
            lock (LockObj)
            {
                return NativeMethods.FPDFBitmap_Destroy(bitmapHandle);
            }
        }

        /// <summary>
        /// Sequential layout keeps the fields in declaration order: the file length, the read
        /// callback pointer, and the value PDFium hands back to that callback as its first
        /// argument.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class FPDF_FILEACCESS
        {
            public uint FileLen { get; set; }
            public IntPtr GetBlock { get; set; }
            public IntPtr Param { get; set; }
        }

        /// <summary>
        /// The values are bit flags that combine with |. PdfiumConverter passes NON, so none of
        /// these options are set when it renders.
        /// </summary>
        [Flags]
        public enum FPDF
        {
            NON = 0,
            ANNOT = 0x01,
            LCD_TEXT = 0x02,
            NO_NATIVETEXT = 0x04,
            GRAYSCALE = 0x08,
            DEBUG_INFO = 0x80,
            NO_CATCH = 0x100,
            RENDER_LIMITEDIMAGECACHE = 0x200,
            RENDER_FORCEHALFTONE = 0x400,
            PRINTING = 0x800,
            REVERSE_BYTE_ORDER = 0x10
        }

        /// <summary>
        /// Uses Cdecl to match the native read callback. It returns nonzero once size bytes from
        /// position have been copied into buffer, and 0 on failure, as FPDF_GetBlock does.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int FPDF_GetBlockDelegate(IntPtr param, uint position, IntPtr buffer, uint size);
    }
}
