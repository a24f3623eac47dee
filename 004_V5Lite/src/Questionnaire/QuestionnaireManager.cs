/*
 * Coordinates listing, previewing, starting and creating questionnaires around one
 * QuestionnaireState, which the sub-managers and the on/off command also drive through events.
 * DoQuestionnaire asks the library for the list, and OnEnqueteListIsSuccess stores a delivered
 * list and builds the selector UI from it. Choosing preview or start requests the enquete detail.
 * startQuestionnaireFlg, set just before that request, decides whether OnEnqueteDetailIsSuccess
 * opens a preview window or sends a start request. The ack and nack of the start request are
 * queued onto the dispatcher before the state moves to Questioning or back to None. Failures are
 * reported as text through OnQuestionnaireErrorOccuredEvent, and most of them also reset the state
 * to None.
 */
using libv5liteWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using V5Lite.Questionnaire.Question;
using V5Lite.Questionnaire.Make;
using V5Lite.Questionnaire.Answer;
using V5Lite.Questionnaire;
using V5Lite;
using V5Lite.Properties;
using Vrms5;

namespace V5Lite.Questionnaire
{
    class QuestionnaireManager
    {
        /// <summary>
        /// Raised with a ready-to-show message. The message is either the internal-error resource
        /// plus a bracketed code on a new line, such as "[Q17]", or the failure label formatted
        /// with the numeric reason. Nothing is raised when there is no subscriber.
        /// </summary>
        public Action<String> OnQuestionnaireErrorOccuredEvent;

        private libv5liteWrapper.LibV5Lite m_libV5Lite;
        private IUIContainer m_uiContainer;

        private QuestionQuestionnaireManager m_questionQuestionnaireManager;
        private MakeQuestionnaireManager m_makeQuestionnaireManager;
        private AnswerQuestionnaireManager m_answerQuestionnaireManager;

        /// <summary>
        /// Holds the current workflow step. It starts as None, and after construction it is written
        /// only through ChangeState, which also applies the UI side effects for some states.
        /// </summary>
        private QuestionnaireState m_questionnaireState;
        private ChangeQuestionnaireOnOffCommandVM m_changeQuestionnaireOnOffCommandVM;

        private IQuestionnaireListView m_questionnaireListView;

        private QuestionnaireCreateOrSelectGrid m_uestionnaireCreateOrSelectGrid;
        private QuestionnaireCreateOrSelectVM m_questionnaireCreateOrSelectVM;

        /// <summary>
        /// Set by PreviewQuestionnaire (false) and StartQuestionnaire (true) right before the
        /// detail is requested, and read in OnEnqueteDetailIsSuccess to choose preview or start. If
        /// two requests overlap, the last one made wins.
        /// </summary>
        private Boolean startQuestionnaireFlg;

        private MovableUiContainer m_questionnaireUi;
        private MovableUiContainerVM m_questionnaireUiVM;

        private QuestionnairePreviewGrid m_questionnairePreviewGrid;
        private QuestionnairePreviewVM m_questionnairePreviewVM;

        private Vrms5.Enquete[] m_enqueteList;
        private Vrms5.Enquete m_enquete;
        private Vrms5.EnqueteAttribute[] m_attrList;
        /// <summary>
        /// Sends the start request. Its ack and nack run OnAck_RequestStartEnqueteRequest and
        /// OnNack_RequestStartEnqueteRequest.
        /// </summary>
        private RequestStartEnqueteRequest m_requestStartEnqueteRequest;
        private Vrms5.EnqueteInfo m_enqueteInfo;

