/*
 * A simple JSON-over-HTTP client. Call posts form-encoded parameters and Get sends them as a query
 * string; both deserialize the response body into the requested type. Each request builds a new
 * HttpClient through BuildHttpClient, so the proxy preference as it stands at that call is
 * applied. Network and JSON parsing exceptions are not caught here and reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using V5Lite.Preferences;
using System.Net.Cache;
using System.Threading.Tasks;
using System.Collections.Specialized;
using System.Web;

namespace V5LiteCommon.Network
{
    public class WebAPIBase : AbstractWebAPI
    {

        private Uri rootURI;
        /// <summary>
        /// Stored by the constructor and exposed to subclasses; Call and Get themselves use the URI
        /// they are given.
        /// </summary>
        protected Uri RootURI
        {
            get { return rootURI; }
        }

        protected NetworkPreference NetworkPreference { get; private set; }

        public WebAPIBase(string rootURI, NetworkPreference networkPreference, VM5LoggingBase logging)
            : base(logging)
        {
            if (string.IsNullOrWhiteSpace(rootURI) == true)
            {
                throw new ArgumentException("rootURI is null or empty or whitespace.");
            }
            if (networkPreference == null)
            {
                throw new ArgumentNullException("networkPreference is null.");
            }
            if (logging == null)
            {
                throw new ArgumentNullException("logging is null.");
            }
            // new Uri throws UriFormatException for a relative or malformed root, so construction
            // fails early.
            this.rootURI = new Uri(rootURI);
            this.NetworkPreference = networkPreference;
        }

        /// <summary>
        /// APIを実行し、実行結果を返却する。
        /// timeoutを指定しなければ、デフォルトタイムアウトは5秒となる。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="apiURI"></param>
        /// <param name="apiParameters"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public async Task<T> Call<T>(Uri apiURI, Dictionary<string, string> apiParameters, ulong timeout = 5000)
        {
            // POST送信用のコンテンツ
            FormUrlEncodedContent formContent = new FormUrlEncodedContent(apiParameters);

            // クライアント作成
            HttpClient httpClient = BuildHttpClient(apiURI.AbsoluteUri, NetworkPreference);
            // The default of 5000 means five seconds. Zero is rejected by HttpClient.Timeout,
            // which must be positive.
            httpClient.Timeout = TimeSpan.FromMilliseconds(timeout);

            // リクエスト送信
            HttpResponseMessage response = await httpClient.PostAsync(apiURI, formContent);

            // The body is read and deserialized whatever the HTTP status, so a response that is
            // not JSON surfaces as a JsonConvert exception.
            var responseContent = await response.Content.ReadAsStringAsync();
            this.Logger.Log(VM5LoggingBase.Level.INFO,
                "WebAPIBase#Call AbsoluteUri {0}",
                apiURI.AbsoluteUri);
            // Each parameter is logged with its value at INFO, after the request has completed.
            foreach (var kvp in apiParameters)
            {
                this.Logger.Log(VM5LoggingBase.Level.INFO, "{0}={1}", kvp.Key, kvp.Value);
            }
            this.Logger.Log(VM5LoggingBase.Level.INFO, 
                "WebAPIBase#Call {0} response: {1}",
                apiURI.AbsoluteUri,
                responseContent);

            return JsonConvert.DeserializeObject<T>(responseContent);
        }
        /// <summary>
        /// GET　で　API　を呼び出し結果を返却。
        /// </summary>
        /// <typeparam name="T">結果の型.</typeparam>
        /// <param name="apiURI">API URI.</param>
        /// <param name="queryParameter">QueryStringに指定するパラメータKey,Value</param>
        /// <param name="timeoutMilliseconds">Timeout[millisecond]、デフォルトは5秒</param>
        /// <returns></returns>
        public async Task<T> Get<T>(Uri apiURI, Dictionary<string, string> queryParameter, ulong timeoutMilliseconds = 5000)
        {
            // ParseQueryString on an empty string gives a collection whose ToString URL-encodes
            // keys and values; for example, {"id":"1","q":"a b"} becomes "id=1&q=a+b". A null
            // dictionary leaves the query empty.
            NameValueCollection q = System.Web.HttpUtility.ParseQueryString(string.Empty);

            if(queryParameter != null)
            {
                foreach(KeyValuePair<string,string> param in queryParameter)
                {
                    q.Add(param.Key, param.Value);
                }
            }

            // Setting Query replaces any query already on apiURI rather than adding to it.
            UriBuilder builder = new UriBuilder(apiURI.ToString())
            {
                Query = q.ToString()
            };
            string getURI = builder.ToString();

            HttpClient httpClient = BuildHttpClient(getURI, NetworkPreference);
            httpClient.Timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

            HttpResponseMessage response = await httpClient.GetAsync(getURI);
            
            var responseContent = await response.Content.ReadAsStringAsync();
            this.Logger.Log(VM5LoggingBase.Level.INFO,
                "WebAPIBase#Get URI: {0}",
                getURI);
            // Unlike Call, this logs the response body only at DEBUG.
            this.Logger.Log(VM5LoggingBase.Level.DEBUG,
                "WebAPIBase#Get response: {0}",
                responseContent);

            return JsonConvert.DeserializeObject<T>(responseContent);
        }

    }
}
