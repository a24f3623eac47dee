/*
 * Carries a token and a conference URI as one value pair; ToString appends both to the struct's
 * type name.
 */
namespace V5LiteHelper
{
    /// <summary>
    /// Startアプリ起動時に渡された情報を保持します。
    /// </summary>
    /// <remarks>
    /// EXEのコマンドラインパラメータではなく、名前付きパイプで受け取る。
    /// </remarks>
    public struct StartCheckInfo
    {
        public string Token;
        public string ConferenceURI;

        public StartCheckInfo(string token, string conferenceURI)
        {
            this.Token = token;
            this.ConferenceURI = conferenceURI;
        }

        public override string ToString()
        {
            return $"{base.ToString()} Token:{Token}, ConferenceURI:{ConferenceURI}";
        }
    }
}
