/*
 * Holds one answer option: its id, its shown text and an optional description.
 */
namespace V5Lite.Questionnaire
{
    /// <summary>
    /// 回答コンテナの要素
    /// </summary>
    struct QuestionnaireOptionElement
    {
        public string optionId;
        public string optionText;
        public string description;

        public QuestionnaireOptionElement(
            string optionId_
            , string optionText_
            , string description_
            )
        {
            this.optionId = optionId_;
            this.optionText = optionText_;
            this.description = description_;
        }
        /// <summary>
        /// The two-argument form leaves description null.
        /// </summary>
        public QuestionnaireOptionElement(
            string optionId_
            , string optionText_
            )
        {
            this.optionId = optionId_;
            this.optionText = optionText_;
            this.description = null;
        }
    }
}
