/*
 * Tracks whether a questionnaire is open and flips that state each time the bound command runs. It
 * exposes two mutually exclusive Visibility values and a button caption for binding. The
 * constructor starts in the open state. Every toggle first reports the old state through
 * CloseQuestionnaireEvent, then inverts m_isOpen and refreshes the bound properties through
 * SetOpenCloseQuestionnaireState.
 */
using System;
using V5Lite;
using V5Lite.Properties;
using System.Windows;

namespace V5Lite.Questionnaire.Question
{
    class OpenQuestionnaireVM : BindableBase
    {
        /// <summary>
        /// Receives the state from before the toggle: true means the questionnaire was open and is
        /// now being closed, and false means it was closed and is now being resumed.
        /// </summary>
        public Action<Boolean> CloseQuestionnaireEvent;

        private Visibility openVisibility;
        private Visibility closeVisibility;
        private Boolean m_isOpen;
        private String openQuestionnaireButtonText;

        public Visibility OpenVisibility
        {
            get { return this.openVisibility; }
            set { this.SetProperty(ref this.openVisibility, value, "OpenVisibility"); }
        }

        public Visibility CloseVisibility
        {
            get { return this.closeVisibility; }
            set { this.SetProperty(ref this.closeVisibility, value, "CloseVisibility"); }
        }

        public String OpenQuestionnaireButtonText
        {
            get { return this.openQuestionnaireButtonText; }
            set { this.SetProperty(ref this.openQuestionnaireButtonText, value, "OpenQuestionnaireButtonText"); }
        }

        public System.Windows.Input.ICommand ChangeCanAnswerCommand { get; set; }

        public OpenQuestionnaireVM()
        {
            ChangeCanAnswerCommand = new DelegateCommand(ChangeOpenCloseQuestionnaireState);
            this.m_isOpen = true;
            SetOpenCloseQuestionnaireState(m_isOpen);
        }

        private void ChangeOpenCloseQuestionnaireState(Object obj)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] OpenQuestionnaireVM.ChangeOpenCloseQuestionnaireState()");
            // The value is captured before the flip so subscribers see the old state. With
            // m_isOpen true, the event gets true and the view then switches to the closed layout.
            Boolean changeValue = m_isOpen;
            if (CloseQuestionnaireEvent != null)
            {
                CloseQuestionnaireEvent(changeValue);
            }
            m_isOpen = !m_isOpen;
            SetOpenCloseQuestionnaireState(m_isOpen);
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OpenQuestionnaireVM.ChangeOpenCloseQuestionnaireState()");
        }

        private void SetOpenCloseQuestionnaireState(Boolean isOpen)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] OpenQuestionnaireVM.SetOpenCloseQuestionnaireState()");
            if (isOpen)
            {
                OpenVisibility = Visibility.Visible;
                CloseVisibility = Visibility.Collapsed;
                // While open, the button offers to close, and while closed it offers to resume, so
                // the caption names the next action.
                OpenQuestionnaireButtonText = Resources.QUESTIONNAIRE_CLOSE;
            }
            else
            {
                OpenVisibility = Visibility.Collapsed;
                CloseVisibility = Visibility.Visible;
                OpenQuestionnaireButtonText = Resources.QUESTIONNAIRE_RESUME;
            }
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] OpenQuestionnaireVM.SetOpenCloseQuestionnaireState()");
        }
    }
}
