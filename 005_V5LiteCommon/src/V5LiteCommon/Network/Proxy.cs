/*
 * Works out which proxy host and port to use for a destination, taken either from the operating
 * system's proxy configuration or from the values stored in the network preference. It bundles
 * them with the authentication choice into a ProxySettings. An empty host and port are returned
 * whenever no system proxy applies or it cannot be determined.
 */
using System;
using System.Net;
using System.Net.Http;
using V5Lite.Preferences;

namespace V5LiteCommon.Network
{
    public class Proxy
    {
        /// <summary>
        /// システムのプロキシ設定から取得された設定を返却する。
        /// プロキシが取得できない場合は、Host、Port ともに空文字の設定を返却する。
        /// </summary>
        /// <returns></returns>
        public static ProxyInfo GetSystemSetting(string destinationURI)
        {
            string toHost = destinationURI; // ここが空だと、 WebRequest.GetSystemWebProxy().GetProxy(new Uri(destinationURI)); で例外が発生するので....
            if(string.IsNullOrEmpty(toHost))
            {
                toHost = "https://conference.example";    // ひとまず決め打ちで本番Httpsサーバを指定して回避
            }
            Uri destinationUri;
            Uri proxyUri = null;
            if(Uri.TryCreate(toHost, UriKind.Absolute, out destinationUri) == true)
            {
                try
                {
                    // GetProxy hands back the destination itself when no proxy is used for it, and
                    // the comparison below relies on that. A destination that is not an absolute
                    // URI skips this lookup and leaves proxyUri null.
                    proxyUri = WebRequest.GetSystemWebProxy().GetProxy(destinationUri);      // これはSystemのproxy setting.
                }
                catch(FormatException)
                {
                    proxyUri = null;
                }
            }
            if(proxyUri == null || proxyUri.OriginalString == toHost)
            {
                // should be string.Empty in each member about these situations
                // https://msdn.microsoft.com/ja-jp/library/system.net.webrequest.getsystemwebproxy(v=vs.110).aspx
                return new ProxyInfo(string.Empty, string.Empty);
            }
            else
            {
                // For example, a system proxy at port 8080 yields its host name and the port
                // string "8080".
                return new ProxyInfo(proxyUri.Host, proxyUri.Port.ToString());
            }
        }

        /// <summary>
        /// 環境設定から取得された設定を、systemの場合はシステム設定から取得された値を、
        /// そうでない場合は、プロパティからの値を返却する。
        /// </summary>
        /// <returns></returns>
        public static ProxySettings GetNormalizedProxySettings(string destinationURI, NetworkPreference networkPreference)
        {
            if (networkPreference == null)
            {
                throw new ArgumentNullException("networkPreference is null.");
            }


            bool isSecure = false; // NetworkPreferenceには、無し。
            bool useSystemProxy = networkPreference.UseSystemProxy;
            ProxyInfo proxyInfo;
            if (useSystemProxy == true)
            {
                proxyInfo = GetSystemSetting(destinationURI);
            }
            else
            {
                // Manual values are copied as stored without checks; empty values here make
                // BuildHttpClient connect directly.
                proxyInfo = new ProxyInfo(networkPreference.ServerName, networkPreference.PortNumber);
            }
            bool usePasswordAuth = networkPreference.UsePasswordAuthentication;
            // Without password authentication, the name and password from the preference are not
            // carried over, and the empty defaults are used.
            if (usePasswordAuth == true)
            {
                return new ProxySettings(
                    isSecure,
                    useSystemProxy,
                    proxyInfo,
                    usePasswordAuth,
                    networkPreference.UserName,
                    networkPreference.Password);
            }
            else
            {
                return new ProxySettings(
                    isSecure,
                    useSystemProxy,
                    proxyInfo,
                    usePasswordAuth);
            }
        }
    }

}
