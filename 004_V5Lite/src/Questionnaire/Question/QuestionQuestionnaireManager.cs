/*
 * Runs the questioner's side of a started questionnaire. CreateQuestionerView stores the enquete
 * ID and shows a movable panel. Its left side holds the answer distribution, built by
 * AnswerQuestionnaireManager; its right side holds the respondent list and a pause/resume control.
 * Aggregate callbacks for the stored ID update both sides. Pause, resume and finish are sent to
 * LibV5Lite with that ID. A finish acknowledgement clears the UI and reports the state None;
 * failures go out through OnQuestionnaireErrorOccuredEvent with short codes. A null m_enqueteId or
 * m_userAnswerVM means nothing is being asked.
 */
using libv5liteWrapper;
using System;
using System.Windows;
using V5Lite.Controls;
using V5Lite.Controls.Popups.Common;
using V5Lite.Questionnaire.Answer;

namespace V5Lite.Questionnaire.Question
{
    /// <summary>
    /// 質問者（主催者）側: 開始したアンケートの回答状況（分布と回答者一覧）を表示し、
    /// 回答の受付停止・再開と終了を行う
    /// </summary>
    class QuestionQuestionnaireManager
    {
        /// <summary>
        /// Public Action fields, so each holds a single handler and assigning one replaces the
        /// last.
        /// </summary>
        public Action<QuestionnaireState> OnChangeQuestionnaireStateEvent;
        public Action<String> OnQuestionnaireErrorOccuredEvent;

        private LibV5Lite m_libV5Lite;
        private IUIContainer m_uiContainer;
        private AnswerQuestionnaireManager m_answerQuestionnaireManager;
        private ConferenceParticipantMasterVM m_conferenceParticipantMasterVM;

        private string m_enqueteId;
        private MovableUiContainer m_questionnaireUi;
        private MovableUiContainerVM m_questionnaireUiVM;
        private QuestionnaireUserAnswerVM m_userAnswerVM;
        private OpenQuestionnaireVM m_openQuestionnaireVM;
        private PopupView m_popupView;

        public QuestionQuestionnaireManager(LibV5Lite libV5Lite, IUIContainer uiContainer, FeatureFlags permissions,
            AnswerQuestionnaireManager answerQuestionnaireManager, ConferenceParticipantMasterVM conferenceParticipantMasterVM)
        {
            m_libV5Lite = libV5Lite;
            m_uiContainer = uiContainer;
            m_answerQuestionnaireManager = answerQuestionnaireManager;
            m_conferenceParticipantMasterVM = conferenceParticipantMasterVM;
        }

        /// <summary>
        /// 質問者モードを抜ける（質問中のアンケートを持たない）
        /// </summary>
        public void InitMode()
        {
            // Only forgets the questionnaire and leaves any UI on screen; Clear removes the UI
            // first. m_questionnaireUi is not reset, so ShowConfirmUi depends on the null ID to
            // refuse.
            m_enqueteId = null;
            m_userAnswerVM = null;
            m_openQuestionnaireVM = null;
        }

        /// <summary>
        /// 質問者UIをクリアする
        /// </summary>
        public void Clear()
        {
            m_uiContainer.Remove();
            InitMode();
        }

        /// <summary>
        /// 開始したアンケートの質問者UIを表示する（左: 回答分布、右: 回答者一覧と受付停止/再開）
        /// </summary>
        public void CreateQuestionerView(string enqueteID, Vrms5.EnqueteInfo enqueteInfo, uint attributeCount, Vrms5.EnqueteAttribute[] attrList)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionQuestionnaireManager.CreateQuestionerView()");
            m_enqueteId = enqueteID;

            var questionerView = new QuestionerViewGrid();
            // The distribution UI comes from the answer-side manager and is placed in the left
            // border.
            questionerView.LeftBorder.Child = m_answerQuestionnaireManager.CreateAnswerQuestionnaireUi(enqueteID, enqueteInfo, attributeCount, attrList, false, true);
            // The counts are opened at once, because the questioner sees results from the start.
            m_answerQuestionnaireManager.OpenAnswerNumberUi();

            m_userAnswerVM = new QuestionnaireUserAnswerVM(m_conferenceParticipantMasterVM);
            m_openQuestionnaireVM = new OpenQuestionnaireVM();
            // The pause/resume control's event is routed to ChangeCanAnswer, which sends the
            // request to the engine.
            m_openQuestionnaireVM.CloseQuestionnaireEvent += ChangeCanAnswer;
            var userAnswerGrid = new QuestionnaireUserAnswerGrid();
            userAnswerGrid.DataContext = m_userAnswerVM;
            userAnswerGrid.OpenCloseState.DataContext = m_openQuestionnaireVM;
            questionerView.RightBorder.Child = userAnswerGrid;

