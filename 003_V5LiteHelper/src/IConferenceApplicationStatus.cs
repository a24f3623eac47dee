namespace V5LiteHelper
{
    /// <summary>
    /// 会議アプリの情報を返すインターフェース
    /// </summary>
    public interface IConferenceApplicationStatus
    {
        /// <summary>
        /// ビジーかを返す。
        /// </summary>
        bool IsBusy { get; }
    }

}
