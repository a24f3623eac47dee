/*
 * Builds and drives the questionnaire-creation window. ShowCreateQuestionnaireUi creates the view
 * model, the main grid and three option rows, wraps them in a MovableUiContainer and adds that to
 * the UI container. Events from the view model come back here to enable the save and start buttons
 * only when a question is entered (and, for NumberWithText, at least one option row exists), to
 * add or remove option rows, and to save or start. Saving passes an EnqueteInfo to the native
 * wrapper, whose result arrives later through OnCreateEnqueteIsSuccess or OnCreateEnqueteIsFailed.
 * m_options and m_VMGrids are kept in step, one grid per option view model.
 */
using libv5liteWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using Vrms5;
using V5Lite;
using V5Lite.Controls;
using V5Lite.Controls.Popups.Common;
using V5Lite.Questionnaire.Make;
using V5Lite.Properties;

namespace V5Lite.Questionnaire.Make
{
    /// <summary>
    /// 制作側状態参照
    /// </summary>
    internal class MakeQuestionnaireManager : ANotifyChangeState
    {
        #region 定数

        /// <summary>
        /// Upper limit on option rows; AddOptionDescription checks it whatever kind is selected,
        /// refusing further rows and disabling the add button once it is reached.
        /// </summary>
        private const int kMaxOptionNumberOfNumberWithText = 20;
        /// <summary>
        /// Passed to both grid types, so every slide, fade, add and remove animation lasts 300 ms.
        /// </summary>
        private const int m_animationDurationMSec = 300;

        #endregion

        #region Event

        /// <summary>
        /// アンケート開始処理を実行したら発生します。(開始処理の成否には依存しません)
        /// </summary>
        public Action<string> StartQuestionnaireEvent;
        /// <summary>
        /// 処理が成功していない状態でアンケート開始処理が行われた時に発生します。
        /// </summary>
        public Action<string> OnQuestionnaireErrorOccuredEvent;

        #endregion

        #region nativeメソッドへの参照

        /// <summary>
        /// libv5liteWrapper参照
        /// </summary>
        private LibV5Lite m_libV5Lite;

        #endregion

        #region TopUI参照

        /// <summary>
        /// TopUI参照
        /// </summary>
        private IUIContainer m_uiContainer;

        #endregion

        #region UI

        /// <summary>
        /// 作成画面の詳細選択肢
        /// </summary>
        private List<MakeQuestionnaireOptionVM> m_options;
        /// <summary>
        /// 選択肢のVMから対応するGridへのマップ
        /// </summary>
        private Dictionary<MakeQuestionnaireOptionVM, MakeQuestionnaireOptionGrid> m_VMGrids;
        /// <summary>
        /// 投票コントロール本体
        /// </summary>
        private MakeQuestionnaireGrid m_makeQuestionnaireGrid;
        /// <summary>
        /// 投票コントロールのView Model
        /// </summary>
        private MakeQuestionnaireVM m_makeQuestionnaireVM;

        #endregion

        #region ConstructorAndDestructor

        /// <summary>
        /// MovableUiContainer内に配置されているUiを表現したView Modelのインスタンスを生成する
        ///  インスタンス生成したView ModelはMovableUiContainer自身がハンドリングする
        /// </summary>
        private MovableUiContainer m_questionnaireUi;
        /// <summary>
        /// Holds the title and the close-event subscription of the movable window.
        /// </summary>
        private MovableUiContainerVM m_questionnaireUiVM;
        private PopupView m_popupView;
        /// <summary>
        /// Rebuilt on every save or start request.
        /// </summary>
        private EnqueteInfo m_enqueteInfo;
        /// <summary>
        /// True when the creation request came from the start button, so OnCreateEnqueteIsSuccess
        /// starts the questionnaire as soon as the id arrives.
        /// </summary>
        private bool m_startWithoutSave;
        /// <summary>
        /// Id from the last successful creation; null means nothing has been created for this
        /// window yet, so starting must create first. ShowCreateQuestionnaireUi clears it.
        /// </summary>
        private string m_enqueteId;

