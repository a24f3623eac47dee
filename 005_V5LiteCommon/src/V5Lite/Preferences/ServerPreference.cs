/*
 * Keeps the server URL setting in memory and moves it to and from the persistence manager. Load
 * copies GetServerURL into ServerURL, and Save writes ServerURL back with SetServerURL, so edits
 * to the property stay unsaved until Save runs.
 */
#region

#endregion

namespace V5Lite.Preferences
{
	/// <summary>
    /// サーバ環境のユーザ設定です。
    /// </summary>
    public class ServerPreference : Preference
    {
        /// <summary>
        /// ユーザ設定『会議設定 サーバ項目』を初期化します。
        /// </summary>
        /// <param name="persistenceManager">レジストリマネージャ</param>
        public ServerPreference(IPersistenceManager persistenceManager) : base(persistenceManager)
        {
        }

        public string ServerURL { get; set; }

        /// <summary>
        /// レジストリからデータを取得して、変数に保持します。
        /// ユーザ設定を復元/初期化をします。
        /// </summary>
        public override void Load()
        {
            this.ServerURL = this.PersistenceManager.GetServerURL();
        }

        /// <summary>
        /// 変数のデータをレジストリにセットします。
        /// ユーザ設定を保存します。
        /// </summary>
        public override void Save()
        {
            this.PersistenceManager.SetServerURL(this.ServerURL);
        }
    }
}
