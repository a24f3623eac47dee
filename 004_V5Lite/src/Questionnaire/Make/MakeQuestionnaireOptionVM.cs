/*
 * Holds one option row's zero-based number, its display label and its text, and passes the row's
 * removal request on to the manager. The OptionNo setter derives OptionText, so renumbering also
 * updates the label; removal goes only through ExecuteAfterRemoveOptionAnimation, after the row's
 * animation ends.
 */
using System;
using V5Lite;

namespace V5Lite.Questionnaire.Make
{
    internal class MakeQuestionnaireOptionVM : BindableBase
    {
        #region Event

        public Action<MakeQuestionnaireOptionVM> RemoveOptionDescriptionEvent;

        #endregion

        #region プロパティ

        /// <summary>
        /// 選択肢番（0起点）
        /// </summary>
        private int optionNo;
        /// <summary>
        /// Raises no change notification itself, but its setter writes OptionText, which does: 0
        /// becomes "1", 4 becomes "5".
        /// </summary>
        public int OptionNo
        {
            get { return optionNo; }
            set
            {
                optionNo = value;
                OptionText = (1 + value).ToString();
            }
        }

        /// <summary>
        /// 表示用選択肢番
        /// </summary>
        private string optionText;
        public string OptionText
        {
            get { return optionText; }
            set
            {
                this.SetProperty(ref optionText, value);
            }
        }

        /// <summary>
        /// 選択肢文
        /// </summary>
        private string optionDescription;
        public string OptionDescription
        {
            get { return optionDescription; }
            set
            {
                this.SetProperty(ref optionDescription, value);
            }
        }

        #endregion

        #region ConstructorAndDestructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MakeQuestionnaireOptionVM(int optionNo_)
        {
            // Goes through the property so the label is set at construction.
            this.OptionNo = optionNo_;
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 選択肢削除アニメーション終了後に実行する処理
        /// </summary>
        public void ExecuteAfterRemoveOptionAnimation()
        {
            Logging.Instance.Log(Logging.Level.DEBUG, "[In] MakeQuestionnaireOptionVM.ExecuteAfterRemoveOptionAnimation()");

            // With no subscriber nothing happens; the manager unsubscribes when it removes the
            // row.
            if (RemoveOptionDescriptionEvent != null)
            {
                RemoveOptionDescriptionEvent(this);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[Out] MakeQuestionnaireOptionVM.ExecuteAfterRemoveOptionAnimation()");
        }

        #endregion
    }
}