            m_questionnaireUiVM = new MovableUiContainerVM(true, enqueteInfo.Title, "BorderBackGround");
            // The panel's close button does not close the panel directly; it goes through the
            // finish confirmation.
            m_questionnaireUiVM.OnCloseEvent += ShowConfirmUi;
            m_questionnaireUi = new MovableUiContainer(m_uiContainer);
            m_questionnaireUi.DataContext = m_questionnaireUiVM;
            m_questionnaireUi.AddContent(questionerView);
            // Height changes of the respondent grid resize the movable container.
            userAnswerGrid.OnContentHeightChangedEvent += m_questionnaireUi.OnContentHeightChanged;
            m_uiContainer.AddCenter(m_questionnaireUi);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionQuestionnaireManager.CreateQuestionerView()");
        }

        /// <summary>
        /// アンケートを終了するか確認し、OKなら結果を保存して終了する
        /// </summary>
        public void ShowConfirmUi()
        {
            // Ignores the request when no questioner view was built or the mode has been reset.
            if (m_questionnaireUi == null || m_enqueteId == null)
            {
                return;
            }
            // A new PopupView is made on each call and put in the message area, replacing any
            // earlier one.
            m_popupView = new PopupView();
            IMessageBoxContext context = m_popupView.ShowMessage(V5Lite.Properties.Resources.QUESTIONNAIRE_CONFIRM_FINISH_QUESTIONNAIRE, "", MessageBoxButtons.OKCancel);
            context.OnOkClick += FinishQuestionnaire;
            m_questionnaireUi.MessageBoxArea.Child = m_popupView;
        }

        /// <summary>
        /// 質問者向け回答集計（回答分布と回答者一覧を更新）
        /// </summary>
        public void OnEnqueteAnswerAggregateForQuestioner(string enqueteID, Vrms5.EnqueteInfo enqueteInfo, int numAnswers, int[] aggregateList,
            uint attrCount, Vrms5.EnqueteAnswerAggregate[] answerList, Vrms5.EnqueteAnswerUnanswered[] unAnswerList, bool mismatchVer)
        {
            // Drops aggregates for other enquetes, and any that arrive after InitMode or before a
            // view exists.
            if (m_userAnswerVM == null || enqueteID != m_enqueteId)
            {
                return;
            }
            m_answerQuestionnaireManager.SetAnswerNumber(aggregateList);
            m_userAnswerVM.OnEnqueteAnswerAggregateForQuestioner(enqueteInfo.QuestionType, answerList, unAnswerList, mismatchVer);
        }

        /// <summary>
        /// 参加者一覧が更新された
        /// </summary>
        public void OnParticipants()
        {
            if (m_userAnswerVM != null)
            {
                m_userAnswerVM.OnParticipants();
            }
        }

        /// <summary>
        /// 回答受付の停止（wasOpen=true）／再開
        /// </summary>
        private void ChangeCanAnswer(bool wasOpen)
        {
            // wasOpen true sends a pause, false sends a resume. Here `sent` only shows whether the
            // request was sent; a false value reports code Q18.
            bool sent = wasOpen
                ? m_libV5Lite.PauseEnquete(new PauseEnqueteRequest(), m_enqueteId)
                : m_libV5Lite.ResumeEnquete(new ResumeEnqueteRequest(), m_enqueteId);
            if (!sent)
            {
                OnQuestionnaireErrorOccuredEvent?.Invoke(String.Format("{0}\n[{1}]", V5Lite.Properties.Resources.ERROR_APP_INTERNAL, "Q18"));
            }
        }

        private void FinishQuestionnaire()
        {
            var request = new FinishEnqueteRequest();
            // The acknowledgement handlers are posted to the WPF dispatcher, so Clear and the
            // state event run on the UI thread.
            request.OnAck += () => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Clear();
                OnChangeQuestionnaireStateEvent?.Invoke(QuestionnaireState.None);
            }));
            request.OnNack += () => Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                OnQuestionnaireErrorOccuredEvent?.Invoke(String.Format("{0}\n[{1}]", V5Lite.Properties.Resources.ERROR_APP_INTERNAL, "Q19"))));
            // A failure to send is reported at once, with the same code Q19 as a negative
            // acknowledgement.
            if (!m_libV5Lite.FinishEnquete(request, m_enqueteId, true))
            {
                OnQuestionnaireErrorOccuredEvent?.Invoke(String.Format("{0}\n[{1}]", V5Lite.Properties.Resources.ERROR_APP_INTERNAL, "Q19"));
            }
        }
    }
}
