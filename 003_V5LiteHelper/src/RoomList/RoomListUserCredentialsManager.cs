/*
 * Keeps a single set of portal credentials in persistent storage. It gives the base
 * RoomListUserDataManager JSON conversion and hooks that read, write and clear the encrypted bytes
 * through PersistenceManager. The public wrappers log entry and exit and call the base Load, Save
 * and Delete with the caller's crypt password. Any exception becomes an error log, after which
 * LoadUserCredentials returns null.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

using Newtonsoft.Json;

namespace V5LiteHelper.RoomList
{
    public class RoomListUserCredentialsManager : RoomListUserDataManager<RoomListUserCredentials>
    {
        /// <summary>
        /// JSON shape of the stored record; the attribute names fix the keys, so renaming them
        /// would leave existing stored data unreadable.
        /// </summary>
        private class SerializedUserCredentials
        {
            [JsonProperty("portal_server_uri")]
            public string PortalServerUri { get; set; }
            [JsonProperty("user_id")]
            public string UserId { get; set; }
            [JsonProperty("password")]
            public string Password { get; set; }
            [JsonProperty("passwordEncoding")]
            public string PasswordEncoding { get; set; }
        }



        private const string EXTERNAL_SALT = "<EXTERNAL_SALT>";

        private const string INTERNAL_CRYPT_PASSWORD = "<INTERNAL_CRYPT_PASSWORD>";

        private const string INTERNAL_SALT = "<INTERNAL_SALT>";

        private const string CHECK_DATA = "<CHECK_DATA>";

        /// <summary>
        /// Passes the four constants to the base class together with the persistence manager.
        /// </summary>
        public RoomListUserCredentialsManager(V5Lite.IPersistenceManager persistenceManager) : base(persistenceManager, EXTERNAL_SALT, INTERNAL_CRYPT_PASSWORD, INTERNAL_SALT, CHECK_DATA)
        {
        }

        /// <summary>
        /// Wraps the record in a one-element array, e.g.
        /// [{"portal_server_uri":…,"user_id":…,"password":…,"passwordEncoding":"sha1"}]; the
        /// encoding is always written as sha1, whatever userData holds.
        /// </summary>
        protected override string SerializeUserData(RoomListUserCredentials userData)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] roomListUserCredentialsManager.SerializeUserData()");

            var temp = new SerializedUserCredentials[1] { new SerializedUserCredentials() };

            temp[0].PortalServerUri = userData.PortalServerUri;
            temp[0].UserId = userData.UserId;
            temp[0].Password = userData.PasswordHash;
            temp[0].PasswordEncoding = "sha1";

            var ret = JsonConvert.SerializeObject(temp);

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] roomListUserCredentialsManager.SerializeUserData()");
            return ret;
        }

        /// <summary>
        /// Reads only the first array element. If the list is empty or its URI, user id or password
        /// is missing, it returns false with an all-null object. A missing encoding still counts as
        /// success, with a null PasswordEncoding.
        /// </summary>
        protected override bool DeserializeUserData(string data, out RoomListUserCredentials userData)
        {
            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] roomListUserCredentialsManager.DeserializeUserData()");

            bool ret;

            var roomCreds = JsonConvert.DeserializeObject<System.Collections.Generic.List<SerializedUserCredentials>>(data);

            if (roomCreds.Count == 0 || roomCreds[0].PortalServerUri == null || roomCreds[0].UserId == null || roomCreds[0].Password == null)
            {
                userData = new RoomListUserCredentials(null, null, null, null);
                ret = false;
            }
            else
            {
                userData = new RoomListUserCredentials(roomCreds[0].PortalServerUri, roomCreds[0].UserId, roomCreds[0].Password, roomCreds[0].PasswordEncoding);
                ret = true;
            }

            Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] roomListUserCredentialsManager.DeserializeUserData()");
            return ret;
        }

        /// <summary>
        /// Reads the encrypted credential bytes from PersistenceManager; the write and delete hooks
        /// use the same slot.
        /// </summary>
        protected override byte[] ReadEncryptData()
        {
            return PersistenceManager.GetPortalUserCredentials();
        }

        protected override void WriteEncryptData(byte[] encryptData)
        {
            PersistenceManager.SetPortalUserCredentials(encryptData);
        }

        /// <summary>
        /// Clears by storing an empty byte array rather than removing the entry.
        /// </summary>
        protected override void DeleteEncryptData()
        {
            PersistenceManager.SetPortalUserCredentials(new byte[] { });
        }

        /// <summary>
        /// Returns whatever the base Load yields, or null after logging if it throws, so failures
        /// reach the caller only as null.
        /// </summary>
        public RoomListUserCredentials LoadUserCredentials(string cryptPassword)
        {
            try
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] roomListUserCredentialsManager.LoadUserCredentials()");
                return (Load(cryptPassword));
            }
            catch (Exception ex)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.ERROR, "roomListUserCredentialsManager.LoadUserCredentials() exception occurred");
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.ERROR, ex.ToString());
                return (null);
            }
            finally
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] roomListUserCredentialsManager.LoadUserCredentials()");
            }
        }

        /// <summary>
        /// Labels the hash sha1 and saves it under cryptPassword; failures are logged and not
        /// rethrown, so the caller gets no signal of failure.
        /// </summary>
        public void SaveUserCredentials(string cryptPassword, string portalServerUri, string userId, string passwordHash)
        {
            try
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] roomListUserCredentialsManager.SaveUserCreadentials()");
                var userData = new RoomListUserCredentials(portalServerUri, userId, passwordHash, "sha1");
                Save(cryptPassword, userData);
            }
            catch (Exception ex)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.ERROR, "roomListUserCredentialsManager.SaveUserCreadentials() exception occurred");
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.ERROR, ex.ToString());
            }
            finally
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] roomListUserCredentialsManager.SaveUserCreadentials()");
            }
        }

        /// <summary>
        /// Failures are logged and swallowed, as in the other wrappers.
        /// </summary>
        public void DeleteUserCredentials()
        {
            try
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[In] roomListUserCredentialsManager.DeleteUserCreadentials()");
                Delete();
            }
            catch (Exception ex)
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.ERROR, "roomListUserCredentialsManager.DeleteUserCreadentials() exception occurred");
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.ERROR, ex.ToString());
            }
            finally
            {
                Logging.Instance.Log(V5LiteCommon.VM5LoggingBase.Level.TRACE, "[Out] roomListUserCredentialsManager.DeleteUserCreadentials()");
            }
        }
    }
}
