/*
 * Shared base for the web API clients. It turns the network preference into an HttpClient that
 * either connects directly or goes through an HTTP proxy. It records in LastProxySettings which
 * proxy settings the newest client was built with. ProxySettings and ProxyInfo are the immutable
 * values that Proxy.GetNormalizedProxySettings produces and BuildHttpClient consumes. An empty
 * host or port in ProxyInfo means no proxy is used.
 */
using System;
using System.Net;
using System.Net.Http;
using V5Lite.Preferences;

namespace V5LiteCommon.Network
{
    public abstract class AbstractWebAPI
    {
        protected VM5LoggingBase Logger { get; private set; }
        /// <summary>
        /// Null whenever the latest client connects directly. WebAPIBase2 compares it with freshly
        /// read settings to decide whether its client must be rebuilt.
        /// </summary>
        protected ProxySettings LastProxySettings { get; private set; }

        protected AbstractWebAPI(VM5LoggingBase logging)
        {
            this.Logger = logging;
        }

        /// <summary>
        /// HttpClient を生成します。
        /// </summary>
        /// <returns></returns>
        protected HttpClient BuildHttpClient(string destinationURI, NetworkPreference networkPreferene)
        {
            networkPreferene.Load();
            if (networkPreferene.UseProxySetting == true)
            {
                ProxySettings proxySettings = Proxy.GetNormalizedProxySettings(destinationURI, networkPreferene);

                string webProxyServer = string.Format("http://{0}:{1}", proxySettings.ProxyInfo.Host, proxySettings.ProxyInfo.Port);
                Logger.Log(VM5LoggingBase.Level.INFO, "WebAPIBase#BuildHttpClient use web proxy server : {0}", webProxyServer);
                HttpClientHandler clientHandler = new HttpClientHandler();
                // Turning proxy use on is not enough by itself. When the normalized host or port
                // is empty, for example because no system proxy applies to the destination, the
                // client connects directly and LastProxySettings is cleared.
                if (string.IsNullOrEmpty(proxySettings.ProxyInfo.Host) == true ||
                      string.IsNullOrEmpty(proxySettings.ProxyInfo.Port) == true)
                {
                    Logger.Log(VM5LoggingBase.Level.INFO, "BuildHttpClient No Use Proxy. Host : {0}, Prot : {1}",
                        proxySettings.ProxyInfo.Host,
                        proxySettings.ProxyInfo.Port);

                    this.LastProxySettings = null;
                    clientHandler.UseProxy = false;
                    return new HttpClient(clientHandler);
                }

                clientHandler.UseProxy = true;
                WebProxy proxy = new WebProxy(webProxyServer);
                if (proxySettings.UsePasswordAuthentication == true)
                {
                    proxy.Credentials = new NetworkCredential(proxySettings.UserId, proxySettings.Password);
                }
                else
                {
                    // With password authentication off, the proxy gets the default credentials of
                    // the current security context instead.
                    proxy.Credentials = CredentialCache.DefaultCredentials;
                }
                clientHandler.Proxy = proxy;
                this.LastProxySettings = proxySettings;

                return new HttpClient(clientHandler);
            }
            else
            {
                this.LastProxySettings = null;
                return new HttpClient(new HttpClientHandler() { UseProxy = false });
            }
        }
    }

    public class ProxySettings
    {
        public bool IsSecure { get; private set; }
        public bool UseSystemProxy { get; private set; }
        public ProxyInfo ProxyInfo { get; private set; }
        public bool UsePasswordAuthentication { get; private set; }
        public string UserId { get; private set; }
        public string Password { get; private set; }


        /// <summary>
        /// userId and password default to empty strings, so settings built without authentication
        /// still compare equal field by field, and nulls are rejected.
        /// </summary>
        public ProxySettings(
            bool isSecure,
            bool useSystemProxy,
            ProxyInfo proxyInfo,
            bool usePasswordAuth,
            string userId = "",
            string password = "")
        {
            if (proxyInfo == null)
            {
                throw new ArgumentNullException("proxyInfo is null.");
            }
            if (userId == null)
            {
                throw new ArgumentNullException("userId is null.");
            }
            if (password == null)
            {
                throw new ArgumentNullException("password is null.");
            }
            this.IsSecure = isSecure;
            this.UseSystemProxy = useSystemProxy;
            this.ProxyInfo = proxyInfo;
            this.UsePasswordAuthentication = usePasswordAuth;
            this.UserId = userId;
            this.Password = password;
        }
    }

    public class ProxyInfo
    {
        public string Host { get; private set; }
        /// <summary>
        /// Kept as a string exactly as configured; an empty host or port is treated as no proxy.
        /// </summary>
        public string Port { get; private set; }

        public ProxyInfo(string host, string port)
        {
            this.Host = host;
            this.Port = port;
        }
    }
}
