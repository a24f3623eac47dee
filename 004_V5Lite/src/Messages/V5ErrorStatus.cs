namespace V5Lite.Messages
{
    /// <summary>
    /// エラー情報が入ります
    /// </summary>
    public static class V5ErrorStatus
    {
        /// <summary>
        /// 空きスペースがない
        /// </summary>
        public const string V5_PORTAL_PREPARE_JOIN_CONF_NO_VACANCY = "486";
        /// <summary>
        /// 会議室のロック
        /// </summary>
        public const string V5_PORTAL_PREPARE_JOIN_CONF_CONFERENCE_LOCKED = "403";
    }
}
