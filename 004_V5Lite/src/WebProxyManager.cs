/*
 * Reads the saved network preference, normalizes it against the portal URI, and pushes one proxy
 * decision to the conference library, the whiteboard page downloader and the Amplitude manager.
 * Apply does all of this on each call: it loads the preference, turns the proxy off when host or
 * port is missing, picks explicit or default credentials, and sends the same host, port and
 * credentials to every target that is not null. GetWyUpdateInfo takes a separate path. It reads
 * the raw stored values and the password passed through Cipher.Unprotect into a WyProxyInfo, which
 * formats them as quoted -proxy, -proxyu and -proxyp command-line arguments.
 */
using libv5liteWrapper;
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using V5Lite.Preferences;
using V5Lite.Util;
using V5Lite.Whiteboard;
using V5LiteCommon.Amplitude;
using V5LiteCommon.Network;

namespace V5Lite
{
    /// <summary>
    /// プロキシの補正処理を行います（会議ライブラリ、ホワイトボードのページダウンロード、Amplitude）
    /// </summary>
    class WebProxyManager
    {
        /// <summary>
        /// Apply pushes the settings to each target that is not null.
        /// </summary>
        private ILibV5Lite m_libV5Lite;
        private libvm5wbWrapper.ILibWBClient m_libWBClient;
        private WBPageFileDownloader m_wbPageFileDownloader;
        /// <summary>
        /// Portal address that Apply normalizes the proxy settings against.
        /// </summary>
        private string m_portalURI;
        private PersistenceManager m_persistenceManager;
        private AmplitudeManager m_amplitudeManager;

        public WebProxyManager(ILibV5Lite libV5Lite, libvm5wbWrapper.ILibWBClient libWBClient, WBPageFileDownloader wbPageFileDownloader, string portalURI, PersistenceManager persistenceManager, AmplitudeManager amplitudeManager)
        {
            Logging.Instance.Log(Logging.Level.Info, "WebProxyManager portalURI: {0}", portalURI);
            m_libV5Lite = libV5Lite;
            m_libWBClient = libWBClient;
            m_wbPageFileDownloader = wbPageFileDownloader;
            m_portalURI = portalURI;
            m_persistenceManager = persistenceManager;
            m_amplitudeManager = amplitudeManager;
        }

        /// <summary>
        /// Builds a manager with no whiteboard client and no page downloader, so Apply only
        /// configures the conference library and Amplitude.
        /// </summary>
        public WebProxyManager(ILibV5Lite libV5Lite, string portalURI, PersistenceManager persistenceManager, AmplitudeManager amplitudeManager)
            : this(libV5Lite, null, null, portalURI, persistenceManager, amplitudeManager)
        {
        }

        public void Apply()
        {
            // A fresh preference is loaded on every call, so Apply reflects what is stored at that
            // moment.
            var networkPreference = new NetworkPreference(m_persistenceManager);
            networkPreference.Load();
            // Host, port and credentials come from the normalized result for the portal URI, as
            // the helper stores them; only UseTCP and UseProxySetting are read from the preference.
            var proxySettingFromCore = Proxy.GetNormalizedProxySettings(m_portalURI, networkPreference);

            bool useTcp = networkPreference.UseTCP;
            bool useWebProxy = networkPreference.UseProxySetting;
            string host = proxySettingFromCore.ProxyInfo.Host;
            string port = proxySettingFromCore.ProxyInfo.Port;
            // A missing host or port turns the proxy off, so no target gets a half-filled proxy.
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(port))
            {
                useWebProxy = false;
            }

            string user = null;
            string password = null;
            ICredentials cred;
            // With password authentication off, the HTTP targets keep the default system
            // credentials, while the conference library gets empty user and password strings.
            if (proxySettingFromCore.UsePasswordAuthentication)
            {
                cred = new NetworkCredential(proxySettingFromCore.UserId, proxySettingFromCore.Password);
                user = proxySettingFromCore.UserId;
                password = proxySettingFromCore.Password;
            }
            else
            {
                cred = CredentialCache.DefaultCredentials;
                user = string.Empty;
                password = string.Empty;
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[mid]WebProxyManager.Apply()");
            Logging.Instance.Log(Logging.Level.DEBUG, "  useTcp : {0}", useTcp);
            Logging.Instance.Log(Logging.Level.DEBUG, "  useWebProxy : {0}", useWebProxy);
            Logging.Instance.Log(Logging.Level.DEBUG, "  host : {0}  port : {1}", host, port);
            Logging.Instance.Log(Logging.Level.DEBUG, "  usePasswordAuth : {0}", proxySettingFromCore.UsePasswordAuthentication);
            Logging.Instance.Log(Logging.Level.DEBUG, "  user : {0}", user);
            // Only whether a password is present is logged, never its text.
            Logging.Instance.Log(Logging.Level.DEBUG, "  password : {0}", !string.IsNullOrEmpty(password));

            // The port is parsed only when the proxy stays on; otherwise 0 goes with the empty
            // host to every target. A non-numeric or out-of-range port such as "70000" also
            // becomes 0 through ParseUShort.
            ushort nPort = useWebProxy ? ParseUShort(port) : (ushort)0;

            if (m_libV5Lite != null)
            {
                // The TCP flag is set whether or not a web proxy is used.
                m_libV5Lite.SetProxyForce(useTcp);

                if (useWebProxy)
                {
                    m_libV5Lite.SetProxySetting(host, nPort, user, password);
                }
                else
                {
                    // An empty host, a zero port and empty credentials clear any earlier proxy in
                    // the library.
                    m_libV5Lite.SetProxySetting("", 0, "", "");
                }
            }

            if (m_wbPageFileDownloader != null)
            {
                // The downloader and Amplitude receive the credential object only when the proxy
                // is on, and null otherwise.
                m_wbPageFileDownloader.SetProxySetting(useWebProxy, useWebProxy ? host : string.Empty, nPort, useWebProxy ? cred : null);
            }

            if (m_amplitudeManager != null)
            {
                m_amplitudeManager.SetProxySetting(useWebProxy, useWebProxy ? host : string.Empty, nPort, useWebProxy ? cred : null);
            }
        }

