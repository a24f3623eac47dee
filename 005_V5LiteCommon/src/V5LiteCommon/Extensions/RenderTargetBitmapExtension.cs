/*
 * Turns a WPF RenderTargetBitmap into a GDI+ Bitmap of the requested size. It encodes the source
 * as BMP in memory, decodes that with GDI+ and draws it scaled with bicubic interpolation. The
 * caller owns the returned bitmap.
 */
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

namespace V5LiteCommon.Extensions
{
    public static class RenderTargetBitmapExtension
    {
        public static Bitmap ToDrawingBitmap(this RenderTargetBitmap renderTargetBitmap, int width, int height)
        {
            var bitmap = new Bitmap(width, height);
            using (var ms = new MemoryStream())
            {
                var encoder = new BmpBitmapEncoder { Frames = { BitmapFrame.Create(renderTargetBitmap) } };
                encoder.Save(ms);
                // Rewinds the stream after encoding so that Image.FromStream reads from the start.
                ms.Position = 0;

                using (var gc = Graphics.FromImage(bitmap))
                {
                    var img = Image.FromStream(ms);
                    gc.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    gc.DrawImage(img, 0, 0, width, height);
                }
            }

            return bitmap;
        }
    }
}
