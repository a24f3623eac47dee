/*
 * Creates the custom cursors for freehand drawing, shapes and text once, at construction, and
 * hands them out by MouseCursorType. Each image is loaded from an application resource and copied
 * into a separate bitmap. It is then scaled by the main window's DPI relative to 96, and wrapped
 * with a hotspot scaled the same way. GetCursor returns null for any type without a prepared
 * cursor, and Dispose releases every prepared cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// マウスカーソルの情報
    /// </summary>
    internal struct MouseCursorInfo
    {
        /// <summary>
        /// Relative resource path of the cursor image.
        /// </summary>
        public string ImageUri;
        /// <summary>
        /// Click point in image pixels before DPI scaling.
        /// </summary>
        public System.Drawing.Point Hotspot;

        public MouseCursorInfo(string imageUri, System.Drawing.Point hotspot)
        {
            ImageUri = imageUri;
            Hotspot = hotspot;
        }
    }

    /// <summary>
    /// マウスカーソル生成時の入力値
    ///   画像
    ///   ホットスポット
    /// </summary>
    internal struct MouseCursorInput
    {
        /// <summary>
        /// Image already resized for the display DPI.
        /// </summary>
        public Bitmap Bitmap;
        public System.Drawing.Point Hotspot;

        public MouseCursorInput(Bitmap bitmap, System.Drawing.Point hotspot)
        {
            Bitmap = bitmap;
            Hotspot = hotspot;
        }
    }

    /// <summary>
    /// マウスカーソルのマネージャー
    /// 起動時のみ生成し、以降は共用する。
    /// </summary>
    public class MouseCursorManager : IDisposable
    {
        /// <summary>
        /// マウスカーソルの情報
        /// </summary>
        static readonly Dictionary<MouseCursorType, MouseCursorInfo> MouseCursorInfos = new Dictionary<MouseCursorType, MouseCursorInfo>()
        {
            {MouseCursorType.MOUSE_CURSOR_TYPE_FREE_HAND_DRAW, new MouseCursorInfo("/images/WBTool_CursolIconPen.png", new System.Drawing.Point(0, 15))},
            {MouseCursorType.MOUSE_CURSOR_TYPE_SHAPE, new MouseCursorInfo("/images/WBTool_CursolIconShape.png", new System.Drawing.Point(8, 8))},
            {MouseCursorType.MOUSE_CURSOR_TYPE_TEXT, new MouseCursorInfo("/images/WBTool_CursolIconText.png", new System.Drawing.Point(5, 10))}
        };

        /// <summary>
        /// マウスカーソル
        /// </summary>
        private Dictionary<MouseCursorType, MouseCursor> mouseCursors;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MouseCursorManager()
        {
            // Runs during construction, so Application.Current.MainWindow must already exist for
            // the DPI lookup.
            Prepare();
        }

        // デストラクタでの確実な開放
        #region DisposablePattern for class
        ~MouseCursorManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// ファイナライザで実行した時は無効
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                if(mouseCursors != null)
                {
                    // Each cursor built in Prepare is disposed here; the dictionary itself is
                    // kept.
                    foreach (MouseCursorType i in mouseCursors.Keys)
                        mouseCursors[i].Dispose();
                }
            }
        }
#endregion

        /// <summary>
        /// カーソルを返す
        /// </summary>
        /// <param name="mouseCursorType"></param>
        public System.Windows.Input.Cursor GetCursor(MouseCursorType mouseCursorType)
        {
            // Null comes back for any type not among the three prepared; a WPF element given a
            // null Cursor falls back to the cursor it inherits.
            System.Windows.Input.Cursor ret = null;
            if (mouseCursors.ContainsKey(mouseCursorType))
            {
                ret = mouseCursors[mouseCursorType].Cursor;
            }
            return ret;
        }

        #region private
        /// <summary>
        /// 準備
        /// </summary>
        private void Prepare()
        {
            //スケール
            System.Windows.Point scale = this.GetAdjustScale();

            //カーソルの保持先
            mouseCursors = new Dictionary<MouseCursorType, MouseCursor>();

            //マウスカーソルを準備
            foreach (MouseCursorType k in MouseCursorInfos.Keys)
            {
                //マウスカーソル用の画像の取得
                System.IO.Stream stream =
                    System.Windows.Application.GetResourceStream(
                        new Uri(MouseCursorInfos[k].ImageUri,
                        UriKind.Relative)).Stream;

                // Copying into a new Bitmap inside the using block detaches the result from the
                // resource stream, which is disposed right after; a GDI+ Bitmap made directly from
                // a stream needs that stream for its lifetime.
                Bitmap bmp;
                using (Bitmap src = new Bitmap(stream))
                {
                    bmp = new Bitmap(src);
                }
                stream.Dispose();

                //スケールを調整
                MouseCursorInput input = GetMouseCursorInput(bmp, MouseCursorInfos[k].Hotspot, scale);

                //カーソルの保持
                mouseCursors[k] = new MouseCursor(input.Bitmap, input.Hotspot);
            }
        }

        /// <summary>
        /// マウスカーソルの情報を取得する。
        /// </summary>
        /// <param name="originalImage">オリジナルの画像</param>
        /// <param name="originalHotspot">オリジナルのホットスポット</param>
        /// <param name="scale"></param>
        /// <returns></returns>
        private MouseCursorInput GetMouseCursorInput(Bitmap originalImage, System.Drawing.Point originalHotspot, System.Windows.Point scale)
        {
            //スケールを調整
            int width = (int)(originalImage.Width * scale.X);
            int height = (int)(originalImage.Height * scale.Y);

            // Sizes and hotspot are truncated toward zero; for example at 144 DPI the scale is
            // 1.5, a 32×32 image becomes 48×48 and a hotspot at (5, 10) becomes (7, 15).
            int adjustedHotspotX = (int)(originalHotspot.X * scale.X);
            int adjustedHotspotY = (int)(originalHotspot.Y * scale.Y);


            //最大の長さの場合は、画素位置よりかは１小さく
            if (originalHotspot.X == originalImage.Width - 1)
            {
                // A hotspot on the last pixel column is pinned to the new last column, since plain
                // scaling could land it short; for a 16-pixel-wide image at 1.5, X 15 would scale
                // to 22 but becomes 23.
                adjustedHotspotX = width - 1;
            }
            if (originalHotspot.Y == originalImage.Height - 1)
            {
                // The same pinning for a hotspot on the last pixel row.
                adjustedHotspotY = height - 1;
            }
            return new MouseCursorInput(ResizeImage(originalImage, new System.Drawing.Size(width, height)),
                                        new System.Drawing.Point(adjustedHotspotX, adjustedHotspotY));
        }

        /// <summary>
        /// ディスプレイのスケールを調整してマウスカーソルを作成する割合
        /// </summary>
        /// <returns></returns>
        private System.Windows.Point GetAdjustScale()
        {
            //スケールを調整
            WindowInteropHelper wih = new WindowInteropHelper(System.Windows.Application.Current.MainWindow);
            Graphics gs = System.Drawing.Graphics.FromHwnd(wih.Handle);
            // 96 DPI gives scale 1.0, 120 gives 1.25 and 144 gives 1.5, computed separately for
            // each axis.
            return new System.Windows.Point(gs.DpiX / 96.0, gs.DpiY / 96.0);
        }

        /// <summary>
        /// リサイズされた画像を作成する
        /// </summary>
        /// <param name="originalImage"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap ResizeImage(System.Drawing.Bitmap originalImage, System.Drawing.Size size)
        {
            if (originalImage == null)
            {
                return null;
            }

            if (originalImage.Width == size.Width && originalImage.Height == size.Height)
            {
                // At scale 1.0 the original bitmap itself is returned, without a copy.
                return originalImage;
            }

            try
            {
                System.Drawing.Bitmap resizedImage;

                resizedImage = new System.Drawing.Bitmap(size.Width, size.Height);
                using (System.Drawing.Graphics gs = System.Drawing.Graphics.FromImage(resizedImage))
                {
                    // High-quality bicubic sampling smooths the enlarged cursor images.
                    gs.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    gs.DrawImage(originalImage, 0, 0, size.Width, size.Height);
                }
                return resizedImage;
            }
            catch
            {
                // If resizing throws, the unscaled original image is used.
                return originalImage;
            }
        }
        #endregion
    }
}