        /// <summary>
        /// Any parse failure yields port 0 and is logged instead of thrown.
        /// </summary>
        private ushort ParseUShort(string portNumStr)
        {
            ushort port = 0;
            try
            {
                // A null string throws here too, and it is caught like any other failure.
                port = ushort.Parse(portNumStr);
            }
            catch (Exception ex)
            {
                Logging.Instance.Log(Logging.Level.DEBUG, "  ParseUShort Parse Error {0}", ex);
            }
            return port;
        }

        public WyProxyInfo GetWyUpdateInfo()
        {
            string user = null;
            string password = null;
            // These values come straight from storage and not from the normalized result that
            // Apply uses, so they can differ from what Apply sends.
            bool usePassAuth = m_persistenceManager.GetUsePasswordAuthentication();
            if (usePassAuth)
            {
                user = m_persistenceManager.GetProxyUserId();
                Cipher cipher = new Cipher();
                // The stored password is passed through Cipher.Unprotect with a fixed second
                // argument, and the resulting bytes are read as UTF-16 text.
                byte[] encryptedPass = cipher.Unprotect(
                    m_persistenceManager.GetProxyPassword(),
                    "VisualCommunication.");
                password = Encoding.Unicode.GetString(encryptedPass);
            }

            // User and password stay null when password authentication is off;
            // GetProxyCommandArgument ignores them in that case.
            WyProxyInfo info = new WyProxyInfo(
                m_persistenceManager.GetUseWebProxy(),
                m_persistenceManager.GetProxyHost(),
                m_persistenceManager.GetProxyPort(),
                m_persistenceManager.GetUsePasswordAuthentication(),
                user,
                password
            );
            return info;
        }

        /// <summary>
        /// Holds one snapshot of proxy values and turns it into command-line arguments; the
        /// formatting method writes the trimmed host and defaulted credentials back into the copy
        /// it is called on.
        /// </summary>
        public struct WyProxyInfo
        {
            bool m_useProxy;
            string m_host;
            string m_port;
            bool m_usePassword;
            string m_userName;
            string m_password;

            public WyProxyInfo(bool useProxy, string host, string port, bool usePassword, string userName, string password)
            {
                m_useProxy = useProxy;
                m_host = host;
                m_port = port;
                m_usePassword = usePassword;
                m_userName = userName;
                m_password = password;
            }

            public string GetProxyCommandArgument()
            {
                string ret = "";
                if (m_useProxy)
                {
                    if (m_host.EndsWith("/"))
                    {
                        m_host = m_host.Substring(0, m_host.Length - 1);
                    }
                    string proxyUrl = string.Format("http://{0}:{1}/", m_host, m_port);

                    string proxyArg = String.Format("-proxy:\"{0}\"", EscapeArgument(proxyUrl));
                    string proxyUArg = "";
                    string proxyPArg = "";
                    if (m_usePassword)
                    {
                        // Null credentials are replaced by empty strings, so the switches still
                        // carry a quoted empty value.
                        if (m_userName == null)
                        {
                            m_userName = "";
                        }
                        if (m_password == null)
                        {
                            m_password = "";
                        }
                        proxyUArg = String.Format("-proxyu:\"{0}\"", EscapeArgument(m_userName));
                        proxyPArg = String.Format("-proxyp:\"{0}\"", EscapeArgument(m_password));
                    }

                    // The logged text leaves out the password switch.
                    string logArg = String.Format("{0} {1}", proxyArg, proxyUArg);

                    Logging.Instance.Log(Logging.Level.DEBUG, "[Out] GetProxyCommandArgument()");
                    Logging.Instance.Log(Logging.Level.DEBUG, "  proxyArg={0}", logArg);
                    // Missing parts leave extra spaces; without authentication the result is the
                    // proxy switch followed by two spaces.
                    ret = String.Format("{0} {1} {2}", proxyArg, proxyUArg, proxyPArg);

                }

                return ret;
            }

            /// <summary>
            /// Escapes a value for use inside double quotes on a command line. Backslashes right
            /// before a quote are doubled and the quote gets its own backslash, so a\"b becomes
            /// a\\\"b. Trailing backslashes are doubled so they do not escape the closing quote,
            /// turning d\ into d\\. Null or empty input returns an empty string.
            /// </summary>
            private static string EscapeArgument(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value ?? "";
                }
                string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
                return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            }

        }

    }
}
