/*
 * Holds one saved questionnaire's id and title and matches the title against the name filter.
 */
namespace V5Lite.Questionnaire
{
    /// <summary>
    /// 保存済みアンケート一覧の1項目
    /// </summary>
    public class QuestionnaireItem
    {
        public string Id { get; private set; }
        public string Title { get; private set; }

        public QuestionnaireItem(string id, string title)
        {
            Id = id;
            Title = title;
        }

        /// <summary>
        /// 名前での絞り込み（空文字は全件一致）
        /// </summary>
        public bool Contains(string text)
        {
            // Case-sensitive ordinal match; a null title matches only a null or empty filter.
            return string.IsNullOrEmpty(text) || (Title != null && Title.Contains(text));
        }

        public override string ToString()
        {
            return Title;
        }
    }
}
