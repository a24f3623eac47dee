namespace V5LiteConnection.Messages
{
    /// <summary>
    /// Wire key names for MessageBody.Parameters. The strings must match on both applications,
    /// because the dictionary is serialized with these exact keys.
    /// </summary>
    public class MessageParameterKeys
    {
        /// <summary>
        /// トークン
        /// </summary>
        public static readonly string TOKEN = "token";
        /// <summary>
        /// Portal Server の URI（http入力のみ）
        /// </summary>
        public static readonly string PORTAL_URI = "portalURI";
        /// <summary>
        /// 接続方法（"https"|"http"|"conf"）
        /// </summary>
        public static readonly string ENTRY_METHOD = "entryMethod";
        /// <summary>
        /// デフォルト表示名
        /// </summary>
        public static readonly string DEFAULT_DISPLAY_NAME = "defaultDisplayName";
        /// <summary>
        /// パスワード
        /// </summary>
        public static readonly string PASSWORD = "password";
        /// <summary>
        /// Conference Server の URI（conf入力のみ）
        /// </summary>
        public static readonly string CONFERENCE_URI = "conferenceURI";
        /// <summary>
        /// 指定アプリケーション名
        /// </summary>
        public static readonly string APP_NAME = "appName";
        /// <summary>
        /// アプリケーションモード
        /// </summary>
        public static readonly string APP_MODE = "appMode";
        /// <summary>
        /// パスワードハッシュタイプ（"raw"|"md5"|"sha256"）
        /// </summary>
        public static readonly string PASSWORD_HASH_TYPE = "passwordHashType";
        /// <summary>
        /// パスワードハッシュ回数（rawの場合は0）
        /// </summary>
        public static readonly string PASSWORD_HASH_COUNT = "passwordHashCount";
        /// <summary>
        /// passwordSalt （rawの場合はnull）
        /// </summary>
        public static readonly string PASSWORD_SALT = "passwordSalt";
        /// <summary>
        /// イベントデータのユーザーID
        /// </summary>
        public static readonly string EVENT_DATA_USER_ID = "eventDataUserId";
    }
}
