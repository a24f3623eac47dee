/*
 * Binds the generic encrypted storage of the base class to room-list bookmarks. The constructor
 * hands fixed salts, an internal password and a check string to the base, and keeps the caller's
 * password for the outer encryption layer. The overrides route serialization to RoomListBookmarks
 * and read or write the encrypted bytes through the persistence manager's room-list bookmark slot.
 * LoadBookmarks, SaveBookmarks and DeleteBookmarks are the public entry points. They call the base
 * Load, Save and Delete with the stored password and log any exception instead of letting it
 * escape.
 */
namespace V5LiteHelper.RoomList
{
    using System;
    using V5Lite;
    using V5LiteCommon;

    /// <summary>
    /// 共有モードでしおり情報を永続化するためのクラス
    /// </summary>
    public class RoomListBookmarksManager : RoomListUserDataManager<RoomListBookmarks>
    {
        /// <summary>
        /// ユーザー情報の永続化のために、外部用の暗号化を行う際のソルト
        /// </summary>
        private const string EXTERNAL_SALT = "EXTERNAL_SALT_PLACEHOLDER";

        /// <summary>
        /// ユーザー情報の永続化のために、内部用の暗号化を行う際のパスワード
        /// </summary>
        private const string INTERNAL_CRYPT_PASSWORD = "INTERNAL_CRYPT_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// ユーザー情報の永続化のために、内部用の暗号化を行う際のソルト
        /// </summary>
        private const string INTERNAL_SALT = "INTERNAL_SALT_PLACEHOLDER";

        /// <summary>
        /// ソルトからパスワードを生成する際、チェックする文字数
        /// </summary>
        private const string CHECK_DATA = "D1%z+G=RpxT3bd9<mslm";

        /// <summary>
        /// ユーザー情報の永続化のために、パスワードの暗号化を行う際に付加するパスワード（平文）
        /// </summary>
        private string userCryptPassword;

        /// <summary>
        /// Initializes a new instance of the <see cref="RoomListBookmarksManager" /> class.
        /// </summary>
        /// <param name="persistenceManager">永続的管理</param>
        /// <param name="userCryptPassword_">パスワード</param>
        public RoomListBookmarksManager(IPersistenceManager persistenceManager, string userCryptPassword_)
            : base(persistenceManager, EXTERNAL_SALT, INTERNAL_CRYPT_PASSWORD, INTERNAL_SALT, CHECK_DATA)
        {
            // This password is passed to every base Load and Save as the external, outer-layer
            // password, so data saved under one password reads back as an empty set through an
            // instance built with another.
            this.userCryptPassword = userCryptPassword_;
        }

        /// <summary>
        /// ユーザー情報を JSON 形式にシリアライズする
        /// </summary>
        /// <param name="userData">ユーザー情報</param>
        /// <returns>シリアライズされたユーザー情報</returns>
        protected override string SerializeUserData(RoomListBookmarks userData)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarksManager.SerializeUserData()");
            // A null userData throws here; the base Save catches that exception and writes
            // nothing.
            string json = userData.Serialize();
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarksManager.SerializeUserData()");

            return json;
        }

        /// <summary>
        /// JSON 文字をユーザー情報にデシリアライズする
        /// </summary>
        /// <param name="data">JSON 文字列</param>
        /// <param name="userData">ユーザー情報</param>
        /// <returns>変換の可否</returns>
        protected override bool DeserializeUserData(string data, out RoomListBookmarks userData)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarksManager.DeserializeUserData()");
            // RoomListBookmarks.Deserialize does not catch JSON parse errors, so they propagate to
            // the base Load, which catches them and returns default.
            bool ret = RoomListBookmarks.Deserialize(data, out userData);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarksManager.DeserializeUserData()");

            return ret;
        }

        /// <summary>
        /// 暗号化固定文字列を読み込む
        /// </summary>
        /// <returns>暗号化固定文字列</returns>
        protected override byte[] ReadEncryptData()
        {
            return this.PersistenceManager.GetRoomListBookmarks();
        }

        /// <summary>
        /// 暗号化固定文字列を書き込む
        /// </summary>
        /// <param name="encryptData">暗号化固定文字列</param>
        protected override void WriteEncryptData(byte[] encryptData)
        {
            this.PersistenceManager.SetRoomListBookmarks(encryptData);
        }

        /// <summary>
        /// 暗号化固定文字列を削除する
        /// </summary>
        protected override void DeleteEncryptData()
        {
            // Deleting stores a zero-length array rather than removing the slot. A later Load
            // cannot decrypt it and returns default, so LoadBookmarks then yields an empty set.
            this.PersistenceManager.SetRoomListBookmarks(new byte[0]);
        }

        /// <summary>
        /// ユーザー情報読み込み関数
        /// </summary>
        /// <returns>ユーザー情報</returns>
        public RoomListBookmarks LoadBookmarks()
        {
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarksManager.LoadBookmarks()");
                // The base Load returns default, here null, when nothing is stored, when
                // decryption or the hash and check-string checks fail, or when the JSON does not
                // parse.
                RoomListBookmarks bookmarks = base.Load(this.userCryptPassword);

                if (bookmarks != null)
                {
                    return bookmarks;
                }
                else
                {
                    // Turning that null into an empty set means callers see a missing or
                    // unreadable store as having no bookmarks.
                    return new RoomListBookmarks();
                }
            }
            catch (Exception exception)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "RoomListBookmarksManager.LoadBookmarks() exception occurred");
                Logging.Instance.Log(VM5LoggingBase.Level.Error, exception.ToString());
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarksManager.LoadBookmarks()");
            }

            // Reached only when an exception was caught above, so callers must still handle a null
            // result.
            return null;
        }

        /// <summary>
        /// ユーザー情報保存関数
        /// </summary>
        /// <param name="bookmarks">ユーザー情報</param>
        public void SaveBookmarks(RoomListBookmarks bookmarks)
        {
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarksManager.SaveBookmarks()");
                // The base Save serializes, encrypts twice and writes. It catches its own
                // exceptions, so a failed save is visible only in the error log.
                base.Save(this.userCryptPassword, bookmarks);
            }
            catch (Exception exception)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "RoomListBookmarksManager.SaveBookmarks() exception occurred");
                Logging.Instance.Log(VM5LoggingBase.Level.Error, exception.ToString());
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarksManager.SaveBookmarks()");
            }
        }

        /// <summary>
        /// ユーザー情報消去関数
        /// </summary>
        public void DeleteBookmarks()
        {
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListBookmarksManager.DeleteBookmarks()");
                // Goes through the base Delete, which takes the same lock as Load and Save before
                // calling DeleteEncryptData.
                base.Delete();
            }
            catch (Exception exception)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "RoomListBookmarksManager.DeleteBookmarks() exception occurred");
                Logging.Instance.Log(VM5LoggingBase.Level.Error, exception.ToString());
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListBookmarksManager.DeleteBookmarks()");
            }
        }
    }
}
