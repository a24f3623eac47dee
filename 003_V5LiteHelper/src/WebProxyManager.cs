/*
 * Reads the saved network preference, normalizes its proxy settings and pushes the result to
 * whichever client this instance was built for. One constructor targets the native library and
 * leaves the AmplitudeManager null; the other targets the AmplitudeManager and leaves the library
 * null, so Apply configures exactly one of them. Apply drops the web proxy when the normalized
 * host or port is empty and chooses either explicit or default credentials. It also converts the
 * port text to a ushort, using 0 for text that does not parse.
 */
namespace V5LiteHelper
{
    using System;
    using System.Net;
    using libv5liteWrapper;
    using V5Lite;
    using V5Lite.Preferences;
    using V5LiteCommon;
    using V5LiteCommon.Amplitude;
    using V5LiteCommon.Network;

    /// <summary>
    /// プロキシの補正処理を行います
    /// </summary>
    internal class WebProxyManager
    {
        /// <summary>
        /// At most one of libV5Lite and amplitudeManager is set, depending on which constructor was
        /// used; Apply skips the one left null.
        /// </summary>
        private ILibV5Lite libV5Lite;
        private string portalURI;
        private PersistenceManager persistenceManager;
        private V5LiteCommon.Amplitude.AmplitudeManager amplitudeManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebProxyManager"/> class.
        /// </summary>
        /// <param name="libV5Lite">ネイティブのプロキシ設定用</param>
        /// <param name="portalURI">ポータル</param>
        /// <param name="persistenceManager">永続化</param>
        public WebProxyManager(ILibV5Lite libV5Lite, string portalURI, PersistenceManager persistenceManager)
        {
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5LiteHelper.WebProxyManager portalURI: {0}", portalURI);
            this.libV5Lite = libV5Lite;
            this.portalURI = portalURI;
            this.persistenceManager = persistenceManager;
            this.amplitudeManager = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebProxyManager"/> class.
        /// </summary>
        /// <param name="amplitudeManager">アプリケーション用 Amplitude Manager</param>
        /// <param name="portalURI">ポータル</param>
        /// <param name="persistenceManager">永続化</param>
        public WebProxyManager(AmplitudeManager amplitudeManager, string portalURI, PersistenceManager persistenceManager)
        {
            this.libV5Lite = null;
            this.portalURI = portalURI;
            this.persistenceManager = persistenceManager;
            this.amplitudeManager = amplitudeManager;
        }

        /// <summary>
        /// Proxy 情報取得
        /// </summary>
        public void Apply()
        {
            var networkPreference = new NetworkPreference(this.persistenceManager);
            networkPreference.Load();
            Logging.Instance.Log(VM5LoggingBase.Level.Info, "V5LiteHelper.WebProxyManager#Apply portalURI: {0}", this.portalURI);
            // The proxy host, port and credentials come from the normalized settings, while UseTCP
            // and UseProxySetting are read from the preference itself.
            var proxySettingFromCore = Proxy.GetNormalizedProxySettings(this.portalURI, networkPreference);

            bool useTcp = networkPreference.UseTCP;
            bool useWebProxy = networkPreference.UseProxySetting;
            string host = proxySettingFromCore.ProxyInfo.Host;
            string port = proxySettingFromCore.ProxyInfo.Port;
            // An enabled proxy that lacks either the host or the port is switched off, so neither
            // target receives a half-filled setting.
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(port))
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Info, "WebProxyManager Apply No Use Proxy. Host : {0}, Prot : {1}", proxySettingFromCore.ProxyInfo.Host, proxySettingFromCore.ProxyInfo.Port);
                useWebProxy = false;
            }

            bool useSystemProxy = proxySettingFromCore.UseSystemProxy;
            string userId = null;
            string password = null;
            ICredentials cred;
            // With password authentication, the same user and password feed both the
            // NetworkCredential for the AmplitudeManager and the plain strings for the native
            // library. Otherwise, the AmplitudeManager gets the process default credentials and
            // the native library gets empty strings.
            if (proxySettingFromCore.UsePasswordAuthentication)
            {
                cred = new NetworkCredential(proxySettingFromCore.UserId, proxySettingFromCore.Password);
                userId = proxySettingFromCore.UserId;
                password = proxySettingFromCore.Password;
            }
            else
            {
                cred = CredentialCache.DefaultCredentials;
                userId = string.Empty;
                password = string.Empty;
            }

            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "[mid]WebProxyManager.Apply()");
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "  useTcp : {0}", useTcp);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "  useWebProxy : {0}", useWebProxy);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "  secure : {0}  host : {1}  port : {2}", this.persistenceManager.GetUseWebProxySecure(), host, port);
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "  usePasswordAuth : {0}", this.persistenceManager.GetUsePasswordAuthentication());
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "  user : {0}", userId);
            // Only whether a password is present is logged, never its value.
            Logging.Instance.Log(VM5LoggingBase.Level.Debug, "  Password : {0}", !string.IsNullOrEmpty(password));

            if (this.libV5Lite != null)
            {
                // Applied regardless of the proxy choice, so the TCP preference reaches the native
                // library even when no proxy is used.
                this.libV5Lite.SetProxyForce(useTcp);

                if (useWebProxy)
                {
                    // A port that is non-empty but not a valid number reaches this call as 0
                    // through ParseUShort, paired with the host.
                    libV5Lite.SetProxySetting(host, ParseUShort(port), userId, password);
                }
                else
                {
                    // Empty strings and port 0 are the no-proxy form passed to the library.
                    libV5Lite.SetProxySetting(string.Empty, 0, string.Empty, string.Empty);
                }
            }

            if (this.amplitudeManager != null)
            {
                if (useWebProxy)
                {
                    this.amplitudeManager.SetProxySetting(true, host, ParseUShort(port), cred);
                }
                else
                {
                    // Without a proxy, the AmplitudeManager gets the disabled flag, an empty host,
                    // port 0 and null credentials.
                    this.amplitudeManager.SetProxySetting(false, string.Empty, 0, null);
                }
            }
        }

        /// <summary>
        /// IPortalDataContext.GetProxyPortForString と重複しているが、potal の実装を参照をしないようにするため
        /// </summary>
        /// <param name="portNumStr">ポート番号文字列</param>
        /// <returns>ポート番号</returns>
        private ushort ParseUShort(string portNumStr)
        {
            ushort port = 0;
            try
            {
                // Example: "8080" gives 8080, while "70000" overflows and "abc" fails to parse;
                // both failures are logged and give 0.
                port = ushort.Parse(portNumStr);
            }
            catch (Exception ex)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.Debug, "  GetProxyPortForString Parse Error {0}", ex);
            }

            return port;
        }
    }
}
