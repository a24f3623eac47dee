/*
 * Scales a WPF Size's width and height by one factor, returning a new Size.
 */
using System.Windows;

namespace V5LiteCommon.Extensions
{
    public static class SizeExtension
    {
        public static Size Multiply(this Size size, double m)
        {
            return new Size(size.Width * m, size.Height * m);
        }
    }
}
