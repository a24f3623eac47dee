/*
 * Hosts the in-conference window. The constructor binds the toolbar buttons to their view models
 * and subscribes handlers to the conference and questionnaire streams of RXLibVM5. Those handlers
 * drive the information bar, the notifications, the maintenance popup, the elapsed-time clock and
 * the unread-chat badge. Toggle buttons open and close their popups, and every popup's Closed
 * handler unchecks its button again. Video-area resizes are debounced by a timer and sent to the
 * native library in device pixels. The window also hosts one movable questionnaire UI at a time,
 * and closing the window only shows an exit confirmation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using V5Lite.Controls.Popups;
using V5Lite.Controls;
using libv5liteWrapper;
using V5Lite.Controls.Popups.Common;
using V5Lite.Questionnaire;
using V5Lite.Services;
using V5Lite.Questionnaire.Question;
using V5Lite.Questionnaire.Answer;
using V5Lite.Questionnaire.Make;
using V5Lite.Models;
using System.Reactive.Linq;


namespace V5Lite
{
    /// <summary>
    /// GuiWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class GuiWindow : Window, INotifyPropertyChanged, IUIContainer
    {
        /// <summary>
        /// Raised through OnPropertyChanged for ConferenceTime and ApplicationBarVisiblity; the
        /// window is its own DataContext, so XAML bindings listen here.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Supplies every reactive stream subscribed in the constructor, and the
        /// ConferenceFeature.Status value that the Determinant methods and
        /// InitializeConferenceStatus read.
        /// </summary>
        private RXLibVM5 m_rxLibVM5;
        /// <summary>
        /// Obtained by casting rxLibVM5.V5Library. Used directly for leaving, rejecting
        /// participants and resizing the video window, and passed to most view models and managers.
        /// </summary>
        private libv5liteWrapper.LibV5Lite m_libV5Lite;
        private EventSinkClis m_eventSinkClis;
        private PersistenceManager m_persistenceManager;
        private MainWindow m_mainWindow;
        /// <summary>
        /// Closes popups when the user clicks outside them; Window_ContentRendered registers the PC
        /// window share button as an area that does not count as outside.
        /// </summary>
        private VisualCloseManagerWhenClickOutside m_visualCloseManagerWhenClickOutside;
        private ChangeVideoOnOffCommandVM m_changeVideoOnOffCommandVM;
        /// <summary>
        /// Shared by the layout, video and chat button view models. Its ChangeLayoutCommand calls
        /// ChangeLayout here, and Window_SizeChanged reads its isLayout.
        /// </summary>
        private LayoutManager m_layoutManager;
        private ChangeMuteOnOffCommandVM m_changeMuteOnOffCommandVM;
        private ConferenceParticipantMasterVM m_conferenceParticipantMasterVM;
        private VideoRecordingVM m_videoRecordingVM; //ビデオ録画VM
        private ParticipantListGridVM m_participantVM;
        private PcWindowShareController m_pcWindowShareController;
        private ChangeLayoutMode m_changeLayoutMode;
        /// <summary>
        /// Passed unchanged to every view model and manager that takes it.
        /// </summary>
        private libv5liteWrapper.FeatureFlags m_permissions;
        private ChangePointingOnOffCommandVM m_changePointingOnOffCommandVM;
        private ChangeQuestionnaireOnOffCommandVM m_changeQuestionnaireOnOffCommandVM;
        private QuestionQuestionnaireManager m_questionQuestionnaireManager;
        /// <summary>
        /// Coordinates the question, make and answer managers, and receives the list and detail
        /// results of questionnaires.
        /// </summary>
        private QuestionnaireManager m_questionnaireManager;
        private AnswerQuestionnaireManager m_answerQuestionnaireManager;
        private MakeQuestionnaireManager m_makeQuestionnaireManager;

        private NotificationGrid m_notificationGrid;
        private ChatGrid m_chatGrid;
        private ChatMessageVM m_chatMessageVM;

        /// <summary>
        /// The last exit confirmation shown. showExitPopup closes it before opening a new one, so
        /// repeated close attempts leave only one.
        /// </summary>
        private IMessageBoxContext exitMessageBox;
        /// <summary>
        /// Null until the first hover over MenuButton. MenuButton_MouseEnter rebuilds it each time
        /// the menu is not checked, so other code checks it for null.
        /// </summary>
        private MenuGrid m_menuGrid;
        private ConferenceInfoGrid m_conferenceInfoGrid;
        private ParticipantListGrid m_participantListGrid;
        private RecordingGrid m_RecordingGrid;
        private BottomElementHolderGrid m_bottomElementHolderGrid;
        private SettingDeviceGrid m_settingDeviceGrid;
        /// <summary>
        /// Set in DeviceSettingPopup_Closed when the button held mouse capture at close, and
        /// consumed by the next DeviceSettingButton_Click.
        /// </summary>
        private bool m_closedByDeviceSettingButton;
        /// <summary>
        /// Held in fields so the DownloadCompleted and Changed handlers in SetMenuImage can
        /// republish the same image object.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage m_MenuButtonUpImage;
        private System.Windows.Media.Imaging.BitmapImage m_MenuButtonOverImage;
        /// <summary>
        /// The one questionnaire UI placed in mainGrid, or null; IsOpenQuestionnaireUi tests this
        /// field.
        /// </summary>
        private MovableUiContainer m_questionnaireUi;

        /// <summary>
        /// Debounce timer for video-area resizes: each size change restarts it, and only a Tick 100
        /// ms after the last change resizes the native video window.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _resizeTimer = new System.Windows.Threading.DispatcherTimer
        {
            Interval = new System.TimeSpan(0, 0, 0, 0, 100),
            IsEnabled = false
        };

        /// <summary>
        /// The order matters: InitializeComponent must run before any named element is touched, and
        /// each view model must exist before the control that uses it gets its DataContext.
        /// </summary>
        public GuiWindow(
            RXLibVM5 rxLibVM5,
            PersistenceManager persistenceManager,
            MainWindow mainWindow,
            ChangeLayoutMode changeLayoutMode,
            libv5liteWrapper.FeatureFlags permissions
            )
        {
            m_rxLibVM5 = rxLibVM5;
            // The cast throws InvalidCastException if V5Library is not a LibV5Lite.
            m_libV5Lite = (libv5liteWrapper.LibV5Lite)rxLibVM5.V5Library;
            m_eventSinkClis = rxLibVM5.EventSinkClis;
            m_persistenceManager = persistenceManager;
            m_mainWindow = mainWindow;
            m_changeLayoutMode = changeLayoutMode;
            m_permissions = permissions;
            InitializeComponent();

            // DataContextのセット
            this.DataContext = this;

            // ポップアップ関連Popup作成(Visibility制御目的のためここにて初期化する
            PopupView.Visibility = Visibility.Visible;

            // The Tick handler disables the timer again, so each burst of size changes gives a
            // single resize.
            _resizeTimer.Tick += ResizeVidyoAreaByTimer;

            // フォント設定
            this.FontFamily = FontFamilyHelper.Common;

            // Popup表示中にPopup以外の領域をクリックした際に自動的に消える仕組みのインスタンス化
            m_visualCloseManagerWhenClickOutside = new VisualCloseManagerWhenClickOutside(this);

            // LayoutManager
            m_layoutManager = new LayoutManager();
            // The command parameter reaches ChangeLayout as object and is cast to
            // LayoutManager.Layout there.
            m_layoutManager.ChangeLayoutCommand = new DelegateCommand(this.ChangeLayout);

            // レイアウト変更ボタンのVMのインスタンス化
            ChangeVideoLayoutCommandVM changeVideoLayoutCommandVM = new ChangeVideoLayoutCommandVM(m_layoutManager);
            LayoutChangeButton.DataContext = changeVideoLayoutCommandVM;

            // 映像オンオフボタンとコマンドのインスタンス化とバインド
            m_changeVideoOnOffCommandVM = new ChangeVideoOnOffCommandVM(m_libV5Lite, m_layoutManager, m_persistenceManager, m_changeLayoutMode);
            ChangeVideoOnOffButton.DataContext = m_changeVideoOnOffCommandVM;

            // テキストチャットオンオフボタンとコマンドのインスタンス化とバインド
            ChangeChatOnOffCommandVM changeChatOnOffCommandVM = new ChangeChatOnOffCommandVM(m_layoutManager);
            ChangeChatOnOffButton.DataContext = changeChatOnOffCommandVM;

            // ポインティングオンオフボタンのインスタンス化とバインド
            m_changePointingOnOffCommandVM = new ChangePointingOnOffCommandVM(m_libV5Lite, m_permissions);
            ChangePointingOnOffPanel.DataContext = m_changePointingOnOffCommandVM;

            // Gives the layout manager the three button view models, so it can update their state
            // when the layout changes.
            m_layoutManager.SetChangeLayoutCommandVM(changeVideoLayoutCommandVM);
            m_layoutManager.SetChangeVideoOnOffCommandVM(m_changeVideoOnOffCommandVM);
            m_layoutManager.SetChangeChatOnOffCommandVM(changeChatOnOffCommandVM);

            // チャット領域エレメント
            m_chatMessageVM = new ChatMessageVM(m_rxLibVM5);
            // A chat message that is too long is reported through this event and shown as an OK
            // message box.
            m_chatMessageVM.TextChatSoManyCharactersError += OnTextChatSoManyCharactersError;

            m_chatGrid = new ChatGrid();
            // Lets the chat view model scroll the grid through the grid's own command.
            m_chatMessageVM.ScrollUpCompletelyCommand = m_chatGrid.ScrollUpCompletelyCommand;
            // The chat grid starts in column 1 above the video at ZIndex 3 and hidden;
            // ChangeLayout later moves it, sets its span and shows it.
            m_chatGrid.SetValue(Grid.ColumnProperty, 1);
            m_chatGrid.SetValue(Panel.ZIndexProperty, 3);
            m_chatGrid.DataContext = m_chatMessageVM;
            mainGrid.Children.Add(m_chatGrid);
            m_chatGrid.Visibility = Visibility.Hidden;

            // Showing the chat clears the unread count and the badge; hiding it does nothing.
            m_chatGrid.IsVisibleChanged += chatGridVisible;

            // Initialize PcWindowShareController.
            m_pcWindowShareController = new PcWindowShareController(m_libV5Lite, ShareListAarea, BaseGrid, m_visualCloseManagerWhenClickOutside, m_changeLayoutMode, m_permissions, m_changePointingOnOffCommandVM);

            // PCウィンドウ共有ボタンのインスタンス化とバインド
            ChangePcWindowShareOnOffCommandVM changePcWindowShareOnOffCommandVM = new ChangePcWindowShareOnOffCommandVM(m_pcWindowShareController, m_permissions);
            PCWindowShareOnOffPanel.DataContext = changePcWindowShareOnOffCommandVM;
            // Keeps the share button's state in step with the controller, whatever started or
            // stopped the sharing.
            m_pcWindowShareController.OnSharingStartedEvent += changePcWindowShareOnOffCommandVM.OnSharingStarted;
            m_pcWindowShareController.OnSharingStoppedEvent += changePcWindowShareOnOffCommandVM.OnSharingStopped;

            #region Eventハンドラ

            // 会議終了時刻の超過通知イベント（カウントダウン）
            m_rxLibVM5.ConferenceFeature.ConferenceEndTimeOverNotice.Subscribe(minute => OnConferenceEndTimeOverNotice(minute));

            // 会議参加イベント
            m_rxLibVM5.ConferenceFeature.JoinedConference.Subscribe(_ => OnJoinedConference());

            // 会議状態更新イベント
            m_rxLibVM5.ConferenceFeature.ConferenceStatusUpdated.Subscribe(_ => OnConferenceStatusUpdated());

            // 参加者参加イベント
            m_rxLibVM5.ConferenceFeature.ParticipantJoined.Subscribe(OnParticipantJoined);

            // 参加者退出イベント
            m_rxLibVM5.ConferenceFeature.ParticipantLeft.Subscribe(OnParticipantLeaved);

            #endregion Eventハンドラ

            // カメラ・マイク・スピーカーのミュート機能初期化
            m_changeMuteOnOffCommandVM = new ChangeMuteOnOffCommandVM(m_rxLibVM5);

            // One mute view model serves the camera, microphone and speaker buttons together.
            ChangeCameraMuteOnOffButton.DataContext = m_changeMuteOnOffCommandVM;
            ChangeMicrophoneMuteOnOffButton.DataContext = m_changeMuteOnOffCommandVM;
            ChangeSpeakerMuteOnOffButton.DataContext = m_changeMuteOnOffCommandVM;

            // 接続先情報画面の情報を管理するクラスのインスタンス化
            m_conferenceParticipantMasterVM = new ConferenceParticipantMasterVM(m_rxLibVM5);

            // 参加者情報の操作を行うクラスのインスタンス化
            m_participantVM = new ParticipantListGridVM(m_rxLibVM5);

            // 参加者リストボタンとの紐付け
            ParticipantListButton.DataContext = m_conferenceParticipantMasterVM;

            // ビデオ録画不可能状態遷移ボタンのインスタンス化
            m_videoRecordingVM = new VideoRecordingVM(m_libV5Lite, this, m_eventSinkClis, m_permissions);

            // ビデオ録画不可能状態遷移ボタンとの紐付け
            RecButton.DataContext = m_videoRecordingVM;

            //タイマーを作成
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer(
                System.Windows.Threading.DispatcherPriority.Normal);
            // Ticks once per second; each tick recomputes the text from the start time, so no
            // count builds up between ticks.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            //パーティシペントプラスのタイムスタンプを受信して経過時間を取得
            m_rxLibVM5.ConferenceFeature.PastTimeStart.Subscribe(_ => onPastTimeStart(m_rxLibVM5.ConferenceFeature.Status.Value.PastTime));
            m_rxLibVM5.ConferenceFeature.PastTimeStop.Subscribe(_ => onPastTimeStop());

            // アンケート機能の初期化

            // ON/OFF処理のVM
            m_changeQuestionnaireOnOffCommandVM = new ChangeQuestionnaireOnOffCommandVM(m_permissions);

            // 回答者側
            m_answerQuestionnaireManager = new AnswerQuestionnaireManager(
                m_libV5Lite,this ,permissions);
            m_answerQuestionnaireManager.OnQuestionnaireErrorOccuredEvent += OnQuestionnaireErrorOccured;

            // Each questionnaire stream is unpacked into the separate arguments that the answer
            // manager's methods take.
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireQuestionStart.Subscribe(a => m_answerQuestionnaireManager.OnEnqueteQuestionStart(a.EnqueteID, a.EnqueteInfo, a.AttrCount, a.AttrLabelList, a.PauseAnswerEnquete));
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireAnswerFinish.Subscribe(m_answerQuestionnaireManager.OnEnqueteAnswerFinish);
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireAnswerAggregate.Subscribe(a => m_answerQuestionnaireManager.OnEnqueteAnswerAggregate(a.EnqueteID, a.EnqueteInfo, a.NumAnswers, a.AggregateList, a.AttrCount, a.AnswerList));
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireAggregateEnd.Subscribe(_ => m_answerQuestionnaireManager.OnEnqueteAnswerAggregateEnd());
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireAnswerPause.Subscribe(m_answerQuestionnaireManager.OnEnqueteAnswerPause);
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireAnswerResume.Subscribe(a => m_answerQuestionnaireManager.OnEnqueteAnswerResume(a.EnqueteID, a.EnqueteInfo, a.AttrCount, a.AttrLabelList));

            // 質問者（主催者）側
            m_questionQuestionnaireManager = new QuestionQuestionnaireManager(m_libV5Lite, this, m_permissions, m_answerQuestionnaireManager, m_conferenceParticipantMasterVM);
            m_questionQuestionnaireManager.OnQuestionnaireErrorOccuredEvent += OnQuestionnaireErrorOccured;

            // 1回の集計通知が2つのストリームに順に流れるので、Zipで組にして全引数を渡す
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireAnswerAggregate.Zip(m_rxLibVM5.QuestionnaireFeature.QuestionnaireAnswerAggregateForQuestioner, (a, q) => new { a, q }).Subscribe(x => m_questionQuestionnaireManager.OnEnqueteAnswerAggregateForQuestioner(x.a.EnqueteID, x.a.EnqueteInfo, x.a.NumAnswers, x.a.AggregateList, x.a.AttrCount, x.q.AnswerList, x.q.UnAnswerList, x.q.MismatchVer));
            // Participant list updates from the master view model reach the question manager,
            // which can use them for its unanswered lists.
            m_conferenceParticipantMasterVM.OnParticipantsEvent += m_questionQuestionnaireManager.OnParticipants;

            // アンケート作成クラスの初期化
            m_makeQuestionnaireManager = new MakeQuestionnaireManager(m_libV5Lite, this);
            m_makeQuestionnaireManager.OnQuestionnaireErrorOccuredEvent += OnQuestionnaireErrorOccured;

            // Creation results of questionnaires go to the make manager.
            m_rxLibVM5.QuestionnaireFeature.CreateQuestionnaireIsSuccess.Subscribe(m_makeQuestionnaireManager.OnCreateEnqueteIsSuccess);
            m_rxLibVM5.QuestionnaireFeature.CreateQuestionnaireIsFailed.Subscribe(m_makeQuestionnaireManager.OnCreateEnqueteIsFailed);


            // 回答者側・作成者側を管理クラスの初期化
            m_questionnaireManager = new QuestionnaireManager(m_libV5Lite, this, m_questionQuestionnaireManager, m_makeQuestionnaireManager,m_answerQuestionnaireManager, m_changeQuestionnaireOnOffCommandVM);
            m_questionnaireManager.OnQuestionnaireErrorOccuredEvent += OnQuestionnaireErrorOccured;
             

            // List and detail results go to the coordinating manager, which passes the list to the
            // menu view set in MenuButton_MouseEnter.
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireListIsSuccess.Subscribe(m_questionnaireManager.OnEnqueteListIsSuccess);
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireListIsFailed.Subscribe(m_questionnaireManager.OnEnqueteListIsFailed);
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireDetailIsSuccess.Subscribe(a => m_questionnaireManager.OnEnqueteDetailIsSuccess(a.Enquete, a.AttrList));
            m_rxLibVM5.QuestionnaireFeature.QuestionnaireDetailIsFailed.Subscribe(m_questionnaireManager.OnEnqueteDetailIsFailed);

            // Floating-window events only affect the pointing button's state.
            m_rxLibVM5.ConferenceFeature.FloatingWindow.Subscribe(m_changePointingOnOffCommandVM.OnFloatingWindow);

            // 通知領域エレメント
            m_notificationGrid = new NotificationGrid();
            // Notifications are shown by this grid inside NotificationArea; ShowNotification and
            // the participant handlers go through it.
            NotificationArea.Children.Add(m_notificationGrid);
        }

        public void OnSessionLinked(
            string displayName,
            Dictionary<string, object> param)
        {
            // Looks up four image URLs under keys built from "101." plus a fixed identifier. If
            // any key is missing, all four fall back to empty strings, which makes SetMenuImage
            // load the bundled images.
            try
            {
                string btn_down = param["101." + "0CDF9498-E6FF-4633-9B0F-2BA0D0C85192".ToUpper()].ToString();
                string btn_over = param["101." + "430A1E91-7D3C-4BD7-B2E5-C20256F3FF65".ToUpper()].ToString();
                string btn_disable = param["101." + "7D59BB48-053C-4D1E-AB50-8001C6C0411D".ToUpper()].ToString();
                string btn_up = param["101." + "8114E76C-BAD4-423F-A588-5FA60820DB8E".ToUpper()].ToString();
                SetMenuImage(btn_down, btn_over, btn_disable, btn_up);
            }
            catch (KeyNotFoundException)
            {
                SetMenuImage("", "", "", "");
            }
        }

        public void OnSharingWindowPointingApproval(libv5liteWrapper.V5RemoteDesktopInfo window)
        {
            // Forwards the approval to the pointing view model; the window info is not read here.
            m_changePointingOnOffCommandVM.OnSharingWindowPointingApproval();
        }

        public void OnSharingWindowPointingDisapproval(string uri)
        {
            // Forwards the refusal to the pointing view model; the uri is not read here.
            m_changePointingOnOffCommandVM.OnSharingWindowPointingDisapproval();
        }

        public void chatGridVisible(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is true only when the chat grid became visible.
            if ((bool)e.NewValue)
            {
                m_chatMessageVM.UnreadMessage = 0;
                UnreadMessageBadge.Visibility = Visibility.Hidden;
            }
        }
        #region 経過時間
        public string ConferenceTime
        {
            // The text bound to the elapsed-time display, in HH:mm:ss; JoinedConference resets it
            // to 00:00:00 and dispatcherTimer_Tick updates it.
            get { return this.conferenceTime; }
            set { this.conferenceTime = value; this.OnPropertyChanged("ConferenceTime"); }
        }

        /// <summary>
        /// Elapsed = wall time since onPastTimeStart plus the server offset. Example: pastTime 125
        /// and 10 s since start gives DateTime(0)+135 s, shown as 00:02:15. HH shows hours of the
        /// day, so the display wraps after 24 hours.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            //会議開始の経過時間
            DateTime beginDateTime = new DateTime(0) + (DateTime.Now - beginConferenceTime);
            beginDateTime = beginDateTime.AddSeconds(pastTime);
            ConferenceTime = beginDateTime.ToString("HH:mm:ss");
        }
        /// <summary>
        /// Stores the offset reported at start and takes now as the reference point. A second call
        /// resets both, so the clock follows the latest report.
        /// </summary>
        public void onPastTimeStart(long time)
        {
            pastTime = time;
            beginConferenceTime = DateTime.Now;
            dispatcherTimer.Start();
        }
        public void onPastTimeStop()
        {
            // Stopping keeps the last shown value on screen.
            dispatcherTimer.Stop();
        }
        /// <summary>
        /// Created in the constructor with Normal priority and a one-second interval.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Wall-clock reference point set by onPastTimeStart.
        /// </summary>
        private DateTime beginConferenceTime;
        /// <summary>
        /// Offset already elapsed when the start event arrived, added to each tick's value.
        /// </summary>
        private Int64 pastTime;
        private string conferenceTime;

        #endregion

        #region Window ApplicationBar

        //初回表示かどうか、またWindow幅がアンドック設定で満たされているかどうかで表示非表示制御が変わるため、値から都度Visibility.Hidden/Visibility.Visibleを導出する
        public Visibility ApplicationBarVisiblity
        {
            // Only Window_SizeChanged sets this, and PropertyChanged is raised only on a real
            // change.
            get { return this.applicationBarVisiblity; }
            set
            {
                if (this.applicationBarVisiblity != value)
                {
                    this.applicationBarVisiblity = value;
                    this.OnPropertyChanged("ApplicationBarVisiblity");
                }
            }
        }
        private Visibility applicationBarVisiblity;
        #endregion

        #region BasePopup

        public IMessageBoxContext ShowMessageBox(String message,
            String title = null,
            MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            // Returns the context so callers can set labels and attach OnOkClick handlers.
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] GuiWindow.ShowMessageBox()");
            var getContext = PopupView.ShowMessage(message, title, buttons);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] GuiWindow.ShowMessageBox()");
            return getContext;
        }

        public IMessageBoxContext ShowMessageBoxEx_OK(
            string message,
            string title,
            string okLabel,
            Action okAction = null)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] GuiWindow.ShowMessageBoxEx_OK()");
            // OkCommandLabel and OnOkClick are set after the box is shown, on the returned
            // context. A null okAction leaves the event unchanged.
            var getContext = PopupView.ShowMessage(message, title, MessageBoxButtons.OK);
            getContext.OkCommandLabel = okLabel;
            getContext.OnOkClick += okAction;
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] GuiWindow.ShowMessageBoxEx_OK()");
            return getContext;
        }

        #endregion

        #region ExitPopup

        public void showExitPopup()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] showExitPopup()");
            // Closing the previous confirmation first keeps repeated close attempts from stacking
            // boxes.
            if (exitMessageBox != null)
            {
                exitMessageBox.Close();
            }

            string title = Properties.Resources.LABEL_CONFIRMATION;
            string message = Properties.Resources.LABEL_CONFERENCE_EXIT;
            exitMessageBox = PopupView.ShowMessage(message, title, MessageBoxButtons.OKCancel);
            exitMessageBox.OkCommandLabel = Properties.Resources.LABEL_MENU_EXIT;
            // OK only starts LeaveConferenceAsync and does not wait for it. No handler is attached
            // for Cancel.
            exitMessageBox.OnOkClick += () =>
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.LeaveConferenceAsync()");
                m_libV5Lite.LeaveConferenceAsync();
                Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.LeaveConferenceAsync()");
            };
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] showExitPopup()");
        }


        public void showForceExitPopup(string userID, string displayName)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] showForceExitPopup()");

            string title = Properties.Resources.LABEL_POPUP_TITLE_WARNING;
            // The display name fills the placeholder of the warning text.
            string message = string.Format(Properties.Resources.LABEL_CONFERENCE_FORCE_EXIT, displayName);
            IMessageBoxContext banMessageBox = PopupView.ShowMessage(message, title, MessageBoxButtons.OKCancel);
            banMessageBox.OkCommandLabel = Properties.Resources.LABEL_FORCE_EXIT;
            banMessageBox.OnOkClick += () =>
            {
                // A null userID makes OK do nothing beyond closing the box.
                if (userID != null)
                {
                    Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.RejectParticipant(userID)");
                    m_libV5Lite.RejectParticipant(userID);
                    Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.RejectParticipant(userID)");
                }
            };
            // Unchecking the participant list button closes the list popup below the confirmation
            // through ParticipantListButton_Unchecked.
            ParticipantListButton.IsChecked = false;
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] showForceExitPopup()");
        }

        private void ShowMaintenanceInfoPopup(string begin, string end)
        {
            // Builds a new grid on each call, so the latest begin and end times replace any
            // earlier ones.
            MaintenanceInfo.Child = new MaintenanceInfoGrid(
                this,
                Properties.Resources.LABEL_SYSTEM_MAINTENANCE,
                string.Format(Properties.Resources.LABEL_SYSTEM_MAINTENANCE_TIME, begin, end)
                );
            MaintenanceInfo.Visibility = Visibility.Visible;
        }

        public void HideMaintenanceInfoPopup()
        {
            // Only the visibility changes; the last grid stays as the child until the next
            // ShowMaintenanceInfoPopup.
            MaintenanceInfo.Visibility = Visibility.Hidden;
        }
        #endregion

        #region 情報バー InformationBar
        /// <summary>
        /// 情報バー開く
        /// </summary>
        /// <param name="msg"></param>
        public void OpenInformationBar(string msg)
        {
            // There is one bar, so each call replaces the text shown before.
            InformationBar.Visibility = Visibility.Visible;
            InformationBarText.Text = msg;
        }

        /// <summary>
        /// 情報バー閉じる
        /// </summary>
        public void CloseInformationBar()
        {
            // Clearing the text as well keeps an old message from flashing when the bar is next
            // shown.
            InformationBar.Visibility = Visibility.Hidden;
            InformationBarText.Text = "";
        }

        // ×ボタンイベント
        private void closeInformationBar_Click(object sender, RoutedEventArgs e)
        {
            CloseInformationBar();
        }
        #endregion

        #region 通知

        /// <summary>
        /// 通知表示
        /// </summary>
        /// <param name="msg"></param>
        public void ShowNotification(string msg, bool showIcon)
        {
            // Public entry for other components; the participant and recording notices in this
            // window call the grid directly.
            m_notificationGrid.ShowNotification(msg, showIcon);
        }

        #endregion

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // PcWindowShareのClose時確認用に対象領域を登録しておく
            m_visualCloseManagerWhenClickOutside.SetOutOfCloseVisual(
                VisualCloseManageArea.PcWindowShare,
                PCWindowShareOnOffButton);
        }

        #region Window Event

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is always cancelled. The window leaves the conference only through the
            // confirmation shown by showExitPopup.
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] GuiWindow.Window_Closing()");
            showExitPopup();
            e.Cancel = true;
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] GuiWindow.Window_Closing()");
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Minimum width in device-independent units for showing the application bar. Both the
            // threshold and the width are scaled by the same DPI factor, so the comparison differs
            // from the unscaled one only by integer truncation. Example at 150%: 364 becomes 546,
            // and Width 400 gives 600, so the bar shows.
            int APPLICATION_BAR_MIN_WIDTH = 364;
            double windowWidth = this.Width;

            PresentationSource presentationSource = PresentationSource.FromVisual(this);
            if (presentationSource != null && presentationSource.CompositionTarget != null)
            {
                APPLICATION_BAR_MIN_WIDTH = (int)(APPLICATION_BAR_MIN_WIDTH * presentationSource.CompositionTarget.TransformToDevice.M11);
                windowWidth = this.Width * presentationSource.CompositionTarget.TransformToDevice.M11;
            }

            // Uses Width, not ActualWidth, so the set window width decides.
            Visibility applicationBarVisiblity = windowWidth >= APPLICATION_BAR_MIN_WIDTH ?
                                                                Visibility.Visible : Visibility.Hidden;
            if (ApplicationBarVisiblity != applicationBarVisiblity)
            {
                // The visibility field is set here only, so the layout work below runs only on a
                // real change.
                if (applicationBarVisiblity == Visibility.Visible)
                {
                    // Showing the bar also lets the maintenance popup show again and restores the
                    // current layout.
                    ApplicationBarVisiblity = applicationBarVisiblity;
                    //ApplicationBarが表示される場合のみ、メンテナンス情報が表示可能なので、その場合だけ表示する必要がある
                    //このことにより、ApplicationBarRowDefinition.Height == 0の時に、メンテナンス情報を隠せる
                    MaintenanceInfo.Visibility = applicationBarVisiblity;
                    ChangeLayout(m_layoutManager.isLayout);

                    // RowSpan 1 leaves the bottom row to the application bar.
                    mainGrid.SetValue(Grid.RowSpanProperty, 1);

                    if (IsOpenQuestionnaireUi())
                    {
                        // The questionnaire UI is fitted to the height left after the application
                        // bar row is taken away.
                        m_questionnaireUi.FitVerticalQuestionnaireUi(mainGrid.ActualHeight - this.ApplicationBarRowDefinition.Height.Value, true);
                    }
                }
                else
                {
                    // Popups anchored to the bar are closed before the bar is hidden. The
                    // maintenance popup is hidden with the bar.
                    CloseAllUiWindow();
                    ApplicationBarVisiblity = applicationBarVisiblity;
                    //ApplicationBarが非表示になる場合のみメンテナンス情報が表示される可能性がある
                    //このことにより、ApplicationBarRowDefinition.Height == 0の時に、メンテナンス情報を隠せる
                    MaintenanceInfo.Visibility = applicationBarVisiblity;
                    // Video and chat side by side collapses to video only. ChatOnly and VideoOnly
                    // are kept.
                    if (m_layoutManager.isLayout == LayoutManager.Layout.VideoAndChat)
                    {
                        ChangeLayout(LayoutManager.Layout.VideoOnly);
                    }

                    // RowSpan 2 lets mainGrid cover the bar's row.
                    mainGrid.SetValue(Grid.RowSpanProperty, 2);
                }
            }


            // The questionnaire UI is only shrunk here when the window gets narrower or shorter;
            // growing the window leaves it as it is.
            if (IsOpenQuestionnaireUi())
            {
                // 横サイズが縮小された場合のみ、サイズ変更する
                if (e.WidthChanged)
                {
                    if (e.NewSize.Width < e.PreviousSize.Width)
                    {
                        m_questionnaireUi.FitHorizontalQuestionnaireUi(mainGrid.ActualWidth);
                    }
                }
                // 縦サイズが縮小された場合のみ、サイズ変更する
                if (e.HeightChanged)
                {
                    if (e.NewSize.Height < e.PreviousSize.Height)
                    {
                        m_questionnaireUi.FitVerticalQuestionnaireUi(mainGrid.ActualHeight, true);
                    }
                }
            }
        }
        #endregion

        #region Rooter

        /// <summary>
        /// 会議参加時の処理（参加完了時ではない）
        /// </summary>
        public void JoinedConference()
        {
            // changeToMeetingModeの前に呼ばないと、hideしちゃうので、先に表示ロジックを動かす
            m_layoutManager.ChangeLayout(LayoutManager.Layout.VideoOnly, true);
            // この関数でresizeしないと、枠がかすかに起動直後に見えてしまうので、resizeも先に行う
            ResizeVidyoArea();
            // Chat history and the badge from any earlier conference are cleared.
            m_chatMessageVM.ClearChatMessage();
            UnreadMessageBadge.Visibility = Visibility.Hidden;
            // Routes chat view model property changes to RaisePropertyChanged, which updates the
            // unread badge.
            m_chatMessageVM.PropertyChanged += RaisePropertyChanged;
            // ミュート状態は SettingsFeature に追従するので、ここでの初期化は不要
            // The elapsed time display starts at zero and waits for onPastTimeStart.
            ConferenceTime = "00:00:00";

            //ポインティングオンオフを初期化
            m_changePointingOnOffCommandVM.OnJoinedConference();
        }

        /// <summary>
        /// 会議退出時の処理（退出完了時ではない）
        /// </summary>
        public void LeavedConference()
        {
            // Stops the elapsed-time clock, ends the local sharing state and closes every popup
            // before the questionnaire managers drop their data.
            dispatcherTimer.Stop();
            m_pcWindowShareController.OnSharingStopped();

            PopupView.CloseAll(true);

            m_questionQuestionnaireManager.Clear();
            m_questionnaireManager.Clear();
            m_answerQuestionnaireManager.Clear();
        }

        #endregion

        #region Layout

        /// <summary>
        /// 引数によって表示レイアウトを変更する
        /// </summary>
        /// <param name="obj"></param>
        private void ChangeLayout(object obj)
        {
            // obj comes from LayoutManager's command and must be a LayoutManager.Layout, or the
            // cast throws. Layout values outside the three cases change nothing.
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] ChangeLayout()");
            LayoutManager.Layout layout = (LayoutManager.Layout)obj;
            Logging.Instance.Log(Logging.Level.DEBUG, "ChangeLayout(View):{0}", layout);

            switch (layout)
            {
                case LayoutManager.Layout.ChatOnly:
                    // ChatOnly spans the chat grid across both columns; at ZIndex 3 it lies above
                    // the video area, whose span is left unchanged.
                    m_chatGrid.SetValue(Grid.ColumnProperty, 0);
                    m_chatGrid.SetValue(Grid.ColumnSpanProperty, 2);
                    m_chatGrid.Visibility = Visibility.Visible;
                    break;
                case LayoutManager.Layout.VideoOnly:
                    // VideoOnly only hides the chat grid and widens the video area; the chat
                    // grid's column is set again when chat is next shown.
                    m_chatGrid.Visibility = Visibility.Hidden;
                    vidyoArea.SetValue(Grid.ColumnSpanProperty, 2);
                    break;
                case LayoutManager.Layout.VideoAndChat:
                    // VideoAndChat puts video in column 0 and chat in column 1, one column each.
                    vidyoArea.SetValue(Grid.ColumnSpanProperty, 1);
                    //チャットエリア
                    m_chatGrid.SetValue(Grid.ColumnProperty, 1);
                    m_chatGrid.SetValue(Grid.ColumnSpanProperty, 1);
                    m_chatGrid.Visibility = Visibility.Visible;
                    break;
            }
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] ChangeLayout()");
        }

        /// <summary>
        /// ウィンドウ全体でマウスイベントを受け取るかどうかを背景の透過度で切り替える
        /// </summary>
        /// <param name="catchMouseEventState"></param>
        private void SetCatchMouseEventState(bool catchMouseEventState)
        {
            if (catchMouseEventState)
            {
                // Alpha 1 out of 255 leaves the background practically invisible but not fully
                // transparent, while alpha 0 is fully transparent. The summary gives this as the
                // switch for catching mouse events across the window.
                this.Background = new SolidColorBrush(Color.FromArgb(1, 255, 255, 255));
                return;
            }
            this.Background = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
        }

        /// <summary>
        /// 各ボタンを装飾しているPopupをすべてClose状態にする
        /// </summary>
        public void CloseAllUiWindow()
        {
            // カスタムポップアップの表示を消す。
            if (DeviceSettingButton.IsChecked == true)
            {
                // The device settings popup must drop its child too, because the grid objects are
                // reused when the popup opens again.
                DeviceSettingButton.IsChecked = false;
                RemoveDeviceSettingChild();
            }
            if (ConferenceInfoButton.IsChecked == true)
            {
                ConferenceInfoButton.IsChecked = false;
            }
            // Unchecking fires ParticipantListButton_Unchecked, which removes the child and closes
            // the popup.
            ParticipantListButton.IsChecked = false;

            if (m_menuGrid != null)
            {
                // Submenus of the menu are closed first, while the menu is still open.
                m_menuGrid.allPopupClose();
            }

            // 次はトグルボタン。
            // このときにチェックの状態を変えると、カスタムポップアップが消えなくなったり、カスタムポップアップを消すときにチェック削除があれば処理回数が多くなるのでここ。
            CloseMenu();

            //PCウィンドウ共有エリアを閉じる
            m_pcWindowShareController.CloseVisual();

        }

        #endregion

        #region VidyoArea

        /// <summary>
        /// vidyoエリアの情報取得
        /// </summary>
        /// <returns></returns>
        public Size GetVidyoArea()
        {
            // The size is in device-independent units, unlike the device pixels that
            // ResizeVidyoArea sends to the library.
            return new Size(vidyoArea.ActualWidth, vidyoArea.ActualHeight);
        }
        #endregion

        #region Menu

        /// <summary>
        /// CustomPopups[i].CustomPopupPlacementCallbackプロパティで
        /// 右上に配置を行うメソッドへの参照
        /// 
        /// 本概念および本メソッドの実装は以下URLを参考に作成しています
        /// https://social.msdn.microsoft.com/Forums/vstudio/ja-JP/ef9b8813-3941-423c-933c-44f77ba40b63/3node1siblingpopup1owner?forum=winforms
        /// </summary>
        /// <param name="popupSize"></param>
        /// <param name="targetSize"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private System.Windows.Controls.Primitives.CustomPopupPlacement[] CustomPopupPlacementCallbackForTopRightAlignment(Size popupSize, Size targetSize, System.Windows.Point offset)
        {
            // Places the popup above and to the right of its target through the shared helper.
            return PopupPlacementHelper.PlacePopup(
                popupSize, targetSize, offset,
                PopupPlacementHelper.VerticalPlacement.Top,
                PopupPlacementHelper.HorizontalPlacement.Right);
        }


        private void MenuButton_Checked(object sender, RoutedEventArgs e)
        {
            // The nearly opaque background is set before the menu opens. MenuButton_MouseEnter
            // must have created m_menuGrid, as this handler uses it without a null check.
            SetCatchMouseEventState(true);

            // popup開く
            m_menuGrid.OpenMenu();

            // Outside clicks are watched only while the menu is checked; Unchecked and CloseMenu
            // remove this handler again.
            this.PreviewMouseDown += RemoveMenuElementWhenClickOutsideHandler;
        }

        private void MenuButton_Unchecked(object sender, RoutedEventArgs e)
        {
            //WIndowがPopupMenu以外にクリックされた時にFocusが移りMenuButtonがunchecedされる事に対応
            this.PreviewMouseDown -= RemoveMenuElementWhenClickOutsideHandler;

            // Windows内の全ペインがクリック可能になるように、常に下記処理をする
            // UnCheckedハンドラは、MenuButtonをクリックしない別アクションのRemoveMenuElementWhenClickOutsideHandlerからも呼ばれるため、ここで対応
            if (m_menuGrid == null)
            {
                return;
            }
            // Closes the menu and clears the background so the rest of the window can be clicked
            // again.
            m_menuGrid.CloseMenu();
            SetCatchMouseEventState(false);
        }

        public void CloseMenu()
        {
            // UnCheckedハンドラで記載した、RemoveMenuElementWhenClickOutsideHandler登録を解除する処理を、他からでも呼べるようにまとめておく
            this.PreviewMouseDown -= RemoveMenuElementWhenClickOutsideHandler;

            // Windows内の全ペインがクリック可能になるように、常に下記処理をする
            // UnCheckedハンドラは、MenuButtonをクリックしない別アクションのRemoveMenuElementWhenClickOutsideHandlerからも呼ばれるため、ここで対応
            if (m_menuGrid == null)
            {
                return;
            }
            // Unchecking runs MenuButton_Unchecked, which closes the menu grid and clears the
            // background.
            MenuButton.IsChecked = false;
        }

        private void MenuButton_MouseEnter(object sender, RoutedEventArgs e)
        {
            // メニューが開いた状態なら何もしない
            if (MenuButton.IsChecked == true)
            {
                // An open menu is never rebuilt on hover.
                return;
            }

            // m_menuGridの作りなおし
            if (m_menuGrid != null)
            {
                // The old grid is disposed before a new one is built with the current view models.
                m_menuGrid.Dispose();
                m_menuGrid = null;
            }

            m_menuGrid = new MenuGrid(m_conferenceParticipantMasterVM, m_participantVM, m_videoRecordingVM, m_changeQuestionnaireOnOffCommandVM, this, m_libV5Lite, m_eventSinkClis, m_permissions);
            // The coordinating manager gets the new grid as its list view, so list results reach
            // the menu being shown.
            m_questionnaireManager.SetQuestionnaireListView(m_menuGrid);

            // Placed in column 0 at ZIndex 3, the same level as the chat grid.
            if (!mainGrid.Children.Contains(m_menuGrid))
            { // 未格納かどうか
                mainGrid.Children.Add(m_menuGrid);
                m_menuGrid.SetValue(Grid.ColumnProperty, 0);
                m_menuGrid.SetValue(Panel.ZIndexProperty, 3);
            }

            // Hovering only opens the menu partly; checking the button opens it fully.
            m_menuGrid.OpenMenuAlittle();
        }

        private void MenuButton_MouseLeave(object sender, RoutedEventArgs e)
        {
            if (MenuButton.IsChecked == true)
            {
                // Hover leave never closes a menu the user has checked open.
                return;
            }

            if (m_menuGrid == null)
            {
                return;
            }
            // Closes the partial menu opened by MenuButton_MouseEnter.
            m_menuGrid.CloseMenu();
        }

        /// <summary>
        /// ViewControllerでPreviewMouseDownイベントハンドラに登録する用の、メニュー操作時に「メニュー領域やメニューボタン」以外の場所がクリックされた時のアクションを定義する処理とメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveMenuElementWhenClickOutsideHandler(object sender, MouseButtonEventArgs e)
        {
            // メニューボタンの操作か否かの判定

            System.Windows.Point p = e.GetPosition(null); //modified this reference "BaseGrid" to "null" because this event handler is "this.PreviewMouseDown".
                                                          //getPosition get the relative position as the base on the parameter element(BaseGrid), if null = main window.
            if (ViewHelperStatic.DoesContain(MenuButton, p))
            {
                // Clicks on MenuButton itself are left to the toggle, which unchecks it. The
                // position comes from GetPosition(null), relative to the window, because the
                // handler hangs on the window's PreviewMouseDown.
                return; // なら何もしない
            }

            // メニューの見た目の表示制御
            if (m_menuGrid == null)
            {
                // Without a menu grid there is nothing to close.
                return;
            }

            // m_menuGridが子要素に登録されているかのチェック
            if (!mainGrid.Children.Contains(m_menuGrid))
            { // 未格納かどうか
                // A grid not placed in mainGrid has no area to test the click against.
                return;
            }

            // 注視エリア範囲外をクリックしたか
            if (m_menuGrid.DoesContain(p))
            {
                // Clicks inside the menu keep it open.
                return;
            }

            // サブメニューがOpenしているかどうかのチェック
            if (m_menuGrid.somePopupIsOpen())
            {
                // While a submenu popup is open, the click may belong to that popup, so the menu
                // stays.
                return;
            }

            // 以降でりアクションをするのは、サブメニューが全て閉じた状態の場合のみ

            // MenuButtonのcheck状態を解除する。=トグルボタンが押された、になるので必然的にCheckedイベント辺りに再び処理が飛びメニューが閉じる
            MenuButton.IsChecked = false;
        }

        #endregion


        #region 会議参加通知
        private void OnConferenceEndTimeOverNotice(long minute)
        {
            //１分経過するたびに更新する
            OpenInformationBar(string.Format(Properties.Resources.LABEL_PASSED_RESERVED_TIME_LEFT, minute));
        }
        private void OnJoinedConference()
        {
            //ビデオ・チャット・録画状態は表示を一度リセットする
            InitializeConferenceStatus();
            //通知をOFFにする
            m_notificationGrid.HideNotification();
            //InformationBar表示を非表示にする
            CloseInformationBar();
            HideMaintenanceInfoPopup();
            // isUpdate false makes each check judge the current values, not only those flagged as
            // changed, so a conference already near maintenance or its end is reported at once.
            DeterminantMaintenanceInfo(false);
            DeterminantInformationBar(false);
            DeterminantNotification(false);
        }

        #endregion

        #region 会議状態更新通知
        private void OnConferenceStatusUpdated()
        {
            // isUpdate true makes each check react only to values whose Changed flags are set, so
            // repeated updates do not reopen notices.
            DeterminantMaintenanceInfo(true);
            DeterminantInformationBar(true);
            DeterminantNotification(true);
        }
        #endregion

        #region 参加者参加通知
        private void OnParticipantJoined(V5ParticipantCli participant)
        {
            // ゲスト/パスワードなしの場合は、null/""　--> 通知しない
            if (participant.displayName != null && participant.displayName != "")
            {
                m_notificationGrid.ShowNotification(string.Format(Properties.Resources.NOTICE_PARTICIPANT_JOINED_MESSAGE, participant.displayName), true);
            }
        }
        #endregion

        #region 参加者退出通知
        private void OnParticipantLeaved(V5ParticipantCli participant)
        {
            // ゲスト/パスワードなしの場合は、null/""　--> 通知しない
            if (participant.displayName != null && participant.displayName != "")
            {
                m_notificationGrid.ShowNotification(string.Format(Properties.Resources.NOTICE_PARTICIPANT_LEAVED_MESSAGE, participant.displayName), true);
            }
        }
        #endregion

        #region 接続先情報ボタン

        private void ConferenceInfoButton_Click(object sender, RoutedEventArgs e)
        {
            // メモリ管理
            if (m_conferenceInfoGrid != null)
            {
                // Each click builds a new grid; the old one is just dropped.
                m_conferenceInfoGrid = null;
            }

            m_conferenceInfoGrid = new ConferenceInfoGrid(m_rxLibVM5);
            // The master view model is reset before the grid binds to it, so the popup opens with
            // fresh data.
            m_conferenceParticipantMasterVM.Reset();

            m_conferenceInfoGrid.DataContext = m_conferenceParticipantMasterVM;

            ConferenceInfoPopup.Child = m_conferenceInfoGrid;
            ConferenceInfoPopup.IsOpen = true;

        }

        private void ConferenceInfo_Closed(object sender, EventArgs e)
        {
            if (m_conferenceInfoGrid != null)
            {
                // Clearing the child and unchecking the button leave the next click to build
                // everything anew.
                m_conferenceInfoGrid = null;
            }
            if (ConferenceInfoPopup.Child != null)
            {
                ConferenceInfoPopup.Child = null;
            }
            ConferenceInfoButton.IsChecked = false;
        }
        #endregion

        #region 参加者リストボタン

        private void ParticipantListButton_Checked(object sender, RoutedEventArgs e)
        {
            if (m_participantListGrid == null)
            {
                // Built once and reused; the child is detached on uncheck and attached again here.
                m_participantListGrid = new ParticipantListGrid();
                m_participantListGrid.DataContext = this.m_participantVM;
            }

            // 参加者リストは ParticipantFeature に追従して常に最新の状態

            ParticipantListPopup.Child = m_participantListGrid;
            ParticipantListPopup.IsOpen = true;
        }

        private void ParticipantListButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ParticipantListPopup.Child != null)
            {
                // Detached before closing so the same grid can be attached again next time.
                ParticipantListPopup.Child = null;
            }
            ParticipantListPopup.IsOpen = false;
        }

        private void ParticipantList_Closed(object sender, EventArgs e)
        {
            // Unchecking runs ParticipantListButton_Unchecked, which detaches the grid.
            ParticipantListButton.IsChecked = false;
        }
        #endregion

        #region 録画ボタン
        private void RecButton_Checked(object sender, RoutedEventArgs e)
        {
            if (m_RecordingGrid == null)
            {
                // Built once and reused for the lifetime of the window.
                m_RecordingGrid = new RecordingGrid(this, m_libV5Lite, m_eventSinkClis, m_videoRecordingVM);
            }
            RecordingPopup.Child = m_RecordingGrid;
            RecordingPopup.IsOpen = true;
        }

        private void RecButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (RecordingPopup.Child != null)
            {
                RecordingPopup.Child = null;
            }
            RecordingPopup.IsOpen = false;
        }

        private void Recording_Closed(object sender, EventArgs e)
        {
            // Unchecking runs RecButton_Unchecked, which detaches the grid.
            RecButton.IsChecked = false;
        }
        #endregion

        #region 端末設定ボタン
        private void DeviceSettingButton_Click(object sender, RoutedEventArgs e)
        {
            // When the popup closed while this button held mouse capture, the same click arrives
            // here afterward and would check the button again. The flag turns that click into a
            // plain uncheck, so the popup does not reopen at once.
            if (m_closedByDeviceSettingButton)
            {
                m_closedByDeviceSettingButton = false;
                DeviceSettingButton.IsChecked = false;
                return;
            }

            // Opens only when the click checked the button; an unchecking click was already
            // handled by the popup's Closed handler.
            if (DeviceSettingButton.IsChecked == true)
            {
                if (m_bottomElementHolderGrid == null)
                {
                    m_bottomElementHolderGrid = new BottomElementHolderGrid();
                }

                if (m_settingDeviceGrid == null)
                {
                    // The settings grid is nulled on every close, so each opening builds it with a
                    // new view model; the holder grid is reused.
                    m_settingDeviceGrid = new SettingDeviceGrid(new SettingDeviceGridVM(m_rxLibVM5));
                }

                // The settings grid goes inside the holder's ContentTarget, and the holder becomes
                // the popup child.
                m_bottomElementHolderGrid.ContentTarget.Child = m_settingDeviceGrid;
                DeviceSettingPopup.Child = m_bottomElementHolderGrid;
                DeviceSettingPopup.IsOpen = true;
            }
        }

        private void RemoveDeviceSettingChild()
        {
            // Needs m_bottomElementHolderGrid, which exists only after the popup has been opened
            // once.
            if (m_bottomElementHolderGrid.ContentTarget.Child != null)
            {
                m_bottomElementHolderGrid.ContentTarget.Child = null;
            }
            if (DeviceSettingPopup.Child != null)
            {
                DeviceSettingPopup.Child = null;
            }
        }

        private void DeviceSettingPopup_Closed(object sender, EventArgs e)
        {
            // Records whether the closing click landed on the button, for the next
            // DeviceSettingButton_Click.
            m_closedByDeviceSettingButton = Mouse.Captured == DeviceSettingButton;

            if (m_settingDeviceGrid != null)
            {
                m_settingDeviceGrid = null;
            }
            DeviceSettingButton.IsChecked = false;
            // Both links are removed so the holder and a new settings grid can be joined again at
            // the next open.
            RemoveDeviceSettingChild();
        }
        #endregion

        private void vidyoArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 一定時間後にコールアウトするハンドラータイマー
            _resizeTimer.IsEnabled = true;
            // Stop then Start restarts the 100 ms interval, so a burst of size changes ends in one
            // Tick after the last one.
            _resizeTimer.Stop();
            _resizeTimer.Start();
        }

        private void ResizeVidyoAreaByTimer(object sender, EventArgs e)
        {
            // Turned off before resizing, so the timer acts once per burst.
            _resizeTimer.IsEnabled = false;

            ResizeVidyoArea();
        }

        #region private
        private void ResizeVidyoArea()
        {
            // The library gets the video area as a rectangle at the origin, sized in device
            // pixels.
            libv5liteWrapper.Rect rect = new libv5liteWrapper.Rect();
            rect.x = 0;
            rect.y = 0;

            PresentationSource presentationSource = PresentationSource.FromVisual(this);
            if (presentationSource != null && presentationSource.CompositionTarget != null)
            {
                // Width uses M11 and height M22, so each axis has its own DPI factor. Example at
                // 125%: 800 by 450 becomes 1000 by 562, as 562.5 is truncated.
                rect.width = (int)(vidyoArea.ActualWidth * presentationSource.CompositionTarget.TransformToDevice.M11);
                rect.height = (int)(vidyoArea.ActualHeight * presentationSource.CompositionTarget.TransformToDevice.M22);
            }
            else
            {
                // Without a presentation source, for instance before the window is shown, the
                // unscaled size is sent.
                rect.width = (int)vidyoArea.ActualWidth;
                rect.height = (int)vidyoArea.ActualHeight;

            }

            if (m_libV5Lite != null)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Call] m_libV5Lite.V5WindowResize(rect)");
                m_libV5Lite.V5WindowResize(rect);
                Logging.Instance.Log(Logging.Level.DEBUG, "[Return] m_libV5Lite.V5WindowResize(rect)");

            }
        }
        #endregion


        #region プロパティ通知

        protected virtual void OnPropertyChanged(string name)
        {
            // Copying the event to a local is not done here, so the null check and the call read
            // the field twice.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        protected void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only UnreadMessages changes touch the badge; other chat property changes are
            // ignored.
            if (e.PropertyName == "UnreadMessages")
            {
                // Setting the count to 0 below raises this handler again, and this check ends that
                // second call.
                if (m_chatMessageVM.UnreadMessage == 0)
                {
                    // 0が指定された場合も無視する。
                    return;
                }

                if (m_chatGrid.Visibility == System.Windows.Visibility.Visible)
                {
                    // Messages that arrive while the chat is visible count as read, and the badge
                    // stays hidden.
                    m_chatMessageVM.UnreadMessage = 0;
                    return;
                }

                if (UnreadMessageBadge.Visibility == Visibility.Hidden)
                {
                    UnreadMessageBadge.Visibility = Visibility.Visible;
                }
                // Badge width follows the digit count: 7 shows "7" at 20, 42 shows "42" at 22, and
                // 100 or more shows "99+" at 26.
                switch (m_chatMessageVM.UnreadMessage.ToString().Length)
                {
                    case 1:
                        UnreadMessageText.Content = m_chatMessageVM.UnreadMessage.ToString();
                        UnreadMessageBadge.Width = 20;
                        break;
                    case 2:
                        UnreadMessageText.Content = m_chatMessageVM.UnreadMessage.ToString();
                        UnreadMessageBadge.Width = 22;
                        break;
                    default:
                        UnreadMessageText.Content = "99+";
                        UnreadMessageBadge.Width = 26;
                        break;
                }
            }
        }

        #endregion プロパティ通知

        #region テキストチャット処理

        private void OnTextChatSoManyCharactersError()
        {
            // Shows the error as an OK-only message box with no handler attached.
            ShowMessageBox(
                Properties.Resources.TEXT_CHAT_SO_MANY_CHARACTERS_ERROR_MESSAGE,
                Properties.Resources.TEXT_CHAT_SO_MANY_CHARACTERS_ERROR_TITLE,
                MessageBoxButtons.OK);
        }

        #endregion テキストチャット処理

        #region メンテナンス情報などを通知バーやアラートウィンドウ表示する

        /// <summary>
        /// メンテナンス情報を表示する
        /// </summary>
        private void DeterminantMaintenanceInfo(bool isUpdate)
        {
            // Reads the status snapshot. On join the maintenance window is judged outright; on
            // later updates only when MaintenanceRemainTimeChanged is set.
            var conferenceInfo = m_rxLibVM5.ConferenceFeature.Status.Value;

            // isUpdate = falseの場合（会議参加直後）あるいはisUpdate = true の場合に(RemainTimeChangedが)変更があった場合
            if (!isUpdate ||
                (isUpdate && conferenceInfo.MaintenanceRemainTimeChanged))
            {
                // 表示判定
                if (conferenceInfo.MaintenanceRemainTime <= 86400 &&
                    conferenceInfo.MaintenanceRemainTime > 0)
                {
                    ShowMaintenanceInfoPopup(
                        UnixTimeHelperStatic.FromUnixTime(conferenceInfo.MaintenanceStartTime).ToString("yyyy/MM/dd (ddd) HH:mm"),
                        UnixTimeHelperStatic.FromUnixTime(conferenceInfo.MaintenanceEndTime).ToString("yyyy/MM/dd (ddd) HH:mm")
                        );
                }
            }

            // isUpdate=trueで（RemainTimeChangedが）変更され、明示的にメンテ情報が存在しない場合のみ閉じる
            if (isUpdate && conferenceInfo.MaintenanceRemainTimeChanged && conferenceInfo.MaintenanceRemainTime > 86400)
            {
                // Only a changed remain above 86400 hides the popup; a remain of 0 or less neither
                // shows nor hides it.
                HideMaintenanceInfoPopup();
            }
        }

        /// <summary>
        /// 情報バー表示すべきか判定する
        /// </summary>
        private void DeterminantInformationBar(bool isUpdate)
        {
            // Chooses at most one information bar message. Notices for maintenance and for the
            // conference end qualify when 0 < remain <= 600 and, after joining, their Changed
            // flags are set. When both qualify, the smaller remain wins, and a tie goes to the
            // conference end.
            var conferenceInfo = m_rxLibVM5.ConferenceFeature.Status.Value;

            //全体的に 0＜R≦600 を満たした場合に通知を出す
            //ただし、メンテナンス情報と会議終了予定時間を通知する場合は、残り時間の短い方を優先的に表示する
            bool isRemainTimeMaintenanceNotice = false; //メンテナンス情報0＜R≦600
            bool isRemainTimeConferenceEndNotice = false; //会議終了予定0＜R≦600
            if (0 < conferenceInfo.MaintenanceRemainTime && conferenceInfo.MaintenanceRemainTime <= 600)
            {
                if (!isUpdate || //会議参加直後にチェック
                    (isUpdate && conferenceInfo.MaintenanceRemainTimeChanged)) //会議参加後はChangedしているときにチェック
                {
                    isRemainTimeMaintenanceNotice = true;
                }
            }
            if (0 < conferenceInfo.RemainTime && conferenceInfo.RemainTime <= 600)
            {
                if (!isUpdate || //会議参加直後にチェック
                    (isUpdate && conferenceInfo.RemainTimeChanged)) //会議参加後はChangedしているときにチェック
                {
                    isRemainTimeConferenceEndNotice = true;
                }
            }


            if (isRemainTimeMaintenanceNotice && isRemainTimeConferenceEndNotice)
            {
                // Example: maintenance 400 and conference 200 both qualify; 200 <= 400, so the
                // conference end is shown, in the 5 band.
                if (conferenceInfo.RemainTime <= conferenceInfo.MaintenanceRemainTime)
                {
                    //メンテナンス情報を抑制して会議終了を通知する
                    isRemainTimeMaintenanceNotice = false;
                }
                else
                {
                    //会議終了を抑制してメンテナンス情報を通知する
                    isRemainTimeConferenceEndNotice = false;
                }
            }

            if (isRemainTimeMaintenanceNotice) //メンテナンス情報
            {
                // Bands: 301 to 600 shows the text with 10, and 1 to 300 shows it with 5.
                if (conferenceInfo.MaintenanceRemainTime <= 600 && 301 <= conferenceInfo.MaintenanceRemainTime)
                {
                    OpenInformationBar(string.Format(Properties.Resources.LABEL_SYSTEM_MAINTENANCE_TIME_LEFT, 10));
                    return;
                }
                else if (conferenceInfo.MaintenanceRemainTime <= 300 && 1 <= conferenceInfo.MaintenanceRemainTime)
                {
                    OpenInformationBar(string.Format(Properties.Resources.LABEL_SYSTEM_MAINTENANCE_TIME_LEFT, 5));
                    return;
                }
            }

            if (isRemainTimeConferenceEndNotice) //会議終了予定時間 or 予約外延長時間
            {
                // Reserved and unreserved conferences use different texts with the same 10 and 5
                // bands.
                if (conferenceInfo.isReserved) //予約会議のケース
                {
                    if (conferenceInfo.RemainTime <= 600 && 301 <= conferenceInfo.RemainTime)
                    {
                        OpenInformationBar(string.Format(Properties.Resources.LABEL_MEETING_END_TIME_LEFT, 10));
                        return;
                    }
                    else if (conferenceInfo.RemainTime <= 300 && 1 <= conferenceInfo.RemainTime)
                    {
                        OpenInformationBar(string.Format(Properties.Resources.LABEL_MEETING_END_TIME_LEFT, 5));
                        return;
                    }
                }
                else //予約外会議のケース
                {
                    if (conferenceInfo.RemainTime <= 600 && 301 <= conferenceInfo.RemainTime)
                    {
                        OpenInformationBar(string.Format(Properties.Resources.LABEL_NEXT_MEETING_TIME_LEFT, 10));
                        return;
                    }
                    else if (conferenceInfo.RemainTime <= 300 && 1 <= conferenceInfo.RemainTime)
                    {
                        OpenInformationBar(string.Format(Properties.Resources.LABEL_NEXT_MEETING_TIME_LEFT, 5));
                        return;
                    }
                }
            }

            // ここから会議超過時間の通知を表示する

            // 延長経過時間の通知
            if ((-300 < conferenceInfo.RemainTime && conferenceInfo.RemainTime < 0) || (conferenceInfo.RemainTime == 0 && conferenceInfo.OldRemainTime != 0)) //ここに入るのは「+(1秒刻み)」or「0(OldRemainTimeから１移行した場合）」
            {
                // Reserved conferences get the overtime text for the reservation, others the text
                // for the next meeting.
                if (conferenceInfo.isReserved) //予約会議の延長の場合
                {
                    OpenInformationBar(string.Format(Properties.Resources.LABEL_PASSED_RESERVED_TIME));
                    return;
                }
                else //予約外会議の延長の場合
                {
                    OpenInformationBar(string.Format(Properties.Resources.LABEL_PASSED_NEXT_MEETING_TIME));
                    return;
                }
            }

            //会議終了予定による閉じる
            if (isRemainTimeMaintenanceNotice || isRemainTimeConferenceEndNotice)
            {
                CloseInformationBar();
            }

        }

        /// <summary>
        ///  通知を判定を行う
        /// </summary>
        /// <param name="isUpdate"></param>
        private void DeterminantNotification(bool isUpdate)
        {
            // Posts short notifications for recording start and stop and for a cancelled
            // maintenance, and keeps the recording view model in step.
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] DeterminantNotification(isUpdate:{0})", isUpdate);

            var conferenceInfo = m_rxLibVM5.ConferenceFeature.Status.Value;

            // recordingが変更され、判定がtrueならば通知を開始する
            if (conferenceInfo.isRecoadingChanged)
            {
                // A start is announced even on join (isUpdate false) whenever the Changed flag is
                // set.
                if (conferenceInfo.isRecoading)
                {
                    m_notificationGrid.ShowNotification(Properties.Resources.LABEL_NAME_REC_START_SUCCESS, false);
                    m_videoRecordingVM.IsRecording = true;
                }
                else
                {
                    // A stop is announced only on later updates, not on join.
                    if (isUpdate)
                    {
                        if (!conferenceInfo.isRecoading)
                        {
                            m_notificationGrid.ShowNotification(Properties.Resources.LABEL_NAME_REC_STOP_SUCCESS, false);
                            m_videoRecordingVM.IsRecording = false;
                        }
                    }
                }
            }

            // メンテナンス情報が変更され、開始時刻がなくなった場合はキャンセル通知を開始する
            if (isUpdate && conferenceInfo.MaintenanceRemainTimeChanged)
            {
                // A changed maintenance with a start time of 0 or less counts as cancelled.
                if (conferenceInfo.MaintenanceStartTime <= 0)
                {
                    m_notificationGrid.ShowNotification(Properties.Resources.LABEL_SYSTEM_MAINTENANCE_CANCEL, false);
                }
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] DeterminantNotification()");
        }
        #endregion

        #region 会議中の状態表示をOffにして初期化する
        private void InitializeConferenceStatus()
        {
            // Only the recording flag is synced here, without any notification;
            // DeterminantNotification announces later changes.
            var conferenceInfo = m_rxLibVM5.ConferenceFeature.Status.Value;

            //録画
            if (m_videoRecordingVM != null)
            {
                // The null check guards the case where this runs before the recording view model
                // exists.
                m_videoRecordingVM.IsRecording = conferenceInfo.isRecoading;
            }
        }
        #endregion

        #region MenuButtonの画像設定
        /// <summary>
        /// パーティシペントプラスの表示メニューボタンのイメージを設定します。
        /// </summary>
        /// <param name="down_url">ボタンクリック時の画像のURL</param>
        /// <param name="over_url">ボタンポイント時の画像のURL</param>
        /// <param name="disable_url">ボタンdisable時の画像のURL</param>
        /// <param name="up_url">ボタン通常時の画像のURL</param>
        private void SetMenuImage(string down_url, string over_url, string disable_url, string up_url)
        {
            // The URLs are logged before the check, so empty values show in the log too.
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] SetMenuImage()");

            Logging.Instance.Log(Logging.Level.DEBUG, "  down_url : {0}", down_url);
            Logging.Instance.Log(Logging.Level.DEBUG, "  over_url : {0}", over_url);
            Logging.Instance.Log(Logging.Level.DEBUG, "  disable_url : {0}", disable_url);
            Logging.Instance.Log(Logging.Level.DEBUG, "  up_url : {0}", up_url);

            // The remote images are used only when all four URLs are non-empty; otherwise the
            // bundled images replace both resources.
            if (down_url != "" && over_url != "" && disable_url != "" && up_url != "")
            {
                m_MenuButtonUpImage = new System.Windows.Media.Imaging.BitmapImage();
                m_MenuButtonUpImage.BeginInit();
                // Bypasses the image cache and keeps no cached copy, so the image is fetched again
                // on each setup.
                m_MenuButtonUpImage.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreImageCache;
                m_MenuButtonUpImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.None;
                m_MenuButtonUpImage.UriSource = new System.Uri(up_url);

                // ダウンロード完了・失敗イベント
                EventHandler completedOrChanged = (sender, e) =>
                {
                    // 画像データ読込完了
                    ReplaceResource(MenuButton.Resources, "OffMouseOutImage", m_MenuButtonUpImage);
                };
                m_MenuButtonUpImage.DownloadCompleted += completedOrChanged;
                m_MenuButtonUpImage.Changed += completedOrChanged;
                // On a failed download, the bundled relative image takes the place of the remote
                // one.
                m_MenuButtonUpImage.DownloadFailed += new EventHandler<ExceptionEventArgs>((sender, e) =>
                {
                    Logging.Instance.Log(Logging.Level.WARNING, "Menu Button UpImage Download Failed {0}", e.ErrorException);
                    System.Windows.Media.ImageSource _MenuButtonUpImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("images/ButtonMenu_up.png", System.UriKind.Relative));
                    ReplaceResource(MenuButton.Resources, "OffMouseOutImage", _MenuButtonUpImage);
                });
                // Loading starts at EndInit; the handlers above must be attached before it.
                m_MenuButtonUpImage.EndInit();

                m_MenuButtonOverImage = new System.Windows.Media.Imaging.BitmapImage();
                m_MenuButtonOverImage.BeginInit();
                m_MenuButtonOverImage.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreImageCache;
                m_MenuButtonOverImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.None;
                // The mouse-over image repeats the same steps under the key OffMouseOverImage.
                m_MenuButtonOverImage.UriSource = new System.Uri(over_url);

                // ダウンロード完了・失敗イベント
                EventHandler completedOrChangedOverImage = (sender, e) =>
                {
                    // 画像データ読込完了
                    ReplaceResource(MenuButton.Resources, "OffMouseOverImage", m_MenuButtonOverImage);
                };
                m_MenuButtonOverImage.DownloadCompleted += completedOrChangedOverImage;
                m_MenuButtonOverImage.Changed += completedOrChangedOverImage;
                // On a failed download, the bundled mouse-over image takes its place.
                m_MenuButtonOverImage.DownloadFailed += new EventHandler<ExceptionEventArgs>((sender, e) =>
                {
                    Logging.Instance.Log(Logging.Level.WARNING, "Menu Button OverImage Download Failed {0}", e.ErrorException);
                    System.Windows.Media.ImageSource _MenuButtonOverImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("images/ButtonMenu_over.png", System.UriKind.Relative));
                    ReplaceResource(MenuButton.Resources, "OffMouseOverImage", _MenuButtonOverImage);
                });
                m_MenuButtonOverImage.EndInit();

            }
            else
            {
                // Both resources are replaced with bundled images, so the button never keeps a
                // stale remote image.
                System.Windows.Media.ImageSource defaultMenuButtonUpImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("images/ButtonMenu_up.png", System.UriKind.Relative));
                ReplaceResource(MenuButton.Resources, "OffMouseOutImage", defaultMenuButtonUpImage);
                System.Windows.Media.ImageSource defaultMenuButtonOverImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("images/ButtonMenu_over.png", System.UriKind.Relative));
                ReplaceResource(MenuButton.Resources, "OffMouseOverImage", defaultMenuButtonOverImage);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] SetMenuImage()");
        }

        private void ReplaceResource(ResourceDictionary resourceDic, object key, object value)
        {
            // Add throws if the key exists and Remove does nothing if it is missing, so removing
            // first lets this both replace and insert.
            resourceDic.Remove(key);
            resourceDic.Add(key, value);
        }
        #endregion

        #region Questionaire
        /// <summary>
        /// クエスチョネアエラー
        /// </summary>
        /// <param name="message"></param>
        private void OnQuestionnaireErrorOccured(string message)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] GuiWindow.QuestionnaireErrorOccured()");
            // Shared by all four questionnaire managers; each error is shown as a message box
            // titled with the questionnaire label.
            IMessageBoxContext ok = ShowMessageBox(
                message,
                Properties.Resources.QUESTIONNAIRE_LABEL,
                MessageBoxButtons.OK
            );
            // The empty handler leaves OK with nothing to do beyond closing the box.
            ok.OnOkClick += () => { };
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] GuiWindow.QuestionnaireErrorOccured()");
        }

        // UI配置・破棄
        #region Set UI to GuiWindow

        // QuestionnaireUIはもとからGuiWindow上で１つしか開けない設計だが、GuiWindow上で1つしかオープンされていないかをif文でチェックする

        private bool IsOpenQuestionnaireUi()
        {
            // Open means a UI is held in m_questionnaireUi; AddCenter sets it and Remove clears
            // it.
            if (m_questionnaireUi == null)
            {
                return false;
            }
            return true;
        }

        

        /// <summary>
        /// メインウィンドウ中央にUiを表示する
        /// </summary>
        public void AddCenter(MovableUiContainer ui)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] GuiWindow.AddCenter()");
            // A null UI is ignored, and the UI already shown stays.
            if (ui == null)
            {
                return;
            }

            if (m_questionnaireUi != null)
            {
                // Any UI already shown is taken out first, so mainGrid never holds two.
                mainGrid.Children.Remove(m_questionnaireUi);
            }


            // Left and top alignment make the Margin set below act as the offset from the top-left
            // corner.
            ui.HorizontalAlignment = HorizontalAlignment.Left;
            ui.VerticalAlignment = VerticalAlignment.Top;
            ui.SetValue(Grid.ColumnSpanProperty, 2);
            ui.SetValue(Panel.ZIndexProperty, 3);

            ui.Loaded += (sender, e) =>
            {
                // Centring waits for Loaded, when the UI's size is known. Example: mainGrid 1000
                // by 600 and UI 400 by 300 give a margin of 300, 150; a UI larger than the grid is
                // clamped to 0.
                var x = (int)Math.Max(0, (mainGrid.ActualWidth - ui.ActualWidth) / 2);
                var y = (int)Math.Max(0, (mainGrid.ActualHeight - ui.ActualHeight) / 2);
                ui.Margin = new Thickness(x, y, 0, 0);
                // ウィンドウサイズが非リサイズの場合,ActualWidth,ActualHeightが更新されないため
                ui.Height = ui.ActualHeight;
                ui.Width = ui.ActualWidth;
            };
            mainGrid.Children.Add(ui);
            // Stored after adding, and used by IsOpenQuestionnaireUi, the Fit calls and Remove.
            m_questionnaireUi = ui;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] GuiWindow.AddCenter()");


        }

        /// <summary>
        /// 保持しているQuestionnaireUIを縦方向のサイズをアジャストする
        /// </summary>
        public void FitMeVertically()
        {
            if (IsOpenQuestionnaireUi())
            {
                // The whole grid height is used, and false is passed here, whereas
                // Window_SizeChanged passes true.
                m_questionnaireUi.FitVerticalQuestionnaireUi(mainGrid.ActualHeight, false);
            }

        }

        /// <summary>
        /// 保持しているQuestionnaireUIを削除する
        /// </summary>
        public void Remove()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] GuiWindow.Remove()");

            // Does nothing when no UI is held, so calling it twice does no harm.
            if (m_questionnaireUi != null)
            {
                mainGrid.Children.Remove(m_questionnaireUi);
                m_questionnaireUi = null;
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] GuiWindow.Remove()");
        }
        #endregion

        #endregion Questionaire

    }
}
