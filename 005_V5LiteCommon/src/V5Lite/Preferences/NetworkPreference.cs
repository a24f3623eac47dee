/*
 * Holds the server and proxy network settings, loading them from and saving them through the
 * persistence manager. The proxy password is kept as plain text in Password, but it is stored only
 * as bytes encrypted per Windows user by Cipher. Load decrypts those bytes, and Save encrypts them
 * again with the same secret string and UTF-16 encoding.
 */
using V5Lite.Util;
using System;

namespace V5Lite.Preferences
{
    public class NetworkPreference : Preference
    {
        public String ServerURL { get; set; }
        public bool UseTCP { get; set; }
        public bool UseProxySetting { get; set; }
        public bool IsSecure { get; set; }
        public bool UseSystemProxy { get; set; }
        public string ServerName { get; set; }
        public string PortNumber { get; set; }
        public bool UsePasswordAuthentication { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public NetworkPreference(IPersistenceManager persistenceManager) : base(persistenceManager) {}

        public override void Load()
        {
            ServerURL = PersistenceManager.GetServerURL();
            UseTCP = PersistenceManager.GetUseTcp();
            UseProxySetting = PersistenceManager.GetUseWebProxy();

            // IsSecure is not read back: every Load resets it to false, while Save writes it to
            // the useWebProxySecure value.
            IsSecure = false;
            UseSystemProxy = PersistenceManager.GetUseSystemProxySetting();
            ServerName = PersistenceManager.GetProxyHost();
            PortNumber = PersistenceManager.GetProxyPort();
            UsePasswordAuthentication = PersistenceManager.GetUsePasswordAuthentication();
            UserName = PersistenceManager.GetProxyUserId();

            var cipher = new Cipher();
            // Missing bytes, or bytes that cannot be decrypted under the current user, make Cipher
            // return an empty array, and Password becomes "".
            var passwordByteArray = cipher.Unprotect(PersistenceManager.GetProxyPassword(), "ENTROPY_SECRET_PLACEHOLDER");

            // UTF-16 decoding here must match the UTF-16 encoding in Save.
            Password = System.Text.Encoding.Unicode.GetString(passwordByteArray);


        }

        /// <summary>
        /// ServerURL is not written by Save, so a ServerURL edited on this object is not persisted
        /// here.
        /// </summary>
        public override void Save()
        {
            PersistenceManager.SetUseTcp(UseTCP);
            PersistenceManager.SetUseWebProxy(UseProxySetting);
            PersistenceManager.SetUseWebProxySecure(IsSecure);
            PersistenceManager.SetUseSystemProxySetting(UseSystemProxy);
            PersistenceManager.SetProxyHost(ServerName);
            PersistenceManager.SetProxyPort(PortNumber);
            PersistenceManager.SetUsePasswordAuthentication(UsePasswordAuthentication);
            PersistenceManager.SetProxyUserId(UserName);
            // An empty array is written rather than null because a null write is ignored, which
            // would leave an earlier encrypted password in place.
            if (String.IsNullOrEmpty(Password))
            {
                PersistenceManager.SetProxyPassword(new byte[] {});
            }
            else
            {   
                var cipher = new Cipher();
                // Uses the same secret string and encoding as Load; changing either makes stored
                // passwords undecryptable, and they then load as "".
                var cipherByteArray = cipher.Protect(System.Text.Encoding.Unicode.GetBytes(Password), "ENTROPY_SECRET_PLACEHOLDER");
                PersistenceManager.SetProxyPassword(cipherByteArray);
            }
        }
    }
}
