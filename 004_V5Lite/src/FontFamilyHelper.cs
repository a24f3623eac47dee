/*
 * Gives the screens one shared font for normal text, read from the system's message font each time
 * it is requested.
 */
using System.Windows;
using System.Windows.Media;

namespace V5Lite.Services
{
    /// <summary>
    /// 画面で使うフォントの共通定義
    /// </summary>
    public static class FontFamilyHelper
    {
        /// <summary>
        /// 通常の文字に使うフォント(OSのメッセージ用フォント)
        /// </summary>
        public static FontFamily Common
        {
            get { return SystemFonts.MessageFontFamily; }
        }
    }
}