        #endregion

        #region 公開メソッド

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="libV5Lite"></param>
        /// <param name="uiContainer"></param>
        public MakeQuestionnaireManager(
            LibV5Lite                                libV5Lite,
            IUIContainer                        uiContainer)
        {
            // Only stores references; no UI exists until ShowCreateQuestionnaireUi, which is why
            // Clean checks the view model for null.
            m_libV5Lite = libV5Lite;
            m_uiContainer = uiContainer;
        }

        /// <summary>
        /// クリーンアップ処理
        /// </summary>
        public void Clean()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.Clean()");

            // Null before the first ShowCreateQuestionnaireUi; Clean resets only Radio1 and leaves
            // everything else as it is.
            if (m_makeQuestionnaireVM != null)
            {
                m_makeQuestionnaireVM.Radio1 = true;
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.Clean()");
        }

        /// <summary>
        /// 作成画面を表示する
        /// </summary>
        public void ShowCreateQuestionnaireUi()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.ShowCreateQuestionnaireUi()");

            // EnqueteIdをクリア
            m_enqueteId = null;

            // UIを生成する
            m_options = new List<MakeQuestionnaireOptionVM>();
            // Every call builds fresh collections, grid and view model, so nothing from an earlier
            // window carries over.
            m_VMGrids = new Dictionary<MakeQuestionnaireOptionVM, MakeQuestionnaireOptionGrid>();
            m_makeQuestionnaireGrid = new MakeQuestionnaireGrid(m_animationDurationMSec);
            m_makeQuestionnaireGrid.OnContentHeightChangedEvent += OnContentHeightChanged;
            m_makeQuestionnaireVM = new MakeQuestionnaireVM();
            m_makeQuestionnaireVM.QuestionChangedEvent += QuestionChanged;
            m_makeQuestionnaireVM.OptionKindChangedEvent += OptionKindChanged;
            m_makeQuestionnaireVM.OptionWithTextCheckedEvent += OptionWithTextChecked;
            m_makeQuestionnaireVM.AddOptionDescriptionEvent += AddOptionDescription;
            m_makeQuestionnaireVM.StartQuestionnaireEvent += StartQuestionnaire;
            m_makeQuestionnaireVM.SaveQuestionnaireEvent += SaveQuestionnaire;
            // Start begins disabled; EnableUiIfCanSaveStartOrNot turns it on once a question is
            // entered.
            m_makeQuestionnaireVM.StartButtonIsEnabled = false;
            m_makeQuestionnaireVM.QuestinnaireCreateIsEnabled = true;
            m_makeQuestionnaireVM.QuestinnaireDetailCreateIsEnabled = true;
            m_makeQuestionnaireGrid.DataContext = m_makeQuestionnaireVM;
            // The view model and grid must already exist here, because each AddOptionDescription
            // call reads the view model and adds to the grid's options panel; the window opens
            // with three rows, each going through the same limit check and add animation as the
            // add button.
            for (int i = 0; i < 3; i++) { AddOptionDescription(); }

            string title_ = V5Lite.Properties.Resources.QUESTIONNAIRE_TITLE_CREATE_QUESTIONNAIRE;
            // Closing through the container goes to OnCreateQuestionnaireClose, which asks for
            // confirmation first.
            m_questionnaireUiVM = new MovableUiContainerVM(true, title_, "OpacityBorderBackGround");
            m_questionnaireUiVM.OnCloseEvent += OnCreateQuestionnaireClose;
            m_questionnaireUi = new MovableUiContainer(m_uiContainer);
            m_questionnaireUi.DataContext = m_questionnaireUiVM;
            m_questionnaireUi.AddContent(m_makeQuestionnaireGrid);

            // ユーザーインターフェーススペースにコントロールを追加する
            m_uiContainer.AddCenter(m_questionnaireUi);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.ShowCreateQuestionnaireUi()");
        }

        #endregion

        #region UIコンポーネントイベント処理

