namespace V5Lite.Questionnaire
{
    /// <summary>
    /// アンケートの設問種別（エンジンの QuestionType 1/2/3）
    /// </summary>
    public enum QuestionnaireKindEnum
    {
        /// <summary>はい・いいえ回答</summary>
        YesNo = 1,
        /// <summary>数字のみ回答</summary>
        OnlyNumber = 2,
        /// <summary>数字＋アンケート文章回答</summary>
        NumberWithText = 3,
    }
}
