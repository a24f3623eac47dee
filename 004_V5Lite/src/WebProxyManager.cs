using libv5liteWrapper;
using System;
using System.Text;
using System.Text.RegularExpressions;
using V5Lite.Util;

namespace V5Lite
{
    class WebProxyManager
    {
        private LibV5Lite m_libV5Lite;
        private PersistenceManager m_persistenceManager;

        public WebProxyManager(LibV5Lite libV5Lite, PersistenceManager persistenceManager)
        {
            m_libV5Lite = libV5Lite;
            m_persistenceManager = persistenceManager;

        }

        /// <summary>
        /// This constructor leaves m_libV5Lite null, so only GetWyUpdateInfo can be used on such an
        /// instance, and Apply cannot.
        /// </summary>
        public WebProxyManager(PersistenceManager persistenceManager)
        {
            m_persistenceManager = persistenceManager;
        }

        public void Apply()
        {
            bool useTcp = m_persistenceManager.GetUseTcp();
            bool useWebProxy = m_persistenceManager.GetUseWebProxy();
            bool useSecure = m_persistenceManager.GetUseWebProxySecure();
            string scheme = useSecure ? "https" : "http";
            string host = m_persistenceManager.GetProxyHost();
            string port = m_persistenceManager.GetProxyPort();
            string user = null;
            string password = null;
            string urlHost = string.Format("{0}://{1}", scheme, host);
            int nPort = 0;
            bool logmask = false;

            try
            {
                // A blank or non-numeric port leaves nPort at 0 rather than failing Apply.
                nPort = int.Parse(port);
            }
            catch (Exception)
            { }

            if (m_persistenceManager.GetUsePasswordAuthentication())
            {
                user = m_persistenceManager.GetProxyUserId();
                Cipher cipher = new Cipher();
                byte[] encryptedPass = cipher.Unprotect(
                    m_persistenceManager.GetProxyPassword(),
                    "VisualCommunication.");
                // The protected password is decoded as UTF-16 text.
                password = Encoding.Unicode.GetString(encryptedPass);
            }

            Logging.Instance.Log(Logging.Level.DEBUG, "[mid]WebProxyManager.Apply()");
            Logging.Instance.Log(Logging.Level.DEBUG, "  useTcp : {0}", useTcp);
            Logging.Instance.Log(Logging.Level.DEBUG, "  useWebProxy : {0}", useWebProxy);
            Logging.Instance.Log(Logging.Level.DEBUG, "  secure : {0}  host : {1}  port : {2}",
                (useSecure), host, port);
            Logging.Instance.Log(Logging.Level.DEBUG, "  usePasswordAuth : {0}", m_persistenceManager.GetUsePasswordAuthentication());
            Logging.Instance.Log(Logging.Level.DEBUG, "  user : {0}", user);
            // Only whether a password is present gets logged, never the password itself.
            if(!((password == null) || (password == "")))
                logmask = true;
            Logging.Instance.Log(Logging.Level.DEBUG, "  password : {0}", logmask);

            // Apply settings.
            m_libV5Lite.SetProxyForce(useTcp);

            if (useWebProxy)
            {
                // The library call gets empty strings rather than null when password login is off.
                if (user == null) { user = ""; }
                if (password == null) { password = ""; }

                m_libV5Lite.SetProxySetting(urlHost, nPort, user, password);
                m_libV5Lite.SetProxyIEOption(vrms5cli.V5ProxyVidyoIEType_tag.V5ProxyIE_MANUAL);

            }
            else
            {
                // With the proxy off, earlier proxy values are cleared and the connection is set
                // to direct.
                m_libV5Lite.SetProxySetting("", 0, "", "");
                m_libV5Lite.SetProxyIEOption(vrms5cli.V5ProxyVidyoIEType_tag.V5ProxyIE_DIRECT);
            }
        }

        public WyProxyInfo GetWyUpdateInfo()
        {
            string user = null;
            string password = null;
            bool usePassAuth = m_persistenceManager.GetUsePasswordAuthentication();
            if (usePassAuth)
            {
                user = m_persistenceManager.GetProxyUserId();
                Cipher cipher = new Cipher();
                byte[] encryptedPass = cipher.Unprotect(
                    m_persistenceManager.GetProxyPassword(),
                    "VisualCommunication.");
                password = Encoding.Unicode.GetString(encryptedPass);
            }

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
        /// The updater's proxy settings are captured as a value copy. GetProxyCommandArgument
        /// normalizes its own copy's fields.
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
                    // m_host is assumed non-null whenever the proxy is enabled.
                    if (m_host.EndsWith("/"))
                    {
                        m_host = m_host.Substring(0, m_host.Length - 1);
                    }
                    // The updater URL is always http, even when the secure scheme is chosen for
                    // the conference connection. The port is passed as the stored text, unparsed.
                    string proxyUrl = string.Format("http://{0}:{1}/", m_host, m_port);

                    string proxyArg = String.Format("-proxy:\"{0}\"", EscapeArgument(proxyUrl));
                    string proxyUArg = "";
                    string proxyPArg = "";
                    if (m_usePassword)
                    {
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

                    // The log line deliberately leaves out proxyPArg so the password does not
                    // reach the log.
                    string logArg = String.Format("{0} {1}", proxyArg, proxyUArg);

                    Logging.Instance.Log(Logging.Level.DEBUG, "[Out] GetProxyCommandArgument()");
                    Logging.Instance.Log(Logging.Level.DEBUG, "  proxyArg={0}", logArg);
                    // When password login is off, the empty user and password slots leave extra
                    // spaces in the returned string.
                    ret = String.Format("{0} {1} {2}", proxyArg, proxyUArg, proxyPArg);

                }

                return ret;
            }

            private static string EscapeArgument(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value ?? "";
                }
                // Doubles any run of backslashes that sits before a quote and then escapes the
                // quote, so that Windows command-line parsing restores the text. Example: a\"b
                // becomes a\\\"b.
                string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
                // Trailing backslashes are doubled because the caller appends a closing quote.
                // Example: pass\ becomes pass\\, so the quote still ends the argument.
                return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            }

        }

    }
}
