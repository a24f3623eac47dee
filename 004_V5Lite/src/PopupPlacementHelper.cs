/*
 * Computes one custom placement for a WPF Popup, measured from the target's top-left corner. The
 * popup goes above or below the target, aligned left, centre or right, and the caller's offset is
 * then added.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace V5Lite
{
    /// <summary>
    /// Popup の CustomPopupPlacementCallback 用の配置計算
    /// </summary>
    public static class PopupPlacementHelper
    {
        public enum VerticalPlacement
        {
            Top,
            Bottom,
        }

        public enum HorizontalPlacement
        {
            Left,
            Center,
            Right,
        }

        /// <summary>
        /// 対象要素の上または下に、左揃え・中央揃え・右揃えでポップアップを置く
        /// </summary>
        public static CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset, VerticalPlacement vertical, HorizontalPlacement horizontal)
        {
            // Top puts the popup's bottom edge on the target's top edge. Bottom puts the popup's
            // top edge on the target's bottom edge.
            double y = vertical == VerticalPlacement.Top ? -popupSize.Height : targetSize.Height;
            double x = 0;
            if (horizontal == HorizontalPlacement.Center)
            {
                // A 200-wide target with a 100-wide popup gives x = 50. Right alignment would give
                // 100, and Left stays at 0. A popup wider than the target gets a negative x and
                // overhangs both sides.
                x = (targetSize.Width - popupSize.Width) / 2;
            }
            else if (horizontal == HorizontalPlacement.Right)
            {
                x = targetSize.Width - popupSize.Width;
            }
            // Only one placement is returned, so WPF has no alternative position to try.
            return new CustomPopupPlacement[] { new CustomPopupPlacement(new Point(x + offset.X, y + offset.Y), PopupPrimaryAxis.None) };
        }
    }
}
