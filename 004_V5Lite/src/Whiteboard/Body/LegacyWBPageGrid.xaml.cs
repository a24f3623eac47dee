/*
 * Code-behind for the legacy page grid. The constructor loads the XAML layout through
 * InitializeComponent and logs entry and exit, and the finalizer only logs and releases nothing.
 */
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using libvm5wbWrapper;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System.Windows.Controls.Primitives;
using System.Windows.Media.TextFormatting;
using V5LiteCommon;

namespace V5Lite.Whiteboard.Body
{
    /// <summary>
    /// LegacyWBPageGrid.xaml の相互作用ロジック。
    /// WPF動作バインド担当
    /// </summary>
    public partial class LegacyWBPageGrid : Grid
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public LegacyWBPageGrid()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[In] LegacyWBPageGrid.LegacyWBPageGrid()");
            // Must run before any element declared in the XAML is touched.
            InitializeComponent();
            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[Out] LegacyWBPageGrid.LegacyWBPageGrid()");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~LegacyWBPageGrid()
        {
            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[In] LegacyWBPageGrid.~LegacyWBPageGrid()");
            Logging.Instance.Log(VM5LoggingBase.Level.LEVEL_VERBOSE, "[Out] LegacyWBPageGrid.~LegacyWBPageGrid()");
        }
    }
}
