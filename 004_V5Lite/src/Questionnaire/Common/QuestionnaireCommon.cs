namespace V5Lite.Questionnaire.Common
{
    /// <summary>
    /// アンケート共通定義
    /// </summary>
    public static class QuestionnaireCommon
    {
        /// <summary>
        /// 設問種別（エンジンの QuestionType）
        /// </summary>
        public enum QuestionType
        {
            /// <summary>はい・いいえ回答</summary>
            BINARY = 1,
        }
    }
}
