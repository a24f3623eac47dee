/*
 * Converts a GDI+ Bitmap either into bytes encoded in a chosen image format or into a frozen WPF
 * BitmapSource.
 */
using System.IO;

namespace V5LiteCommon.Extensions
{
    public static class DrawingBitmapExtension
    {
        public static byte[] ToArray(this System.Drawing.Bitmap bitmap, System.Drawing.Imaging.ImageFormat imageFormat)
        {
            byte[] data;
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, imageFormat);
                data = ms.ToArray();
            }
            return data;
        }

        /// <summary>
        /// Extension method for System.Drawing.Bitmap
        /// Convert a System.Drawing.Bitmap to System.Windows.Media.Imaging.BitmapSource.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource ToBitmapSource(this System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null) { return null; }

            // A clone, disposed when the block ends, supplies the GDI handle, so the caller's
            // bitmap is only read. A null bitmap returns null before this point.
            using (var src = (System.Drawing.Bitmap)bitmap.Clone())
            {
                var hBitmap = src.GetHbitmap();
                var result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero,
                    System.Windows.Int32Rect.Empty, 
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                // GetHbitmap creates a GDI object that the garbage collector does not release.
                // CreateBitmapSourceFromHBitmap has already copied its pixels, so the object is
                // deleted here.
                Win32.DeleteObject(hBitmap);
                // Freezing makes the result read-only and usable from threads other than the one
                // that created it.
                result.Freeze();
                return result;
            }
        }
    }
}
