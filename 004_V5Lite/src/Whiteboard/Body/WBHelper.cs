/*
 * Computes an aspect-preserving fit of a page into a view.
 */
using System;
using System.Windows;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// WBの一様フィット表示の計算
    /// </summary>
    public static class WBHelper
    {
        /// <summary>
        /// 元サイズを表示サイズに縦横比を保って収める倍率
        /// </summary>
        public static double GetUniformRate(Size originalSize, Size viewSize)
        {
            // The smaller axis ratio wins: original 1000x500 in view 800x600 gives min(0.8, 1.2) =
            // 0.8, so the fitted size is 800x400.
            return Math.Min(viewSize.Width / originalSize.Width, viewSize.Height / originalSize.Height);
        }

        /// <summary>
        /// 元サイズを表示サイズに縦横比を保って収めたサイズ
        /// </summary>
        public static Size GetUniformViewSize(Size originalSize, Size viewSize)
        {
            double rate = GetUniformRate(originalSize, viewSize);
            return new Size(originalSize.Width * rate, originalSize.Height * rate);
        }
    }
}
