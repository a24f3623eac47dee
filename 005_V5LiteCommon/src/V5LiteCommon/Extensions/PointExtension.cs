/*
 * Treats WPF Points as two-dimensional vectors, returning new points from component-wise addition,
 * subtraction and scaling.
 */
using System.Windows;

namespace V5LiteCommon.Extensions
{
    public static class PointExtension
    {
        public static Point Add(this Point point, Point delta)
        {
            return new Point(point.X + delta.X, point.Y + delta.Y);
        }

        public static Point Subtract(this Point point, Point delta)
        {
            return new Point(point.X - delta.X, point.Y - delta.Y);
        }

        public static Point Multiply(this Point point, double m)
        {
            return new Point(point.X * m, point.Y * m);
        }

        /// <summary>
        /// Exact comparison: a residue such as 1e-15 left by earlier arithmetic counts as non-zero.
        /// </summary>
        public static bool IsZero(this Point point)
        {
            return (point.X == 0 && point.Y == 0);
        }
    }
}
