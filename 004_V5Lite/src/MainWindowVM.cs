/*
 * Main-window view model that turns a layout coordinator's area definitions and a conference
 * core's feature streams into bindable reactive properties for the grid positions, visibility and
 * enabled state of the whiteboard, video, visual content and chat areas. The constructor wires
 * only the layout-derived properties. SetRx must be called afterwards to build everything that
 * depends on the conference core: participants, whiteboard, the mass video layout, the no-video
 * image and the reconnection handling. Until SetRx runs, those properties are null, and
 * UpdateVideoAreaSize does nothing. Most subscriptions are added to one CompositeDisposable, which
 * Dispose releases.
 */
namespace V5Lite
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reactive;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Threading;
    using System.Runtime.InteropServices;
    using System.Windows;
    using Reactive.Bindings;
    using Reactive.Bindings.Extensions;
    using V5Lite.Layout;
    using static V5Lite.Models.WhiteboardFeature;
    using static V5Lite.Models.ConferenceFeature;
    using V5Lite.Whiteboard.Body;
    using V5LiteCommon;
    using V5LiteCommon.Logging;
    using V5LiteCommon.Properties;

    using Observable = System.Reactive.Linq.Observable;
    using V5Lite.MassVideoLayout;
    using V5Lite.Models;

    /// <summary>
    /// Holds two collaborators: the layout coordinator, given at construction, and the conference
    /// core, given later through SetRx. Every public property is an observable or a reactive
    /// property, so the view binds to it and never polls.
    /// </summary>
    public class MainWindowVM : IDisposable
    {
        /// @{
        #region Variables

        #region Layout members

        V5Lite.Layout.Coordinator layoutCoordinator;

        #endregion

        #region EVSATOR Meeting 5 Lite members

        // @brief EVSATOR Meeting 5 Liteのコア。
        V5Lite.Models.RXLibVM5 rxLibVM5;

        #endregion

        #region ReactiveProperties

        /// @brief 全てのReactiveProperty, ReadOnlyReactivePropertyを破棄するために利用する

        CompositeDisposable Disposable { get; } = new CompositeDisposable();

        #endregion

        /// @brief アイコン画像。
        public ReactiveProperty<string> IconSource { get; private set; } = new ReactiveProperty<string>(@"/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico");
        /// @brief ウィンドウタイトル。
        public ReactiveProperty<string> WindowTitle { get; private set; } = new ReactiveProperty<string>(Resources.LABEL_V5_LITE);

        /// @brief 全体会議ビデオ画像なし画像(パス)
        public ReactiveProperty<string> OnNoVideoImageSource { get; private set; } = new ReactiveProperty<string>(Resources.NO_VIDEO_IMAGE_SOURCE_PATH);

        /// @brief 参加者リスト購読
        public ReadOnlyReactiveProperty<ObservableCollection<Participant>> Participants { get; private set; }


        /// @brief ビデオ画像未測定ビデオエリア要画像表示/非表示。
        public ReadOnlyReactiveProperty<bool> IsShowNoVideoImage { get; private set; }

        /// @brief ビデオイメージのカウント
        public ReactiveProperty<int> VideoImageCount { get; private set; }

        /// @brief ホワイトボードエリアの座標
        public ReadOnlyReactiveProperty<int> WBAreaColumn { get; private set; }

        /// @brief ホワイトボードエリアのColumnSpan
        public ReadOnlyReactiveProperty<int> WBAreaColumnSpan { get; private set; }

        /// @brief ホワイトボードエリアの座標
        public ReadOnlyReactiveProperty<int> WBAreaRow { get; private set; }

        /// @brief ホワイトボードエリアのRowSpan
        public ReadOnlyReactiveProperty<int> WBAreaRowSpan { get; private set; }

        /// @brief ホワイトボードエリアの表示状態
        public ReadOnlyReactiveProperty<bool> WBAreaIsVisible { get; private set; }

        /// @brief ビデオエリアの座標
        public ReadOnlyReactiveProperty<int> VideoAreaColumn { get; private set; }

        /// @brief ビデオエリアのColumnSpan
        public ReadOnlyReactiveProperty<int> VideoAreaColumnSpan { get; private set; }

        /// @brief ビデオエリアの座標
        public ReadOnlyReactiveProperty<int> VideoAreaRow { get; private set; }

        /// @brief ビデオエリアのRowSpan
        public ReadOnlyReactiveProperty<int> VideoAreaRowSpan { get; private set; }

        /// @brief ビデオエリアの表示状態
        public ReadOnlyReactiveProperty<bool> VideoAreaIsVisible { get; private set; }

        /// @brief 可視化エリアの座標
        public ReadOnlyReactiveProperty<int> VisualContentAreaColumn { get; private set; }
        /// @brief 可視化エリアのColumnSPan
        public ReadOnlyReactiveProperty<int> VisualContentAreaColumnSpan { get; private set; }
        /// @brief 可視化エリアの座標
        public ReadOnlyReactiveProperty<int> VisualContentAreaRow { get; private set; }
        /// @brief 可視化エリアのRowSpa
        public ReadOnlyReactiveProperty<int> VisualContentAreaRowSpan { get; private set; }
        /// @brief 可視化エリアの表示状態
        public ReadOnlyReactiveProperty<bool> VisualContentAreaIsVisible { get; private set; }
        
        /// @brief チャットエリアの座標
        public ReadOnlyReactiveProperty<int> ChatAreaColumn { get; private set; }
        /// @brief チャットエリアのColumnSpan
        public ReadOnlyReactiveProperty<int> ChatAreaColumnSpan { get; private set; }
        /// @brief チャットエリアの座標
        public ReadOnlyReactiveProperty<int> ChatAreaRow { get; private set; }
        /// @brief チャットエリアのRowSpan
        public ReadOnlyReactiveProperty<int> ChatAreaRowSpan { get; private set; }
        /// @brief チャットエリアの表示状態
        public ReadOnlyReactiveProperty<bool> ChatAreaIsVisible { get; private set; }

        #region Whiteboard area

        /// @brief ホワイトボードのビューモデル。
        public WBDocumentVM WBDocumentVM { get; private set; }

        #endregion
        
        #region Mass Video Area

        /// <summary>
        /// Null until SetRx creates it with the mass video area's visibility stream and rendering
        /// targets.
        /// </summary>
        public ReactiveProperty<VideoAreaVM> MassVideoLayoutVM { get; private set; }

        /// <summary>
        /// Created in SetRx and shared between the visibility calculation and the VideoAreaVM, so
        /// both see the same target count.
        /// </summary>
        public RenderingTargets MassVideoLayoutRenderingTargets { get; private set; }

        /// @brief ビデオエリアにリモートユーザーのみ表示する場合。
        public ReadOnlyReactiveProperty<bool> IsMassVideoAreaVisible { get; set; }

        /// @brief ビデオエリアに通常表示の場合
        public ReadOnlyReactiveProperty<bool> IsNormalVideoAreaVisible { get; private set; }

        #endregion

        /// <summary>
        /// 会議サーバーへの再接続の開始時に発行されます。
        /// </summary>
        public IObservable<Unit> CloseAllUI { get; private set; }

        /// <summary>
        /// 会議サーバーへの再接続の開始時に発行されます。
        /// </summary>
        public IObservable<Unit> ShowReconnectionToConferenceServerInfo { get; private set; }

        /// <summary>
        /// 会議サーバーへの再接続の完了時に発行されます。
        /// </summary>
        public IObservable<Unit> HideReconnectionToConferenceServerInfo { get; private set; }

        /// <summary>
        /// ユーザー操作が許可されているかどうか。
        /// 会議サーバーへの再接続中は false になります。
        /// ユーザー操作が有効なUIはこの値を "IsEnabled" プロパティに設定したバインディングを行うことで制御できます。
        /// </summary>
        private ReadOnlyReactiveProperty<bool> IsUserOperationAccepted { get; set; }

        /// <summary>
        /// 会議サーバーへの再接続中かどうか。会議サーバーへの再接続中は true になります。
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsPreventUserOperationBorderVisible { get; private set; }

        /// <summary>
        /// ApplicationBarエリアが有効かどうか。
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsApplicationBarAreaEnabled { get; private set; }

        /// <summary>
        /// メニューが有効かどうか。
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsMenuEnabled { get; private set; }

        /// <summary>
        /// チャットエリアが有効かどうか。
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsChatAreaEnabled { get; private set; }

        /// <summary>
        /// 可視化エリアが有効かどうか。
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsVisualContentAreaEnabled { get; private set; }

        /// <summary>
        /// AccessGridに1名以上の出席者がいるかどうかの状態です。
        /// </summary>
        private ReactiveProperty<bool> HasOccupant { get; set; }

        /// <summary>
        /// AccessGridに1名以上の出席者がいるかどうかの状態を設定する。
        /// </summary>
        /// <param name="hasOccupant">AccessGridに1名以上参加者がいるか</param>
        public void SetHasOccupant(bool hasOccupant)
        {
            // HasOccupant is created in the constructor, so this may be called before SetRx. Once
            // SetRx has run, a true value here feeds IsMassVideoLayoutEnabled and forces the mass
            // video area off.
            this.HasOccupant.Value = hasOccupant;
        }

        /// <summary>
        /// "DRを利用できます" バーを表示するかどうか
        /// </summary>
        public ReadOnlyReactiveProperty<bool> IsUsingDRInformBarVisible { get; private set; }

        #endregion
        /// @}

        #region Constructors
        
        /// @brief コンストラクタ。
        /// @param[in] layoutCoordinator レイアウトのコーディネーター。
        public MainWindowVM(V5Lite.Layout.Coordinator layoutCoordinator)
        {
            // Entry and exit are logged at INFO around the constructor body, so a failed
            // construction shows an "[In]" with no matching "[Out]".
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[In] MainWindowVM");

            // The icon follows the log level: DEBUG selects the debug-log icon and any other level
            // selects the normal icon. The property initializer's value is therefore always
            // replaced before the constructor returns.
            LogSettingManager logSettingManager = new LogSettingManager();
            if (logSettingManager.GetLogLevel() == LogLevel.DEBUG)
            {
                this.IconSource.Value = @"/V5LiteCommon;component/assets/V-MTG5_DebugLog.ico";

            }
            else
            {
                this.IconSource.Value = @"/V5LiteCommon;component/assets/V-MTG5.ico";

            }

            // Stored before the area properties below, because every layout pipeline and the
            // video-count subscription read from it.
            this.layoutCoordinator = layoutCoordinator;

            this.VideoImageCount = new ReactiveProperty<int>(0).AddTo(this.Disposable);
            // A ReactiveProperty created with the default mode pushes its current value on
            // subscribe, so the coordinator receives a count of 0 at once. After that it gets each
            // changed count the view writes into VideoImageCount.
            this.VideoImageCount.Subscribe(this.layoutCoordinator.SetVideoCount);

            // ホワイトボードエリア座標。
            this.WBAreaColumn = this.layoutCoordinator.CurrentVisualContentAreaDefinitionSet
                .Select(defSet => defSet.WhiteboardDefinition.Column).Do(column =>
                {
                    // Each area property projects one field of the coordinator's current
                    // definition set and keeps the latest value. The Do step sits upstream of the
                    // read-only property, so this log line runs for every emission, including
                    // repeats that the default mode's distinct-until-changed filter then drops.
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM WBAreaColumn : {0}", column);
                }).ToReadOnlyReactiveProperty<int>(mode: ReactivePropertyMode.Default).AddTo(Disposable);
            // Column span starts at 1, while the other whiteboard values start at 0. Before the
            // coordinator's first definition set, the whiteboard cell is column 0 spanning one
            // column, with row 0 and row span 0.
            this.WBAreaColumnSpan = this.layoutCoordinator.CurrentVisualContentAreaDefinitionSet
                .Select(defSet => defSet.WhiteboardDefinition.ColumnSpan).Do(columnSpan =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM WBAreaColumnSpan : {0}", columnSpan);
                }).ToReadOnlyReactiveProperty(1, ReactivePropertyMode.Default).AddTo(Disposable);
            this.WBAreaRow = this.layoutCoordinator.CurrentVisualContentAreaDefinitionSet
                .Select(defSet => defSet.WhiteboardDefinition.Row).Do(row =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM WBAreaRow : {0}", row);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.WBAreaRowSpan = this.layoutCoordinator.CurrentVisualContentAreaDefinitionSet
                .Select(defSet => defSet.WhiteboardDefinition.RowSpan).Do(rowSpan =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM WBAreaRowSpan : {0}", rowSpan);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.WBAreaIsVisible = this.layoutCoordinator.CurrentVisualContentAreaDefinitionSet
                .Select(defSet => defSet.WhiteboardDefinition.Visible).Do(visible =>
                {
                    // Built with the parameterless overload, so visibility is false until the
                    // coordinator emits a definition set.
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM WBAreaIsVisible : {0}", visible);
                }).ToReadOnlyReactiveProperty().AddTo(Disposable);
            // Video Area coordinate
            this.VideoAreaColumn = this.layoutCoordinator.CurrentVisualContentAreaDefinitionSet
                .Select(defSet => defSet.VideoDefinition.Column).Do(column =>
                {
                    // Video area values come from the same visual-content definition stream as the
                    // whiteboard values. One new definition set therefore updates both areas
                    // together.
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM VideoAreaColumn : {0}", column);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.VideoAreaColumnSpan = this.layoutCoordinator.CurrentVisualContentAreaDefinitionSet
                .Select(defSet => defSet.VideoDefinition.ColumnSpan).Do(columnSpan =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM VideoAreaColumnSpan : {0}", columnSpan);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.VideoAreaRow = this.layoutCoordinator.CurrentVisualContentAreaDefinitionSet
                .Select(defSet => defSet.VideoDefinition.Row).Do(row =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM VideoAreaRow : {0}", row);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.VideoAreaRowSpan = this.layoutCoordinator.CurrentVisualContentAreaDefinitionSet
                .Select(defSet => defSet.VideoDefinition.RowSpan).Do(rowSpan =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM VideoAreaRowSpan : {0}", rowSpan);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.VideoAreaIsVisible = this.layoutCoordinator.CurrentVisualContentAreaDefinitionSet
                .Select(defSet => defSet.VideoDefinition.Visible).Do(visible =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM VideoAreaIsVisible : {0}", visible);
                }).ToReadOnlyReactiveProperty().AddTo(Disposable);

            // visual content area coordinate.
            this.VisualContentAreaColumn = this.layoutCoordinator.CurrentContentsBaseAreaDefinitionSet
                .Select(defSet => defSet.VisualContentAreaDefinition.Column).Do(column =>
                {
                    // Visual content and chat positions come from a different coordinator stream,
                    // the contents-base definition set. They change independently of the
                    // whiteboard and video positions above.
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM VisualContentAreaColumn : {0}", column);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.VisualContentAreaColumnSpan = this.layoutCoordinator.CurrentContentsBaseAreaDefinitionSet
                .Select(defSet => defSet.VisualContentAreaDefinition.ColumnSpan).Do(columnSpan =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM VisualContentAreaColumnSpan : {0}", columnSpan);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.VisualContentAreaRow = this.layoutCoordinator.CurrentContentsBaseAreaDefinitionSet
                .Select(defSet => defSet.VisualContentAreaDefinition.Row).Do(row =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM VisualContentAreaRow : {0}", row);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.VisualContentAreaRowSpan = this.layoutCoordinator.CurrentContentsBaseAreaDefinitionSet
                .Select(defSet => defSet.VisualContentAreaDefinition.RowSpan).Do(rowSpan =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM VisualContentAreaRowSpan : {0}", rowSpan);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.VisualContentAreaIsVisible = this.layoutCoordinator.CurrentContentsBaseAreaDefinitionSet
                .Select(defSet => defSet.VisualContentAreaDefinition.Visible).Do(visible =>
                {
                    // Starts hidden with an explicit false and becomes visible only when a
                    // definition set marks the visual content area visible.
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM VisualContentAreaIsVisible : {0}", visible);
                }).ToReadOnlyReactiveProperty(false, ReactivePropertyMode.Default).AddTo(Disposable);

            // chat area coordinate
            this.ChatAreaColumn = this.layoutCoordinator.CurrentContentsBaseAreaDefinitionSet
                .Select(defSet => defSet.ChatAreaDefinition.Column).Do(column =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM ChatAreaColumn : {0}", column);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.ChatAreaColumnSpan = this.layoutCoordinator.CurrentContentsBaseAreaDefinitionSet
                .Select(defSet => defSet.ChatAreaDefinition.ColumnSpan).Do(columnSpan =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM ChatAreaColumnSpan : {0}", columnSpan);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.ChatAreaRow = this.layoutCoordinator.CurrentContentsBaseAreaDefinitionSet
                .Select(defSet => defSet.ChatAreaDefinition.Row).Do(row =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM ChatAreaRow : {0}", row);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.ChatAreaRowSpan = this.layoutCoordinator.CurrentContentsBaseAreaDefinitionSet
                .Select(defSet => defSet.ChatAreaDefinition.RowSpan).Do(rowSpan =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM ChatAreaRowSpan : {0}", rowSpan);
                }).ToReadOnlyReactiveProperty(0, ReactivePropertyMode.Default).AddTo(Disposable);
            this.ChatAreaIsVisible = this.layoutCoordinator.CurrentContentsBaseAreaDefinitionSet
                .Select(defSet => defSet.ChatAreaDefinition.Visible).Do(visible =>
                {
                    // Like the visual content area, chat starts hidden until the contents-base
                    // definition set says otherwise.
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM ChatAreaIsVisible : {0}", visible);
                }).ToReadOnlyReactiveProperty(false, ReactivePropertyMode.Default).AddTo(Disposable);

            // Must exist before SetRx, which combines it into the grid state. Starting at false
            // means an AccessGrid occupant does not block the grid until SetHasOccupant reports
            // one.
            this.HasOccupant = new ReactiveProperty<bool>(false);

            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "[Out] MainWindowVM");
        }

        /// @brief デストラクタ。
        ~MainWindowVM()
        {
            // The finalizer passes false, so the branch in Dispose(bool) is skipped and no
            // reactive subscriptions are released on this path.
            this.Dispose(false);
        }

        /// @brief 非公開のResourceを開放する
        public void Dispose()
        {
            // Explicit disposal passes true, which disposes the CompositeDisposable and every
            // subscription added to it.
            this.Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            // Managed subscriptions are released only on the explicit Dispose path. A call from
            // the finalizer leaves them alone.
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        /// @}
        #endregion
        /// @name 公開メソッドの定義
        /// @{

        public void SetRx(RXLibVM5 rxLibVM5)
        {
            // Kept in a field because the no-video and reconnection pipelines below read the core
            // through this.rxLibVM5 instead of the parameter.
            this.rxLibVM5 = rxLibVM5;

            // Before this runs, Participants is null, so bindings to it show nothing until SetRx
            // is called.
            this.Participants = rxLibVM5.ConferenceFeature.Participants.ToReadOnlyReactiveProperty();

            // The whiteboard view model wraps the core's whiteboard model and is replaced whenever
            // SetRx is called again.
            this.WBDocumentVM = new WBDocumentVM(rxLibVM5.WhiteboardFeature.WhiteboardModel);

            // Must be created before the visibility calculation, because its Count is one of the
            // combined inputs.
            this.MassVideoLayoutRenderingTargets = new RenderingTargets(rxLibVM5);
            // CombineLatest emits only after all six inputs have produced a value, and then calls
            // IsMassVideoLayoutEnabled with the latest of each. Until the first emission the
            // property holds false. The default mode suppresses repeated equal results.
            this.IsMassVideoAreaVisible = Observable.CombineLatest(
                rxLibVM5.ConferenceFeature.IsInConference,
                rxLibVM5.PermissionFeature.IsMassVideoLayoutAvailabled,
                this.MassVideoLayoutRenderingTargets.Count.AsObservable(),
                rxLibVM5.SharingFeature.IsSharingApplicationOrDesktop,
                rxLibVM5.WhiteboardFeature.IsShareWhiteboard,
                this.HasOccupant,
                this.IsMassVideoLayoutEnabled)
            .Do(visible =>
            {
                Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM#IsMassVideoAreaVisible {0}", visible);
            })
            .ToReadOnlyReactiveProperty(
                    mode: ReactivePropertyMode.Default
                ).AddTo(this.Disposable);
            // Always the negation of the mass video visibility. The explicit false is only the
            // value held before the first emission from IsMassVideoAreaVisible.
            this.IsNormalVideoAreaVisible = this.IsMassVideoAreaVisible
                .Select(m => !m)
                .Do(visible =>
                {
                    Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM#IsNormalVideoAreaVisible {0}", visible);
                })
                .ToReadOnlyReactiveProperty(
                    false, ReactivePropertyMode.Default
                ).AddTo(this.Disposable);


            // Example: with the normal area visible, self view off and a count of 0, the result is
            // true. With self view on, always-show off, the camera muted and a count of 0, the
            // result is also true. With always-show on, the result is false whatever the count,
            // and a hidden normal area gives false in every case.
            this.IsShowNoVideoImage =
                Observable.CombineLatest(this.IsNormalVideoAreaVisible,//MassVideoLayout外の場合（表示可能状態）
                            this.rxLibVM5.SettingsFeature.IsSetShowSelfView,   //ミラー表示
                            this.rxLibVM5.SettingsFeature.IsSetAlwaysShowSelfView,   //全体会議モード
                            this.rxLibVM5.SettingsFeature.IsCameraMute,        //カメラミュート
                            this.VideoImageCount,//ビデオイメージの数
                           (isNormalVideoAreaVisible, isShow, isAlwaysShow, camMute, count) =>
                            {
                                return
                                    isNormalVideoAreaVisible && (
                                        (!isShow && count <= 0) ||
                                        ((isShow && !isAlwaysShow) && camMute && count <= 0)
                                    );
                            }
                        ).Do(v =>
                        {
                            Logging.Instance.Log(VM5LoggingBase.Level.INFO,
                                "MainWindowVM#IsShowNoVideoImage changed to : {0}",
                                v);
                        }).ToReadOnlyReactiveProperty(
                            false, ReactivePropertyMode.Default
                        ).AddTo(this.Disposable);


            // Gets the same visibility stream and rendering targets as above. It starts with an
            // empty size, which UpdateVideoAreaSize later replaces with real dimensions.
            this.MassVideoLayoutVM = new ReactiveProperty<VideoAreaVM>(
                new VideoAreaVM(rxLibVM5, this.IsMassVideoAreaVisible, this.MassVideoLayoutRenderingTargets, System.Windows.Size.Empty),
                mode: ReactivePropertyMode.Default);

            // IsReconnecting is split into two signals: one for each true value (reconnection
            // started) and one for each false value (reconnection finished).
            var isReconnecting = this.rxLibVM5.ConferenceFeature.IsReconnecting.Where(x => x);
            var isReconnected = this.rxLibVM5.ConferenceFeature.IsReconnecting.Where(x => !x);

            // CloseAllUI and ShowReconnectionToConferenceServerInfo both fire on each reconnection
            // start. Like the hide signal, they are moved onto the UI dispatcher so that
            // subscribers can touch WPF elements.
            this.CloseAllUI = isReconnecting.Select(_ => System.Reactive.Unit.Default).ObserveOnUIDispatcher();
            this.ShowReconnectionToConferenceServerInfo = isReconnecting.Select(_ => System.Reactive.Unit.Default).ObserveOnUIDispatcher();
            this.HideReconnectionToConferenceServerInfo = isReconnected.Select(_ => System.Reactive.Unit.Default).ObserveOnUIDispatcher();

            // Starts at true, so user operations are allowed until IsReconnecting first reports a
            // value. Each true from IsReconnecting turns this false.
            this.IsUserOperationAccepted = this.rxLibVM5.ConferenceFeature.IsReconnecting
                .Select(x => !x).ToReadOnlyReactiveProperty(true).AddTo(Disposable);
            // Inverse of IsUserOperationAccepted. The blocking border is shown exactly while a
            // reconnection is in progress.
            this.IsPreventUserOperationBorderVisible = IsUserOperationAccepted
                .Select(x => !x).ToReadOnlyReactiveProperty().AddTo(Disposable);
            // All four enabled flags share one property instance, so they always change together.
            // Giving one area its own rule would need a separate property.
            this.IsVisualContentAreaEnabled = IsUserOperationAccepted;
            this.IsApplicationBarAreaEnabled = IsUserOperationAccepted;
            this.IsMenuEnabled = IsUserOperationAccepted;
            this.IsChatAreaEnabled = IsUserOperationAccepted;

            // On each reconnection start the layout is reset to show video and hide chat. Unlike
            // the three signals above, this subscription is not moved onto the UI dispatcher.
            isReconnecting.Subscribe(_ => ResetLayoutByReconnectingConference());

            // The core's DR-mode property is exposed as it is, so the inform bar follows IsDRMode
            // directly.
            this.IsUsingDRInformBarVisible = rxLibVM5.ConferenceFeature.IsDRMode;
        }

        private bool IsMassVideoLayoutEnabled(bool isInConference, bool isAvailable, int renderingTargetCount, bool isPcWindowSharing, bool isWhiteboardSharing, bool hasOccupant)
        {
            // Only five of the six inputs are logged; isInConference is left out of this message.
            Logging.Instance.Log(VM5LoggingBase.Level.INFO, "MainWindowVM#IsMassVideoLayoutEnabled isAvailable: {0}, renderingTargetCount : {1}, isPcWindowSharing : {2}, isWhiteboardSharing : {3}, hasOccupant : {4}", isAvailable, renderingTargetCount, isPcWindowSharing, isWhiteboardSharing, hasOccupant);
            // Every condition must hold. Example: in a conference, with the layout available, a
            // target count at or above the threshold, no application, desktop or whiteboard
            // sharing, and no AccessGrid occupant, the result is true. Any single sharing flag or
            // an occupant turns it false.
            return (isInConference && isAvailable && renderingTargetCount >= CustomConstants.MassVideoLayout.THRESHOLD_PARTICIPANT_COUNT && !isPcWindowSharing && !isWhiteboardSharing && !hasOccupant);
        }

        /// @brief コンテンツ共有エリアの向きを設定する。
        public void SetVisualContentAreaIsHorizontallyLong(bool isHorizontallyLong)
        {
            // true maps to Landscape and false to Portrait. The coordinator then emits new
            // definition sets that the area properties pick up.
            V5Lite.Layout.Coordinator.Orientation nextOrientation = (isHorizontallyLong ? Layout.Coordinator.Orientation.Landscape : Layout.Coordinator.Orientation.Portrait);
            this.layoutCoordinator.SetVisualContentOrientation(nextOrientation);
        }

        /// @brief マルチストリームエリアのサイズの更新
        public void UpdateVideoAreaSize(Size newSize)
        {
            // An empty size is ignored, so the VideoAreaVM keeps its previous size.
            if (newSize.IsEmpty)
            {
                return;
            }

            // MassVideoLayoutVM is null before SetRx, so sizes reported earlier are dropped, not
            // queued.
            if (this.MassVideoLayoutVM != null)
            {
                // The size goes to the VideoAreaVM currently held in the reactive property.
                this.MassVideoLayoutVM.Value.SetVideoAreaSize(newSize);
            }
        }

        /// @brief 会議エリア再接続時のレイアウトを設定する
        /// @return なし。
        private void ResetLayoutByReconnectingConference()
        {
            // The video area is forced visible and chat hidden, whatever layout was active before
            // the reconnection started.
            layoutCoordinator.SetVideoVisibility(true);
            layoutCoordinator.SetChatVisibility(false);
        }
        /// @}
    }

}
