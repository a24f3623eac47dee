/*
 * View model for one questionnaire option: its fixed texts, its answer counts, and the enabled
 * flag for its button. A click is passed to the parent questionnaire VM with this option's ID.
 * Count updates and open or close requests go out through Action fields that the view assigns.
 */
using System;
using System.Windows.Input;

namespace V5Lite.Questionnaire.Answer
{
    /// <summary>
    /// 回答側アンケートの選択肢1つ分のVM（選択肢、回答数）
    /// </summary>
    class AnswerQuestionnaireOptionVM : BindableBase
    {
        /// <summary>回答数が更新された</summary>
        public Action AnswerNumberUpdatedEvent;
        /// <summary>回答数表示を開く</summary>
        public Action OpenAnswerNumberUiEvent;
        /// <summary>回答数表示を閉じる</summary>
        public Action CloseAnswerNumberUiEvent;

        public string OptionId { get; private set; }
        public string OptionText { get; private set; }
        public string Description { get; private set; }

        /// <summary>この選択肢の回答数</summary>
        public int AnswerNumber { get; private set; }
        /// <summary>全選択肢の回答数の合計</summary>
        public int AnswerSum { get; private set; }

        private bool isEnabled = true;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { SetProperty(ref isEnabled, value); }
        }

        public ICommand AnswerCommand { get; private set; }

        public AnswerQuestionnaireOptionVM(AnswerQuestionnaireVM parent, string optionId, string optionText, string description)
        {
            OptionId = optionId;
            OptionText = optionText;
            Description = description;
            // The command always forwards to the parent, which decides whether to act, for example
            // by ignoring clicks in preview or while paused.
            AnswerCommand = new DelegateCommand(_ => parent.Answer(OptionId));
        }

        public void SetAnswerNumber(int answerNumber, int answerSum)
        {
            AnswerNumber = answerNumber;
            AnswerSum = answerSum;
            // Both counts are stored before the notification, so a handler reads a matching pair.
            AnswerNumberUpdatedEvent?.Invoke();
        }
    }
}
