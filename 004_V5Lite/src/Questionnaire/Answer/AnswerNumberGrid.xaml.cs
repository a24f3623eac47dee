/*
 * Shows a questionnaire option's answer count as an animated bar, label and panel that open and
 * close on request. The view model arrives through DataContextChanged, and Loaded then builds the
 * update animation from the constructor's width and timing. Open and update calls can come before
 * Loaded. While the update animation is still null they set m_openedWhenEnterRoom, and Loaded
 * replays the open once the animation exists. m_IsAnswerNumberUiOpened gates updates, so counts
 * only animate between an open and a close.
 */
using System.Windows;
using System.Windows.Controls;

namespace V5Lite.Questionnaire.Answer
{
    /// <summary>
    /// AnswerNumberGrid.xaml 的交互逻辑
    /// </summary>
    public partial class AnswerNumberGrid : Grid
    {
        #region メンバ変数

        /** AnswerQuestionnaireOptionVM */
        private AnswerQuestionnaireOptionVM m_vm;

        /** AnswerNumberアニメーション */
        private UpdateAnswerNumberAnimation m_updateAnswerNumberAnimation;

        /** 幅 */
        private double m_width;

        /** 高さ */
        private double m_height;

        /** アニメーション時間(msec) */
        private int m_msec;

        /** アニメーションを遅らせる時間(msec) */
        private int m_beginAfterMsec;

        /** AnswerNumberUiが開いているかどうか */
        private bool m_IsAnswerNumberUiOpened;

        /** 入室時点で開いているか */
        private bool m_openedWhenEnterRoom;

        /** 開くアニメーション */
        private OpenAnswerNumberAnimation m_openAnswerNumberAnimation;

        /// <summary>
        /// 閉じるアニメーション
        /// </summary>
        private CloseAnswerNumberAnimation m_closeAnswerNumberAnimation;

        #endregion

        /// <summary>
        /// AnswerNumberGridコンストラクタ
        /// </summary>
        /// <param name="width">幅</param>
        /// <param name="beginAfterMsec">アニメーションを遅らせる時間(msec)</param>
        /// <param name="msec">アニメーション時間(msec)</param>
        public AnswerNumberGrid(double width, int beginAfterMsec, int msec)
        {
            InitializeComponent();

            // Width, delay and duration are only stored here; they are used when Loaded builds the
            // update animation and whenever an open or close animation is created.
            m_width = width;
            m_beginAfterMsec = beginAfterMsec;
            m_msec = msec;

            m_IsAnswerNumberUiOpened = false;
            m_openedWhenEnterRoom = false;
        }

        /// <summary>
        /// VM初期化
        /// </summary>
        /// <param name="sender">イベント引き起こしたオブジェクト(AnswerNumberGrid)</param>
        /// <param name="e">イベント情報</param>
        private void Grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerNumberGrid.Grid_DataContextChanged()");

            // A null DataContext leaves m_vm null, and a DataContext of any other type makes this
            // cast throw; open and update read AnswerNumber and AnswerSum from m_vm once the
            // animation exists.
            m_vm = (AnswerQuestionnaireOptionVM)this.DataContext;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerNumberGrid.Grid_DataContextChanged()");
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="sender">イベント引き起こしたオブジェクト(AnswerNumberGrid)</param>
        /// <param name="e">イベント引数</param>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerNumberGrid.Grid_Loaded()");

            ///高さは変わらないからハードコーディングで指定している
            m_height = 25;

            // The animated bar gets the given width minus the rest bar's width, so a width of 300
            // with a rest bar of 40 leaves 260.
            double width = m_width - AnswerNumberRestBar.Width.Value;
            m_updateAnswerNumberAnimation = new UpdateAnswerNumberAnimation(AnswerNumberBar, width, AnswerNumberLabel, AnswerNumberPanel, m_beginAfterMsec, m_msec);

            // The flag is set when opening, or an update after opening, happened before Loaded created
            // the animation. Opening again here replays that open now that the animation exists.
            if (m_vm != null && m_openedWhenEnterRoom)
            {
                OpenAnswerNumberUi();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerNumberGrid.Grid_Loaded()");
        }

        /// <summary>
        /// 回答者数を更新して回答者数アニメーションを実行
        /// </summary>
        public void QuestionnairAnswerNumberUpdated()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerNumberGrid.QuestionnairAnswerNumberUpdated()");

            // While closed, updates are dropped entirely; the next open reads the current count
            // from the view model anyway.
            if (!m_IsAnswerNumberUiOpened)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerNumberGrid.QuestionnairAnswerNumberUpdated()1");
                return;
            }

            if (m_updateAnswerNumberAnimation == null)
            {
                m_openedWhenEnterRoom = true;
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerNumberGrid.QuestionnairAnswerNumberUpdated()2");
                return;
            }

            // The panel is shown once the count is nonzero but is never hidden here, so a later
            // count of 0 leaves its visibility as it was.
            if (m_vm.AnswerNumber != 0)
            {
                AnswerNumberPanel.Visibility = Visibility.Visible;
            }
            m_updateAnswerNumberAnimation.Change(m_vm.AnswerNumber, m_vm.AnswerSum, false);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerNumberGrid.QuestionnairAnswerNumberUpdated()");
        }

        /// <summary>
        /// 回答者数UIをOpen
        /// </summary>
        public void OpenAnswerNumberUi()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerNumberGrid.OpenAnswerNumberUi()");

            m_IsAnswerNumberUiOpened = true;

            // Before Loaded m_height is still 0, so an early open starts with height 0 and the
            // replay from Loaded starts a new open animation with 25.
            m_openAnswerNumberAnimation = new OpenAnswerNumberAnimation(this, m_beginAfterMsec, m_msec);
            m_openAnswerNumberAnimation.Start(m_height);

            if (m_updateAnswerNumberAnimation != null)
            {
                // Open passes true as the last argument where count updates pass false.
                m_updateAnswerNumberAnimation.Change(m_vm.AnswerNumber, m_vm.AnswerSum, true);
            }
            else
            {
                // No update animation yet means Loaded has not run; the flag makes Loaded call
                // this method again.
                m_openedWhenEnterRoom = true;
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerNumberGrid.OpenAnswerNumberUi()");
        }

        /// <summary>
        /// 回答者数UIをClose
        /// </summary>
        public void CloseAnswerNumberUi()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] AnswerNumberGrid.CloseAnswerNumberUi()");

            m_IsAnswerNumberUiOpened = false;

            // Closing passes 0 as the delay where opening uses m_beginAfterMsec, and it leaves
            // m_openedWhenEnterRoom untouched.
            m_closeAnswerNumberAnimation = new CloseAnswerNumberAnimation(this, 0, m_msec);
            m_closeAnswerNumberAnimation.Start(m_height);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] AnswerNumberGrid.CloseAnswerNumberUi()");
        }
    }
}