        public QuestionnaireManager(libv5liteWrapper.LibV5Lite libV5Lite, IUIContainer uiContainer, QuestionQuestionnaireManager questionQuestionnaireManager, MakeQuestionnaireManager makeQuestionnaireManager, AnswerQuestionnaireManager answerQuestionnaireManager, ChangeQuestionnaireOnOffCommandVM changeQuestionnaireOnOffCommandVM)
        {
            this.m_libV5Lite = libV5Lite;
            this.m_uiContainer = uiContainer;
            this.m_questionQuestionnaireManager = questionQuestionnaireManager;
            this.m_makeQuestionnaireManager = makeQuestionnaireManager;
            this.m_answerQuestionnaireManager = answerQuestionnaireManager;
            this.m_changeQuestionnaireOnOffCommandVM = changeQuestionnaireOnOffCommandVM;

            // All three sub-managers and the command view model feed back into this manager, and
            // state changes they report go through ChangeState just like local ones.
            this.m_questionQuestionnaireManager.OnChangeQuestionnaireStateEvent += new Action<QuestionnaireState>(this.OnChangeQuestionnaireState);
            this.m_makeQuestionnaireManager.StartQuestionnaireEvent += new Action<String>(this.StartQuestionnaire);
            this.m_makeQuestionnaireManager.OnChangeQuestionnaireStateEvent += new Action<QuestionnaireState>(this.OnChangeQuestionnaireState);
            this.m_answerQuestionnaireManager.OnChangeQuestionnaireStateEvent += new Action<QuestionnaireState>(this.OnChangeQuestionnaireState);
            this.m_changeQuestionnaireOnOffCommandVM.DoQuestionnaireEvent += new Func<bool>(this.DoQuestionnaire);
            this.m_changeQuestionnaireOnOffCommandVM.DoQuestionnaireOutsidePopupEvent += new Action(this.DoQuestionnaireOutsidePopup);

            this.m_questionnaireState = QuestionnaireState.None;
            // Until SetQuestionnaireListView is called, showing and hiding the list do nothing.
            this.m_questionnaireListView = null;
        }

        public void SetQuestionnaireListView(IQuestionnaireListView questionnaireListView)
        {
            this.m_questionnaireListView = questionnaireListView;
        }

        public void Clear()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.Clear()");

            // Removes whatever the container holds and closes the list including its menu. It then
            // resets to None, which also turns the on/off toggle off and reinitialises question
            // mode.
            this.m_uiContainer.Remove();
            this.HideQuestionnaireList(true);
            this.ChangeState(QuestionnaireState.None);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.Clear()");
        }

        /// <summary>
        /// Stores the state and applies side effects in three cases. Questioning turns the toggle
        /// on. None turns it off, hides the list without closing the menu and reinitialises
        /// question mode. Answering only reinitialises question mode. Other states, such as
        /// ShowingList or Making, are just recorded.
        /// </summary>
        private void ChangeState(QuestionnaireState state)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.ChangeState()");

            this.m_questionnaireState = state;
            if (state == QuestionnaireState.Questioning)
            {
                this.m_changeQuestionnaireOnOffCommandVM.ChangeOnOff(true);
            }
            else if (state == QuestionnaireState.None)
            {
                this.m_changeQuestionnaireOnOffCommandVM.ChangeOnOff(false);
                this.HideQuestionnaireList(false);
                this.m_questionQuestionnaireManager.InitMode();
            }
            else if (state == QuestionnaireState.Answering)
            {
                this.m_questionQuestionnaireManager.InitMode();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.ChangeState()");
        }

        /// <summary>
        /// From None or either list state, it refetches the list and returns true. While
        /// Questioning, it closes the list with its menu, shows the confirmation UI and returns
        /// false. In any other state it does nothing and returns false.
        /// </summary>
        public Boolean DoQuestionnaire()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.DoQuestionnaire()");
            Boolean retFlg = false;
            if (m_questionnaireState == QuestionnaireState.None || m_questionnaireState == QuestionnaireState.ChangingToShowingList || m_questionnaireState == QuestionnaireState.ShowingList)
            {
                retFlg = true;
                HideQuestionnaireList(false);
                // Because ChangingToShowingList is among the accepted states above, pressing again
                // while the list is loading requests the list again.
                ChangeState(QuestionnaireState.ChangingToShowingList);
                // On a false return the state stays ChangingToShowingList and only the Q17 error
                // is raised.
                if (!this.m_libV5Lite.GetQuickEnqueteList())
                {
                    String errorMessage = String.Format("{0}\n[{1}]", Properties.Resources.ERROR_APP_INTERNAL, "Q17");
                    if (OnQuestionnaireErrorOccuredEvent != null)
                    {
                        OnQuestionnaireErrorOccuredEvent(errorMessage);
                    }
                }
            }
            else if (m_questionnaireState == QuestionnaireState.Questioning)
            {
                HideQuestionnaireList(true);
                m_questionQuestionnaireManager.ShowConfirmUi();
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.DoQuestionnaire()");

            return retFlg;
        }

