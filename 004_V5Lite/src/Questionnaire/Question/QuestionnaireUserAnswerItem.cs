using System;
using System.Windows;

namespace V5Lite.Questionnaire.Question
{
    /// <summary>
    /// ユーザー回答アイテム
    /// </summary>
    internal class QuestionnaireUserAnswerItem
    {
        #region メンバー変数

        /// <summary>
        /// 回答済みか
        /// </summary>
        public bool IsAnswered { get; set; }

        /// <summary>
        /// アイテム
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 回答
        /// </summary>
        public String Answer { get; set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="isAnswered">回答済みか</param>
        /// <param name="name">アイテム</param>
        /// <param name="answer">回答</param>
        public QuestionnaireUserAnswerItem(bool isAnswered, String name, String answer)
        {
            // Rows have no change notification and are never updated in place. A change is shown
            // by building a new collection of new rows.
            this.IsAnswered = isAnswered;
            this.Name = name;
            this.Answer = answer;
        }
    }
}
