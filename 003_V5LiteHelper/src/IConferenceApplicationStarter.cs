namespace V5LiteHelper
{
    /// <summary>
    /// 会議アプリを起動するインターフェース
    /// </summary>
    public interface IConferenceApplicationStarter
    {
        /// <summary>
        /// 指定したトークンとポータルURIをもって会議アプリを起動する
        /// </summary>
        /// <param name="portalURI">ポータルに接続するURI</param>
        /// <param name="token">トークン</param>
        void StartNewConference(string portalURI, string token, string displayName);

        /// <summary>
        /// 会議開始要求が発行可能かを返す
        /// </summary>
        /// <returns>可能ならばtrueを返す</returns>
        bool CanStartNewConference();
    }
}
