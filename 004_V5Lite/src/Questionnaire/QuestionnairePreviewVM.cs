/*
 * Holds one enquete id for a preview and exposes a start command that raises OnStartEvent with
 * that id. With no subscriber, the command does nothing beyond logging.
 */
using System;
using System.Windows.Input;

namespace V5Lite.Questionnaire
{
    class QuestionnairePreviewVM : BindableBase
    {
        public Action<String> OnStartEvent;
        private String m_enqueteId;

        public ICommand OnStartCommand { get; set; }

        public QuestionnairePreviewVM(String enqueteId)
        {
            this.m_enqueteId = enqueteId;
            OnStartCommand = new DelegateCommand(OnStart);
        }

        private void OnStart(Object obj)
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] QuestionnairePreviewVM.OnStart()");
            if (OnStartEvent != null)
            {
                OnStartEvent(m_enqueteId);
            }
            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] QuestionnairePreviewVM.OnStart()");
        }
    }
}