        /// <summary>
        /// メインUIのContent(2枚落ち禁止UIなど)の高さが変わった時に発生する
        /// </summary>
        /// <param name="newHeight"></param>
        private void OnContentHeightChanged(double newHeight)
        {
            // Lets the movable container resize itself to the height the grid computed.
            m_questionnaireUi.OnContentHeightChanged(newHeight);
        }

        /// <summary>
        /// 作成UIを閉じる下矢印ボタンを押されたら発生するイベント
        /// </summary>
        private void OnCreateQuestionnaireClose()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.OnCreateQuestionnaireClose()");

            m_popupView = new PopupView();
            // Closing asks first: only OK cleans up, removes the control from the UI container and
            // reports state None; nothing here reacts to Cancel.
            IMessageBoxContext context = m_popupView.ShowMessage(V5Lite.Properties.Resources.QUESTIONNAIRE_CONFIRM_CANCEL_CREATE, "", MessageBoxButtons.OKCancel);
            context.OnOkClick += () =>
            {
                Clean();
                m_uiContainer.Remove();   // UIContainerからコントロールを削除する
                NoticeChangeState(QuestionnaireState.None);
            };
            // The confirmation is shown inside the movable window's own message area.
            m_questionnaireUi.MessageBoxArea.Child = m_popupView;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.OnCreateQuestionnaireClose()");
        }

        #region 入力系

        /// <summary>
        /// 選択回答の種類が変わった時
        /// </summary>
        private void OptionKindChanged(QuestionnaireKindEnum kind)
        {
            // A kind change can change whether an empty option list blocks saving, so the buttons
            // are checked again.
            EnableUiIfCanSaveStartOrNot(kind);
        }

        /// <summary>
        /// Save and start are always enabled or disabled together. An empty question disables both;
        /// NumberWithText with no rows also disables them; anything else enables them. E.g.
        /// question "Lunch?" with NumberWithText and 0 rows gives false, and with 1 row gives true.
        /// </summary>
        private void EnableUiIfCanSaveStartOrNot(QuestionnaireKindEnum kind)
        {
            bool isEnabled = true;

            // 質問がないとき
            if (string.IsNullOrEmpty(m_makeQuestionnaireVM.Question))
            {
                isEnabled = false;
            }
            // 「自由記入ありの数字」があるとき - 選択肢のないとき
            else if (kind == QuestionnaireKindEnum.NumberWithText && m_options.Count <= 0)
            {
                isEnabled = false;
            }

            // OK
            if (isEnabled)
            {
                m_makeQuestionnaireVM.PreSaveButtonIsEnabled = true;
                m_makeQuestionnaireVM.StartButtonIsEnabled = true;
            }
            // NG
            else
            {
                m_makeQuestionnaireVM.PreSaveButtonIsEnabled = false;
                m_makeQuestionnaireVM.StartButtonIsEnabled = false;
            }
        }

        private void QuestionChanged()
        {
            // Re-checks the buttons with the kind currently selected in the view model.
            EnableUiIfCanSaveStartOrNot(m_makeQuestionnaireVM.GetOptionKind());
        }

        /// <summary>
        /// 「自由記入ありの数字」のラジオが選択／非選択になった時
        /// </summary>
        private void OptionWithTextChecked(bool isChecked)
        {
            // Only moves the options panel; the rows stay in m_options either way, and their count
            // matters for the buttons only under NumberWithText.
            if (isChecked)
            {
                m_makeQuestionnaireGrid.ShowMakeOptionsUi();
            }
            else
            {
                m_makeQuestionnaireGrid.HideMakeOptionsUi();
            }
        }

        /// <summary>
        /// 選択肢を追加
        /// </summary>
        private void AddOptionDescription()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.AddOptionDescription()");

            // At the limit nothing is added and the method returns early.
            if(m_options.Count >= kMaxOptionNumberOfNumberWithText)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.AddOptionDescription()1");
                return;
            }

            // View Modelを追加
            int optionNo = m_options.Count;
            MakeQuestionnaireOptionVM vm = new MakeQuestionnaireOptionVM(optionNo);
            vm.RemoveOptionDescriptionEvent += RemoveOptionDescription;
            m_options.Add(vm);

            // 上限数なら停止する
            if (m_options.Count >= kMaxOptionNumberOfNumberWithText)
            {
                m_makeQuestionnaireVM.AddOptionDescriptionButtonIsEnabled = false;
            }

            // 保存・開始ボタンの活性状態を調べる
            EnableUiIfCanSaveStartOrNot(m_makeQuestionnaireVM.GetOptionKind());

            // Viewを追加
            MakeQuestionnaireOptionGrid grid = new MakeQuestionnaireOptionGrid(m_animationDurationMSec);
            // DataContext is set before the grid joins the panel so that the grid's
            // DataContextChanged handler captures the view model, which it needs to report the end
            // of its remove animation.
            grid.DataContext = vm;
            m_makeQuestionnaireGrid.OptionsUi.Children.Add(grid);
            // Lets RemoveOptionDescription find the grid for a given view model.
            m_VMGrids[vm] = grid;
            grid.StartAddOptionAnimation();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.AddOptionDescription()");
        }


        /// <summary>
        /// 選択肢を削除
        /// </summary>
        private void RemoveOptionDescription(MakeQuestionnaireOptionVM vm)
        {
            // Reached through the row view model's event after the row's remove animation has
            // finished, not straight from the button click.
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.RemoveOptionDescription()");

            // 保存・開始ボタンの活性状態を調べる
            EnableUiIfCanSaveStartOrNot(m_makeQuestionnaireVM.GetOptionKind());

            m_makeQuestionnaireVM.AddOptionDescriptionButtonIsEnabled = true;
            // The view model must still be registered; the dictionary indexer throws for a key it
            // does not hold.
            MakeQuestionnaireOptionGrid grid = m_VMGrids[vm];
            m_makeQuestionnaireGrid.OptionsUi.Children.Remove(grid);
            // Clearing DataContext sets the grid's captured view model to null, and the event is
            // detached, so the discarded row can no longer call back here.
            grid.DataContext = null;
            vm.RemoveOptionDescriptionEvent -= RemoveOptionDescription;
            m_VMGrids.Remove(vm);
            m_options.Remove(vm);

            // 保存・開始ボタンの活性状態を調べる
            EnableUiIfCanSaveStartOrNot(m_makeQuestionnaireVM.GetOptionKind());

            // 残った項目番号を振りなおしておく
            for (int i = 0; i < m_options.Count; i++)
            {
                m_options[i].OptionNo = i;
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.RemoveOptionDescription()");
        }

        #endregion

        #region 操作ボタン

        /// <summary>
        /// 実施「する」を行うとき
        /// </summary>
        private void StartQuestionnaire()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.StartQuestionnaire()");

            // Once created, the questionnaire is started with the stored id and no second creation
            // request is sent.
            if (m_enqueteId != null)
            {
                StartQuestionnaireCore(m_enqueteId);
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.StartQuestionnaire()1");
                return;
            }

            // Otherwise create first; the start happens later in OnCreateEnqueteIsSuccess because
            // m_startWithoutSave is true.
            SaveQuestionnaireCore(true);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.StartQuestionnaire()");
        }

        private void StartQuestionnaireCore(string enqueteId)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.StartQuestionnaireCore()");

            // 自分自身の投票開始を表現する
            if (StartQuestionnaireEvent != null)
            {
                // Only notifies subscribers with the id; starting the questionnaire is up to them.
                StartQuestionnaireEvent(enqueteId);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.StartQuestionnaireCore()");
        }

        /// <summary>
        /// 「保存」を行うとき
        /// </summary>
        private void SaveQuestionnaire()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.SaveQuestionnaire()");

            SaveQuestionnaireCore(false);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.SaveQuestionnaire()");
        }

        private void SaveQuestionnaireCore(bool startWithoutSave)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.SaveQuestionnaireCore()");

            // Stored before the native call, because the result comes back later through a
            // callback that reads it.
            m_startWithoutSave = startWithoutSave;

            // enqueteInfo作成
            QuestionnaireKindEnum kind = m_makeQuestionnaireVM.GetOptionKind();
            string enqueteName = m_makeQuestionnaireVM.QuestionnaireName;
            string question = m_makeQuestionnaireVM.Question;
            // Stays empty unless the kind is NumberWithText.
            string[] options = new string[] { };
            // Default count for kinds other than OnlyNumber and NumberWithText.
            int optionsNum = 2; // n択、数字のオプション数
            if (kind == QuestionnaireKindEnum.OnlyNumber)
            {
                // OnlyNumber takes its count from the selected entry, e.g. an entry whose Number
                // is 5 gives five choices and no texts.
                optionsNum = m_makeQuestionnaireVM.OptionNumbers[m_makeQuestionnaireVM.OptionNumberSelectedIndex].Number;
            }
            else if(kind == QuestionnaireKindEnum.NumberWithText)
            {
                // NumberWithText sends one text per row, in row order, e.g. three rows give a
                // count of 3 and three strings; a row never typed into sends its unset
                // description, which is null.
                optionsNum = m_options.Count;
                options = new string[optionsNum];
                for (int i = 0; i < optionsNum; i++)
                {
                    options[i] = m_options[i].OptionDescription;
                }
            }
            m_enqueteInfo = new EnqueteInfo();
            // The kind's enum value is sent as the question type.
            m_enqueteInfo.QuestionType = (int)kind;
            m_enqueteInfo.Title = enqueteName;
            m_enqueteInfo.Question = question;
            
            // The save flag is the inverse of the start flag: the start button creates without
            // saving, the save button creates and saves.
            bool saveEnquete = !startWithoutSave;
            // A false return means the request itself failed; a true return only means it was
            // accepted, and the outcome arrives through the two callbacks below.
            if (!m_libV5Lite.CreateQuickEnquete(m_enqueteInfo, (uint)optionsNum, options, saveEnquete))
            {
                // Internal-error text from the resources followed by "[Q02]" on a new line.
                string err = string.Format("{0}\n[{1}]", V5Lite.Properties.Resources.ERROR_APP_INTERNAL, "Q02");

                // エラー通知
                if (OnQuestionnaireErrorOccuredEvent != null)
                {
                    OnQuestionnaireErrorOccuredEvent(err);
                }
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.SaveQuestionnaireCore()");
        }

        #endregion

        #region SaveEnqueteの実行結果

        /// <summary>
        /// Stores the id so that a later start reuses it instead of creating again, switches the
        /// view model with ChangeToMakeView, and starts at once if the request came from the start
        /// button.
        /// </summary>
        public void OnCreateEnqueteIsSuccess(string enqueteId)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.OnCreateEnqueteIsSuccess()");

            m_enqueteId = enqueteId;
            m_makeQuestionnaireVM.ChangeToMakeView();
            // Holds the value from the most recent SaveQuestionnaireCore call.
            if (m_startWithoutSave)
            {
                StartQuestionnaireCore(enqueteId);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.OnCreateEnqueteIsSuccess()");
        }

        /// <summary>
        /// Logs the category and reason, formats the numeric reason into the
        /// LABEL_FAILED_ENTER_ROOM resource and raises the error event; m_enqueteId is left
        /// unchanged.
        /// </summary>
        public void OnCreateEnqueteIsFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireManager.OnCreateEnqueteIsFailed()");

            Logging.Instance.Log(Logging.Level.ERROR, "QuestionnaireManager category={0} reason={1}", errInfo.category, errInfo.reason);
            string err = string.Format(Resources.LABEL_FAILED_ENTER_ROOM, (int)errInfo.reason);
            if (OnQuestionnaireErrorOccuredEvent != null)
            {
                OnQuestionnaireErrorOccuredEvent(err);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireManager.OnCreateEnqueteIsFailed()");
        }

        #endregion

        #endregion
    }
}
