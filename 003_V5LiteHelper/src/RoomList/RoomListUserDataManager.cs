/*
 * Stores one user-data object as encrypted bytes, with subclasses supplying the JSON conversion
 * and the raw read, write and delete of those bytes. Save serializes the object to UTF-8 JSON and
 * encrypts it with the caller's password and the external salt. It then encrypts that result again
 * with the internal password and salt. Load undoes the layers in reverse order and deserializes.
 * Each layer uses AES-CBC with a key and IV derived from its password and salt, and wraps the
 * payload with a SHA-256 hash, a length and a check string that are verified on decryption. A lock
 * serializes only the storage calls, not the cryptography.
 */
namespace V5LiteHelper.RoomList
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using V5Lite;
    using V5LiteCommon;

    /// <summary>
    /// 共有モードでユーザー情報を永続化するためのクラス
    /// </summary>
    /// <typeparam name="TUserData">ユーザー情報</typeparam>
    public abstract class RoomListUserDataManager<TUserData>
    {
        /// <summary>
        /// AES のブロックサイズ
        /// </summary>
        private const int AES_BLOCK_SIZE = 128;

        /// <summary>
        /// AES の鍵長
        /// </summary>
        private const int AES_KEY_SIZE = 128;

        /// <summary>
        /// ハッシュ値のサイズ
        /// </summary>
        private const int HASH_VALUE_SIZE = 32;

        /// <summary>
        /// 外部用の暗号化を行う際のソルト
        /// </summary>
        private readonly byte[] externalSalt;

        /// <summary>
        /// 内部用の暗号化を行う際のパスワード
        /// </summary>
        private readonly string internalCryptPassword;

        /// <summary>
        /// 内部用の暗号化を行う際のソルト
        /// </summary>
        private readonly byte[] internalSalt;

        /// <summary>
        /// パスワードを生成する際、繰返し回数
        /// </summary>
        private const int DERIVE_BYTES_ITERATION_COUNT = 524;

        /// <summary>
        /// パスワードを生成する際、チェックする文字列
        /// </summary>
        private readonly byte[] checkData;

        /// <summary>
        /// Gets 暗号化固定文字列
        /// </summary>
        protected IPersistenceManager PersistenceManager { get; private set; }

        /// <summary>
        /// 操作権限確保用のロックオブジェクト
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="RoomListUserDataManager{TUserData}" /> class.
        /// </summary>
        /// <param name="persistenceManager_">暗号化固定文字列</param>
        /// <param name="externalSalt_">外部用の暗号化を行う際に付与されるソルト</param>
        /// <param name="internalCryptPassword_">内部用の暗号化を行う際に付与されるパスワードのデータ</param>
        /// <param name="internalSalt_">内部用の暗号化を行う際に付与されるソルト</param>
        /// <param name="checkData_">パスワード生成される際のチェック文字列</param>
        public RoomListUserDataManager(IPersistenceManager persistenceManager_, string externalSalt_, string internalCryptPassword_, string internalSalt_, string checkData_)
        {
            this.PersistenceManager = persistenceManager_;
            // Salts are kept as UTF-8 bytes. Rfc2898DeriveBytes rejects salts shorter than 8
            // bytes, so each salt string must encode to at least that many.
            this.externalSalt = Encoding.UTF8.GetBytes(externalSalt_);
            this.internalCryptPassword = internalCryptPassword_;
            this.internalSalt = Encoding.UTF8.GetBytes(internalSalt_);
            // The check string is prepended to the plaintext of both layers and compared after
            // decryption to confirm that the matching password was used.
            this.checkData = Encoding.UTF8.GetBytes(checkData_);
        }

        /// <summary>
        /// ユーザー情報をJSON形式にシリアライズする
        /// </summary>
        /// <param name="userData">ユーザー情報</param>
        /// <returns>シリアライズされたユーザー情報</returns>
        protected abstract string SerializeUserData(TUserData userData);

        /// <summary>
        /// JSON文字をユーザー情報にデシリアライズする
        /// </summary>
        /// <param name="data">JSON文字列</param>
        /// <param name="userData">ユーザー情報</param>
        /// <returns>変換の可否</returns>
        protected abstract bool DeserializeUserData(string data, out TUserData userData);

        /// <summary>
        /// 暗号化固定文字列を読み込む
        /// </summary>
        /// <returns>暗号化固定文字列</returns>
        protected abstract byte[] ReadEncryptData();

        /// <summary>
        /// 暗号化固定文字列を書き込む
        /// </summary>
        /// <param name="encryptData">暗号化固定文字列</param>
        protected abstract void WriteEncryptData(byte[] encryptData);

        /// <summary>
        /// 暗号化固定文字列を削除する
        /// </summary>
        protected abstract void DeleteEncryptData();

        /// <summary>
        /// 解読用のソルトからパスワード生成
        /// </summary>
        /// <param name="cryptPassword">パスワード</param>
        /// <param name="salt">ソルト</param>
        /// <param name="iv">パスワード初期化用</param>
        /// <param name="key">暗号化パスワード</param>
        private void GenerateCryptParameters(string cryptPassword, byte[] salt, out byte[] iv, out byte[] key)
        {
            // This is PBKDF2 with HMAC-SHA1. Setting IterationCount before the first GetBytes call
            // means the count applies to all derived bytes.
            var rfc = new Rfc2898DeriveBytes(cryptPassword, salt);
            rfc.IterationCount = DERIVE_BYTES_ITERATION_COUNT;
            // Both values come from one derived stream: the first 16 bytes (128/8) become the IV
            // and the next 16 become the key. Swapping these two calls would change every key and
            // make stored data unreadable.
            iv = rfc.GetBytes(AES_BLOCK_SIZE / 8);
            key = rfc.GetBytes(AES_KEY_SIZE / 8);
        }

        /// <summary>
        /// 解読用の AES を生成する
        /// </summary>
        /// <param name="cryptPassword">解読用パスワード</param>
        /// <param name="salt">解読用ソルト</param>
        /// <returns>AES の暗号化オブジェクト</returns>
        private AesCryptoServiceProvider CreateAesCryptoServiceProvider(string cryptPassword, byte[] salt)
        {
            byte[] iv;
            byte[] key;

            GenerateCryptParameters(cryptPassword, salt, out iv, out key);

            // The initializer runs in order, and setting BlockSize or KeySize discards any IV or
            // key already set. The sizes are therefore assigned before the 16-byte IV and key that
            // match them.
            return new AesCryptoServiceProvider()
            {
                BlockSize = AES_BLOCK_SIZE,
                KeySize = AES_KEY_SIZE,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = iv,
                Key = key
            };
        }

        /// <summary>
        /// ハッシュ値を計算する
        /// </summary>
        /// <param name="data">ハッシュ値が計算される基となる文字列</param>
        /// <returns>暗号化されたユーザー情報</returns>
        private byte[] CreateHashValue(byte[] data)
        {
            // A new SHA-256 instance is created for each call and returns a 32-byte digest, which
            // is the length DecryptData reads back as HASH_VALUE_SIZE.
            var sha256 = new SHA256CryptoServiceProvider();

            return sha256.ComputeHash(data);
        }

        /// <summary>
        /// ユーザー情報を暗号化する
        /// </summary>
        /// <param name="cryptPassword">暗号化するパスワード</param>
        /// <param name="salt">暗号化に使うソルト</param>
        /// <param name="rawData">暗号化するユーザー情報</param>
        /// <returns>暗号化されたユーザー情報</returns>
        private byte[] EncryptData(string cryptPassword, byte[] salt, byte[] rawData)
        {
            var aesCryptoService = this.CreateAesCryptoServiceProvider(cryptPassword, salt);

            // The plaintext body is the check string followed by the data. Example: a 20-byte
            // check string and 100 bytes of data give a 120-byte body. With the 32-byte hash and
            // the 4-byte length, the stream holds 156 bytes, which PKCS7 pads to 160 bytes of
            // ciphertext.
            var userDataList = new List<byte>();
            userDataList.AddRange(this.checkData);
            userDataList.AddRange(rawData);

            var userData = userDataList.ToArray();

            // The hash covers the check string and the data together, but not the length field.
            var hashValue = this.CreateHashValue(userData);

            using (var encryptedData = new MemoryStream())
            {
                using (var encryptor = aesCryptoService.CreateEncryptor())
                {
                    using (var cryptStream = new CryptoStream(encryptedData, encryptor, CryptoStreamMode.Write))
                    {
                        // ハッシュ値
                        cryptStream.Write(hashValue, 0, hashValue.Length);

                        // 生データサイズ
                        var userDataSizeBytes = BitConverter.GetBytes(userData.Length);
                        // BitConverter writes the length in the machine's byte order, and
                        // DecryptData reads it back with BitConverter.ToInt32, so both sides must
                        // run with the same endianness.
                        cryptStream.Write(userDataSizeBytes, 0, userDataSizeBytes.Length);

                        // 生データ
                        cryptStream.Write(userData, 0, userData.Length);

                        // 暗号化
                        cryptStream.Flush();
                    }
                }

                // ToArray is called after the CryptoStream has been disposed, because disposing
                // writes the final padded block; MemoryStream still allows ToArray once it is
                // closed.
                return encryptedData.ToArray();
            }
        }

        /// <summary>
        /// ユーザー情報を解読する
        /// </summary>
        /// <param name="cryptPassword">解読するパスワード</param>
        /// <param name="salt">解読に使うソルト</param>
        /// <param name="data">解読するユーザー情報</param>
        /// <param name="rawData">解読したユーザー情報</param>
        /// <returns>解読結果</returns>
        private bool DecryptData(string cryptPassword, byte[] salt, byte[] data, out byte[] rawData)
        {
            var aesCryptoService = CreateAesCryptoServiceProvider(cryptPassword, salt);

            using (var encryptedData = new MemoryStream(data))
            {
                using (var decryptor = aesCryptoService.CreateDecryptor())
                {
                    using (var cryptStream = new CryptoStream(encryptedData, decryptor, CryptoStreamMode.Read))
                    {
                        // ハッシュ値
                        var hashValue = new byte[HASH_VALUE_SIZE];
                        // Any read shorter than requested is treated as truncated data, and the
                        // method fails with rawData set to null.
                        if (cryptStream.Read(hashValue, 0, hashValue.Length) < hashValue.Length)
                        {
                            rawData = null;
                            return false;
                        }

                        // 生データサイズ
                        var userDataSizeBytes = new byte[sizeof(int)];
                        if (cryptStream.Read(userDataSizeBytes, 0, userDataSizeBytes.Length) < userDataSizeBytes.Length)
                        {
                            rawData = null;
                            return false;
                        }

                        // 生データ
                        var userData = new byte[BitConverter.ToInt32(userDataSizeBytes, 0)];
                        // The length was taken from the decrypted header. A negative value would
                        // already have thrown when userData was allocated, and Load's catch turns
                        // that into default.
                        if (cryptStream.Read(userData, 0, userData.Length) < userData.Length)
                        {
                            rawData = null;
                            return false;
                        }
                        // The hash is recomputed over the decrypted body. A wrong key or corrupted
                        // bytes end as a mismatch here, as a short read, or as an exception from
                        // padding removal or allocation.
                        var userDataHashValue = this.CreateHashValue(userData);

                        // ハッシュチェック
                        if (!Enumerable.SequenceEqual(hashValue, userDataHashValue))
                        {
                            rawData = null;
                            return false;
                        }

                        // Array.Copy throws if the body is shorter than the check string, and that
                        // exception reaches Load's catch.
                        var checkData = new byte[this.checkData.Length];
                        Array.Copy(userData, checkData, checkData.Length);

                        // パスワードチェック
                        if (!Enumerable.SequenceEqual(this.checkData, checkData))
                        {
                            rawData = null;
                            return false;
                        }

                        // Strips the leading check string, returning only the bytes that
                        // EncryptData received as rawData.
                        rawData = new byte[userData.Length - this.checkData.Length];
                        Array.Copy(userData, this.checkData.Length, rawData, 0, rawData.Length);

                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// 永続化からユーザー情報を読み込む
        /// </summary>
        /// <param name="cryptPassword">解読用パスワード</param>
        /// <returns>ユーザー情報</returns>
        protected TUserData Load(string cryptPassword)
        {
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListUserDataManager.Load()");

                byte[] data;
                // Only the storage read is locked. Decryption and deserialization run outside the
                // lock, so a concurrent Save may replace the stored bytes while an earlier read is
                // still being decoded.
                lock (this.lockObj)
                {
                    // 暗号化データ読み込み
                    data = this.ReadEncryptData();
                }

                // A null read means nothing is stored and yields default, which is null for
                // reference types.
                if (data == null)
                {
                    return default(TUserData);
                }

                // 内部パスワード解読
                byte[] innerData;
                // Decryption runs in the reverse order of Save: the internal layer wraps the
                // external one, so it must be removed first.
                if (!this.DecryptData(this.internalCryptPassword, this.internalSalt, data, out innerData))
                {
                    return default(TUserData);
                }

                // 外部パスワード解読
                byte[] rawData;
                // The inner bytes are themselves a full encrypted package; the caller's password
                // and the external salt must match the ones used when saving.
                if (!this.DecryptData(cryptPassword, this.externalSalt, innerData, out rawData))
                {
                    return default(TUserData);
                }

                // ユーザー情報デシリアライズ
                var rawJson = Encoding.UTF8.GetString(rawData);
                TUserData userData;
                if (!this.DeserializeUserData(rawJson, out userData))
                {
                    return default(TUserData);
                }

                return userData;
            }
            catch (Exception exception)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "RoomListUserDataManager.Load() exception occurred");
                Logging.Instance.Log(VM5LoggingBase.Level.Error, exception.ToString());
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListUserDataManager.Load()");
            }

            // Reached only after an exception was caught and logged, so every failure path in Load
            // returns default instead of throwing.
            return default(TUserData);
        }

        /// <summary>
        /// ユーザー情報を永続化へ書き込む
        /// </summary>
        /// <param name="cryptPassword">暗号化用パスワード</param>
        /// <param name="userData">ユーザー情報</param>
        protected void Save(string cryptPassword, TUserData userData)
        {
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListUserDataManager.Save()");

                // ユーザー情報のシリアライズ
                var json = this.SerializeUserData(userData);

                // 外部パスワードによる暗号化
                var rawData = Encoding.UTF8.GetBytes(json);
                // The JSON is encrypted first with the caller's password and external salt. The
                // result is then encrypted again below with the internal password and salt,
                // matching the two decryptions in Load.
                byte[] innerData = this.EncryptData(cryptPassword, this.externalSalt, rawData);

                // 内部パスワードによる暗号化
                byte[] data = this.EncryptData(this.internalCryptPassword, this.internalSalt, innerData);

                // Encryption happens before the lock is taken, so only the write is serialized;
                // with concurrent saves, the last write wins.
                lock (this.lockObj)
                {
                    // 暗号化データ書き込み
                    this.WriteEncryptData(data);
                }
            }
            catch (Exception exception)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "RoomListUserDataManager.Save() exception occurred");
                Logging.Instance.Log(VM5LoggingBase.Level.Error, exception.ToString());
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListUserDataManager.Save()");
            }
        }

        /// <summary>
        /// ユーザー情報を永続化から消去
        /// </summary>
        protected void Delete()
        {
            try
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[In] RoomListUserDataManager.Delete()");

                // Uses the same lock as Load's read and Save's write, so deletion does not
                // interleave with them.
                lock (this.lockObj)
                {
                    // しおり情報の暗号化データを消去する
                    this.DeleteEncryptData();
                }
            }
            catch (Exception exception)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Error, "RoomListUserDataManager.Delete() exception occurred");
                Logging.Instance.Log(VM5LoggingBase.Level.Error, exception.ToString());
            }
            finally
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[Out] RoomListUserDataManager.Delete()");
            }
        }
    }
}
