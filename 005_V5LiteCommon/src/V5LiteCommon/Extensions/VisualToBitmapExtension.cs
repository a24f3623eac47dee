/*
 * Renders a Visual and its descendants into a frozen RenderTargetBitmap at the given DPI by
 * painting a VisualBrush of it into a DrawingVisual.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace V5LiteCommon.Extensions
{
    public static class VisualToBitmapExtension
    {
        public static RenderTargetBitmap ToBitmap(this Visual visual, double dpiX, double dpiY)
        {
            var bounds = VisualTreeHelper.GetDescendantBounds(visual);

            var drawingVisual = new DrawingVisual();
            using (var context = drawingVisual.RenderOpen())
            {
                var visualBrush = new VisualBrush(visual);
                context.DrawRectangle(visualBrush, null, bounds);
            }

            // Pixel size is the bounds in 96-dpi units, scaled by dpi/96 and floored. For example,
            // 200 units wide at 144 dpi gives 300 pixels.
            var width = (int)Math.Floor(bounds.Width * dpiX / 96d);
            var height = (int)Math.Floor(bounds.Height * dpiY / 96d);

            var bitmap = new RenderTargetBitmap(width, height, dpiX, dpiY, PixelFormats.Pbgra32);
            bitmap.Render(drawingVisual);
            bitmap.Freeze();

            return bitmap;
        }
    }
}
