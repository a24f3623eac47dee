#region Using Directives.

using System.Windows;
using System.Windows.Media;

#endregion

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// ホワイトボードコンポーネントの定数クラス
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// デフォルトのストロークカラー
        /// </summary>
        public static readonly Color DefaultColor = (Color)ColorConverter.ConvertFromString("#FF000000");

        /// <summary>
        /// デフォルトのストローク太さ
        /// </summary>
        public static readonly double DefaultThickness = 2;

        /// <summary>
        /// デフォルトのフォントサイズ
        /// </summary>
        public static readonly double DefaultFontSize = 18;

        /// <summary>
        /// サムネイル表示する時の大きさ
        /// </summary>
        public static readonly Size ThumbnailViewSize = new Size(120.0, 90.0);

        /// <summary>
        /// ドキュメントプレビュー表示する時の大きさ(cold なキャッシュで表示する場合)
        /// </summary>
        public static readonly Size ColdDocumentPreviewViewSize = new Size(128.0, 96.0);

        /// <summary>
        /// ドキュメントプレビュー表示する時の大きさ(hot なキャッシュで表示する場合)
        /// </summary>
        public static readonly Size HotDocumentPreviewViewSize = new Size(144.0, 108.0);

        /// <summary>
        /// 旧ホワイトボードをレンダリングする際の大きさ
        /// </summary>
        public static readonly Size LegacyViewSize = new Size(1910.0, 1910.0);
    }
}
