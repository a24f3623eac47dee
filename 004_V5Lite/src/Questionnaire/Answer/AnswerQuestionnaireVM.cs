/*
 * Builds one option VM per element in list order, so Options[i] matches element i and the i-th
 * count passed to SetAnswerNumber. Open and close requests and the pause state are passed on to
 * every option. Answers from the option commands go through Answer and leave via AnswerOptionEvent
 * unless this is a preview or the questionnaire is paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace V5Lite.Questionnaire.Answer
{
    /// <summary>
    /// 回答側アンケートUIのVM。選択肢ごとのVMを持ち、回答・回答数表示・一時停止を扱う
    /// </summary>
    class AnswerQuestionnaireVM : BindableBase
    {
        /// <summary>
        /// 選択肢が選ばれた（選択肢ID）
        /// </summary>
        public Action<string> AnswerOptionEvent;

        public string Question { get; private set; }
        public bool IsPreview { get; private set; }
        public List<AnswerQuestionnaireOptionVM> Options { get; private set; }

        /// <summary>
        /// 回答数を表示している状態か
        /// </summary>
        public bool IsOpenAnswerState { get; set; }

        private bool isPaused;
        /// <summary>
        /// 回答を受け付けていない（一時停止中）
        /// </summary>
        public bool IsPaused
        {
            get { return isPaused; }
            private set { SetProperty(ref isPaused, value); }
        }

        public AnswerQuestionnaireVM(QuestionnaireKindEnum kind, string question, List<QuestionnaireOptionElement> questionnaireElement, bool isPreview)
        {
            Question = question;
            IsPreview = isPreview;
            Options = questionnaireElement
                .Select(x => new AnswerQuestionnaireOptionVM(this, x.optionId, x.optionText, x.description))
                .ToList();
        }

        public AnswerQuestionnaireOptionVM GetVM(int index)
        {
            // A List indexer, so an index outside Options throws ArgumentOutOfRangeException.
            return Options[index];
        }

        /// <summary>
        /// 選択肢ごとの回答数を反映する（並びは選択肢と同じ）
        /// </summary>
        public void SetAnswerNumber(int[] answerNumbers)
        {
            // The total covers the whole array, even counts beyond the option count. For {3, 1}
            // the sum is 4, and the two options get 3/4 and 1/4.
            int sum = answerNumbers.Sum();
            // The loop stops at the shorter length, so extra counts are ignored and options
            // without a count keep their old values.
            for (int i = 0; i < Options.Count && i < answerNumbers.Length; i++)
            {
                Options[i].SetAnswerNumber(answerNumbers[i], sum);
            }
        }

        public void OpenAnswerNumberUi()
        {
            Options.ForEach(x => x.OpenAnswerNumberUiEvent?.Invoke());
        }

        public void CloseAnswerNumberUi()
        {
            Options.ForEach(x => x.CloseAnswerNumberUiEvent?.Invoke());
        }

        /// <summary>
        /// 回答の受付を止める/再開する
        /// </summary>
        public void CloseQuestionnaire(bool pause)
        {
            IsPaused = pause;
            // A preview stays disabled even on resume; with pause false and preview true every
            // option is disabled. Until this is first called, options keep their initial enabled
            // state.
            Options.ForEach(x => x.IsEnabled = !pause && !IsPreview);
        }

        internal void Answer(string optionId)
        {
            // This repeats the check because buttons may still be enabled, for example in a
            // preview before CloseQuestionnaire runs.
            if (IsPreview || IsPaused)
            {
                return;
            }
            AnswerOptionEvent?.Invoke(optionId);
        }
    }
}
