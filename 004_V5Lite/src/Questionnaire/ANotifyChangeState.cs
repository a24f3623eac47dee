/*
 * Base class for questionnaire types that report state changes; subclasses call NoticeChangeState,
 * which passes the state to the public delegate field only when something is assigned.
 */
using System;

namespace V5Lite.Questionnaire
{
    /// <summary>
    /// 状態変更を通知する親クラス
    /// </summary>
    abstract class ANotifyChangeState
    {
        #region メンバ変数

        /** 状態変更Event */
        public Action<QuestionnaireState> OnChangeQuestionnaireStateEvent;

        #endregion

        #region privateメソッド

        protected void NoticeChangeState(QuestionnaireState state)
        {
            if (OnChangeQuestionnaireStateEvent != null)
            {
                OnChangeQuestionnaireStateEvent(state);
            }
        }

        #endregion

    }
}