        /// <summary>
        /// Resets to None only when the state is ShowingList. In every other state, including
        /// ChangingToShowingList, the call has no effect.
        /// </summary>
        public void DoQuestionnaireOutsidePopup()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.DoQuestionnaireOutsidePopup()");
            if (m_questionnaireState == QuestionnaireState.ShowingList)
            {
                ChangeState(QuestionnaireState.None);
            }
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.DoQuestionnaireOutsidePopup()");
        }

        private void OnChangeQuestionnaireState(QuestionnaireState questionnaireState)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.OnChangeQuestionnaireState()");
            ChangeState(questionnaireState);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.OnChangeQuestionnaireState()");
        }

        private void ShowQuestionnaireList()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.ShowQuestionnaireList()");
            if (m_questionnaireListView != null)
            {
                // A fresh selector grid is built on each show, so the list reflects the most
                // recently stored m_enqueteList.
                this.m_questionnaireListView.ShowQuestionnaireList(PrepareQuestionMakerOrSelectorUi());
            }
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.ShowQuestionnaireList()");
        }

        private void HideQuestionnaireList(Boolean closeMenu)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.HideQuestionnaireList()");
            if (this.m_questionnaireListView != null)
            {
                this.m_questionnaireListView.HideQuestionnaireList(closeMenu);
            }
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.HideQuestionnaireList()");
        }

        /// <summary>
        /// Turns the stored enquete array into id/title items, or an empty collection when no list
        /// has been stored. The items are bound to a new view model with nothing selected (index
        /// -1). Its preview, start and create events are wired back to this manager, and the
        /// previous grid and view model are replaced.
        /// </summary>
        private FrameworkElement PrepareQuestionMakerOrSelectorUi()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.PrepareQuestionMakerOrSelectorUi()");

            ObservableCollection<QuestionnaireItem> questionnairesAll = new ObservableCollection<QuestionnaireItem>();
            if (m_enqueteList != null)
            {
                for (int i = 0; i < m_enqueteList.Count(); i++)
                {
                    questionnairesAll.Add(new QuestionnaireItem(m_enqueteList[i].EnqueteID, m_enqueteList[i].Info.Title));
                }
            }

            m_questionnaireCreateOrSelectVM = new QuestionnaireCreateOrSelectVM();
            m_questionnaireCreateOrSelectVM.QuestionnairesAll = questionnairesAll;
            m_questionnaireCreateOrSelectVM.SelectedIndex = -1;
            m_questionnaireCreateOrSelectVM.PreviewQuestionnaireEvent += new Action<String>(this.PreviewQuestionnaire);
            m_questionnaireCreateOrSelectVM.StartQuestionnaireEvent += new Action<String>(this.StartQuestionnaire);
            m_questionnaireCreateOrSelectVM.CreateQuestionnaireEvent += new Action(this.ShowCreateQuestionnaireUi);

            m_uestionnaireCreateOrSelectGrid = new QuestionnaireCreateOrSelectGrid();
            m_uestionnaireCreateOrSelectGrid.DataContext = m_questionnaireCreateOrSelectVM;

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.PrepareQuestionMakerOrSelectorUi()");
            return m_uestionnaireCreateOrSelectGrid;
        }

        private void PreviewQuestionnaire(String enqueteID)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.PreviewQuestionnaire()");

            // ChangingState marks the wait for the detail. If the request cannot be issued, the
            // state goes straight back to None, and the list is closed either way.
            ChangeState(QuestionnaireState.ChangingState);

            // false makes OnEnqueteDetailIsSuccess open a preview instead of starting.
            startQuestionnaireFlg = false;
            if (!this.m_libV5Lite.GetQuickEnqueteDetail(enqueteID))
            {
                String errorMessage = String.Format("{0}\n[{1}]", Properties.Resources.ERROR_APP_INTERNAL, "Q13");
                if (OnQuestionnaireErrorOccuredEvent != null)
                {
                    OnQuestionnaireErrorOccuredEvent(errorMessage);
                }
                ChangeState(QuestionnaireState.None);
            }

            HideQuestionnaireList(true);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.PreviewQuestionnaire()");
        }

        /// <summary>
        /// Reached from the maker's event, the selector's start and the preview's start button. It
        /// sets the flag so the detail result triggers the start request, then closes the list and
        /// cleans the maker.
        /// </summary>
        private void StartQuestionnaire(String enqueteID)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.StartQuestionnaire()");

            startQuestionnaireFlg = true;
            if (!this.m_libV5Lite.GetQuickEnqueteDetail(enqueteID))
            {
                String errorMessage = String.Format("{0}\n[{1}]", Properties.Resources.ERROR_APP_INTERNAL, "Q14");
                if (OnQuestionnaireErrorOccuredEvent != null)
                {
                    OnQuestionnaireErrorOccuredEvent(errorMessage);
                }
            }

            HideQuestionnaireList(true);
            m_makeQuestionnaireManager.Clean();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.StartQuestionnaire()");
        }

        private void ShowCreateQuestionnaireUi()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.ShowCreateQuestionnaireUi()");

            ChangeState(QuestionnaireState.Making);
            HideQuestionnaireList(true);
            m_makeQuestionnaireManager.ShowCreateQuestionnaireUi();

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.ShowCreateQuestionnaireUi()");
        }

        /// <summary>
        /// Builds a preview window: the answer UI from the answer manager sits inside a preview
        /// grid whose start command calls StartQuestionnaire. All of it is wrapped in a movable
        /// container titled with the enquete title and added to the centre of the UI container.
        /// Closing the window removes the container content and resets to None.
        /// </summary>
        private void ShowPreviewQuestionnaireUi(String enqueteID, EnqueteInfo enqueteInfo, uint attributeCount, EnqueteAttribute[] attrList)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.ShowPreviewQuestionnaireUi()");

            m_questionnairePreviewVM = new QuestionnairePreviewVM(enqueteID);
            m_questionnairePreviewVM.OnStartEvent += new Action<String>(this.StartQuestionnaire);
            m_questionnairePreviewGrid = new QuestionnairePreviewGrid();
            m_questionnairePreviewGrid.DataContext = m_questionnairePreviewVM;

            m_questionnairePreviewGrid.PreviewAnserUi.Child = m_answerQuestionnaireManager.CreateAnswerQuestionnaireUi(enqueteID, enqueteInfo, attributeCount, attrList, false, true);

            String title = enqueteInfo.Title;

            m_questionnaireUiVM = new MovableUiContainerVM(true, title, "BorderBackGround");
            m_questionnaireUiVM.OnCloseEvent += new Action(OnPreviewClose);
            m_questionnaireUi = new MovableUiContainer(this.m_uiContainer);
            m_questionnaireUi.DataContext = m_questionnaireUiVM;
            m_questionnaireUi.AddContent(m_questionnairePreviewGrid);

            m_uiContainer.AddCenter(m_questionnaireUi);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.ShowPreviewQuestionnaireUi()");
        }

        private void OnPreviewClose()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.OnPreviewClose()");
            this.m_uiContainer.Remove();
            ChangeState(QuestionnaireState.None);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.OnPreviewClose()");
        }

        /// <summary>
        /// The list is stored before it is shown because the selector is built from m_enqueteList.
        /// Only then does the state move to ShowingList.
        /// </summary>
        public void OnEnqueteListIsSuccess(Vrms5.Enquete[] enqueteList)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.OnEnqueteListIsSuccess()");

            m_enqueteList = enqueteList;
            ShowQuestionnaireList();
            ChangeState(QuestionnaireState.ShowingList);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.OnEnqueteListIsSuccess()");
        }

        public void OnEnqueteListIsFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.OnEnqueteListIsFailed()");
            Logging.Instance.Log(Logging.Level.ERROR, "QuestionnaireManager category={0} reason={1}", errInfo.category, errInfo.reason);

            // The numeric value of errInfo.reason fills the label's format placeholder, and the
            // state then returns to None.
            String errorMessage = String.Format(Properties.Resources.LABEL_FAILED_ENTER_ROOM, (int)errInfo.reason);
            if (OnQuestionnaireErrorOccuredEvent != null)
            {
                this.OnQuestionnaireErrorOccuredEvent(errorMessage);
            }
            ChangeState(QuestionnaireState.None);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.OnEnqueteListIsFailed()");
        }

        public void OnEnqueteDetailIsSuccess(Vrms5.Enquete enquete, Vrms5.EnqueteAttribute[] attrList)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.OnEnqueteDetailIsSuccess()");

            // Kept in fields because OnAck_RequestStartEnqueteRequest later builds the questioner
            // view from m_enquete and m_attrList.
            m_enquete = enquete;
            m_attrList = attrList;

            // This new EnqueteInfo holds only QuestionType, Title and Question, and it is the one
            // sent with the start request and passed to the preview.
            m_enqueteInfo = new Vrms5.EnqueteInfo();
            m_enqueteInfo.QuestionType = enquete.Info.QuestionType;
            m_enqueteInfo.Title = enquete.Info.Title;
            m_enqueteInfo.Question = enquete.Info.Question;

            if (startQuestionnaireFlg)
            {
                // The request object and its handlers are created on the first start only, so
                // later starts reuse them without attaching handlers twice.
                if (m_requestStartEnqueteRequest == null)
                {
                    m_requestStartEnqueteRequest = new RequestStartEnqueteRequest();
                    m_requestStartEnqueteRequest.OnAck += new libv5liteWrapper.RequestStartEnqueteRequest.AckHandler(this.OnAck_RequestStartEnqueteRequest);
                    m_requestStartEnqueteRequest.OnNack += new libv5liteWrapper.RequestStartEnqueteRequest.NackHandler(this.OnNack_RequestStartEnqueteRequest);
                }
                // If the request cannot be sent, Q15 is raised and the state returns to None.
                // Otherwise this method leaves the state unchanged and the ack or nack handler
                // moves it on.
                if (!this.m_libV5Lite.RequestStartEnquete(m_requestStartEnqueteRequest, enquete.EnqueteID, m_enqueteInfo, enquete.AttributeCount, m_attrList))
                {
                    String errorMessage = String.Format("{0}\n[{1}]", Properties.Resources.ERROR_APP_INTERNAL, "Q15");
                    if (OnQuestionnaireErrorOccuredEvent != null)
                    {
                        OnQuestionnaireErrorOccuredEvent(errorMessage);
                    }
                    ChangeState(QuestionnaireState.None);
                }
            }
            else
            {
                // Previewing is set before the window is built, so the state is already in place
                // when the preview appears.
                ChangeState(QuestionnaireState.Previewing);
                ShowPreviewQuestionnaireUi(enquete.EnqueteID, m_enqueteInfo, enquete.AttributeCount, m_attrList);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.OnEnqueteDetailIsSuccess()");
        }

        public void OnEnqueteDetailIsFailed(V5ErrorInfoCli errInfo)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.OnEnqueteDetailIsFailed()");
            Logging.Instance.Log(Logging.Level.ERROR, "QuestionnaireManager category={0} reason={1}", errInfo.category, errInfo.reason);

            String errorMessage = String.Format(Properties.Resources.LABEL_FAILED_ENTER_ROOM, (int)errInfo.reason);
            if (OnQuestionnaireErrorOccuredEvent != null)
            {
                this.OnQuestionnaireErrorOccuredEvent(errorMessage);
            }
            ChangeState(QuestionnaireState.None);

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.OnEnqueteDetailIsFailed()");
        }

        private void OnAck_RequestStartEnqueteRequest()
        {
            // BeginInvoke queues the work onto the application dispatcher and returns without
            // waiting. ChangeState and view creation therefore run on the UI thread, whatever
            // thread raised the ack.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.OnAck_RequestStartEnqueteRequest()");

                ChangeState(QuestionnaireState.Questioning);
                // Passes the stored m_enquete.Info directly, not the three-field m_enqueteInfo
                // copy that was sent with the request.
                m_questionQuestionnaireManager.CreateQuestionerView(m_enquete.EnqueteID, m_enquete.Info, m_enquete.AttributeCount, m_attrList);
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.OnAck_RequestStartEnqueteRequest()");
            }));
        }

        private void OnNack_RequestStartEnqueteRequest()
        {
            // Queued onto the dispatcher the same way as the ack. A rejected start raises Q16 and
            // resets to None.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnaireManager.OnNack_RequestStartEnqueteRequest()");

                String errorMessage = String.Format("{0}\n[{1}]", Properties.Resources.ERROR_APP_INTERNAL, "Q16");
                if (OnQuestionnaireErrorOccuredEvent != null)
                {
                    this.OnQuestionnaireErrorOccuredEvent(errorMessage);
                }
                ChangeState(QuestionnaireState.None);
                Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnaireManager.OnNack_RequestStartEnqueteRequest()");
            }));
        }

    }
}
