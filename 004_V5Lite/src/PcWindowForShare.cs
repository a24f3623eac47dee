/*
 * Wraps one share target, either a desktop or an application window. The constructor used sets
 * ItemType and fills only the matching property, leaving the other null. Name and IsSameTarget
 * branch on ItemType to read the filled property.
 */
namespace V5Lite.Models
{
    /// <summary>
    /// 共有対象(デスクトップまたはアプリケーションウィンドウ)。エンジンが列挙した V5DesktopCli / V5WindowCli を保持する。
    /// </summary>
    public class PcWindowForShare
    {
        public enum ItemTypeEnum
        {
            DESKTOP,
            APP_WINDOW,
            /// <summary>
            /// APPLICATION is an alias with the same value as APP_WINDOW, so the two compare equal.
            /// </summary>
            APPLICATION = APP_WINDOW,
        }

        public ItemTypeEnum ItemType { get; private set; }

        public V5DesktopCli V5Desktop { get; private set; }

        public V5WindowCli V5Window { get; private set; }

        /// <summary>
        /// 一覧に表示する名前
        /// </summary>
        public string Name
        {
            get
            {
                return this.ItemType == ItemTypeEnum.DESKTOP ? this.V5Desktop.sysDesktopName : this.V5Window.appWindowName;
            }
        }

        public PcWindowForShare(V5DesktopCli desktop)
        {
            this.ItemType = ItemTypeEnum.DESKTOP;
            this.V5Desktop = desktop;
        }

        public PcWindowForShare(V5WindowCli window)
        {
            this.ItemType = ItemTypeEnum.APP_WINDOW;
            this.V5Window = window;
        }

        /// <summary>
        /// 同じデスクトップ/ウィンドウを指しているか(一覧の再取得後に選択を復帰するため ID で比較)
        /// </summary>
        public bool IsSameTarget(PcWindowForShare other)
        {
            if (other == null || other.ItemType != this.ItemType)
            {
                return false;
            }
            // Example: two desktop items with equal sysDesktopId match even when they are
            // different objects. A desktop never matches a window, because the type check returns
            // false first.
            return this.ItemType == ItemTypeEnum.DESKTOP
                ? this.V5Desktop.sysDesktopId == other.V5Desktop.sysDesktopId
                : this.V5Window.appWindowId == other.V5Window.appWindowId;
        }
    }
}
