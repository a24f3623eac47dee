/*
 * Keeps one HttpClient per instance and lets only one request use it at a time through a
 * semaphore, so the client can be swapped when the proxy settings change. Before each POST, it
 * reloads the network preference and rebuilds the client if the normalized proxy settings differ
 * from those the client was built with. It then sends form-encoded parameters with a timeout
 * capped by MaxTimeout. Communication failures come back as WebAPICommunicationException and
 * unparsable responses as WebAPIResponseParseException. Values in apiParametersWithoutLogging are
 * sent but logged by key only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using V5Lite.Preferences;

namespace V5LiteCommon.Network
{
    /// <summary>
    /// WebAPIの実行を行うための基底クラス。
    /// </summary>
    public class WebAPIBase2 : AbstractWebAPI
    {
        private NetworkPreference networkPreference;
        private HttpClient HttpClient { get; set; }
        /// <summary>
        /// Created with a count of one, so it acts as a lock that async callers can await. It
        /// guards both the client swap and the request that uses the client.
        /// </summary>
        private SemaphoreSlim HttpClientSemaphore { get; set; }
        /// <summary>
        /// Upper bound in milliseconds for every request: it is both the client Timeout and the cap
        /// on the per-call timeout.
        /// </summary>
        private uint MaxTimeout { get; set; }

        public WebAPIBase2(string rootURI, NetworkPreference networkPreference, VM5LoggingBase logging, uint maxTimeout = 5000)
            : base(logging)
        {
            if (networkPreference == null)
            {
                throw new ArgumentNullException("networkPreference is null.");
            }
            if (logging == null)
            {
                throw new ArgumentNullException("logging is null.");
            }

            this.MaxTimeout = maxTimeout;
            this.networkPreference = networkPreference;

            this.HttpClientSemaphore = new SemaphoreSlim(1, 1);
            // The first client is built for rootURI and sets LastProxySettings, which the first
            // rebuild check compares against.
            this.HttpClient = BuildHttpClient(rootURI, this.networkPreference);
            this.HttpClient.Timeout = TimeSpan.FromMilliseconds(this.MaxTimeout);
        }

        private void RebuildHttpClientIfNecessary(string destinationURI)
        {
            this.networkPreference.Load();

            // Proxy use is off and the current client already connects directly, so nothing needs
            // rebuilding.
            if (this.networkPreference.UseProxySetting == false &&
                this.LastProxySettings == null)
            {
                return;
            }
            ProxySettings currentNormalizedSettings =
                Proxy.GetNormalizedProxySettings(destinationURI, this.networkPreference);
            if (string.IsNullOrEmpty(currentNormalizedSettings.ProxyInfo.Host) == true ||
                string.IsNullOrEmpty(currentNormalizedSettings.ProxyInfo.Port) == true)
            {
                // これはつまり、Proxy設定の検出に失敗したか、プロキシサーバを使用しない場合の処理
                // このとき、LastProxySettings がnullだった場合は、更新などの必要はないのでそのまま返却。
                if (this.LastProxySettings == null)
                {
                    return;
                }
            }

            // A rebuild happens on any difference in host, port, authentication flag, user or
            // password. It also happens when going from a direct client to settings with a usable
            // proxy. IsSecure and UseSystemProxy are not compared.
            if (this.LastProxySettings == null ||
                currentNormalizedSettings.ProxyInfo.Host != this.LastProxySettings.ProxyInfo.Host ||
                currentNormalizedSettings.ProxyInfo.Port != this.LastProxySettings.ProxyInfo.Port ||
                currentNormalizedSettings.UsePasswordAuthentication != this.LastProxySettings.UsePasswordAuthentication ||
                currentNormalizedSettings.UserId != this.LastProxySettings.UserId ||
                currentNormalizedSettings.Password != this.LastProxySettings.Password)
            {
                this.Logger.Log(VM5LoggingBase.Level.INFO, "WebAPIBase2#RebuildHttpClientIfNecessary Proxy settings changed");
                // Disposing here is only sound because the semaphore keeps every other request off
                // this client. The old client is kept until the new one is built, so a proxy that
                // cannot be built leaves the working client in place.
                var oldHttpClient = this.HttpClient;
                // BuildHttpClient also updates LastProxySettings, so the next check compares
                // against the settings of this new client.
                this.HttpClient = BuildHttpClient(destinationURI, this.networkPreference);
                oldHttpClient.Dispose();
                // A newly built client has the default timeout, so MaxTimeout has to be applied
                // again.
                this.HttpClient.Timeout = TimeSpan.FromMilliseconds(this.MaxTimeout);
            }
        }

        private async Task<string> PostAsync(Uri apiURI, Dictionary<string, string> apiParameters, Dictionary<string, string> apiParametersWithoutLogging, ulong timeout, CancellationToken? cancellationToken)
        {
            try
            {
                // HttpClientにアクセスできるスレッドを1つに制限する
                await this.HttpClientSemaphore.WaitAsync();
                String responseContent;
                // The wait sits outside this try, so the Release in the finally runs only after a
                // wait that succeeded.
                try
                {
                    RebuildHttpClientIfNecessary(apiURI.AbsoluteUri);  // 必要なら HttpClient を再生成する。
                    IEnumerable<KeyValuePair<string, string>> concatedAPIParameters;
                    if (apiParametersWithoutLogging != null)
                    {
                        // Both sets go into one form body, and a key present in both is sent
                        // twice, once from each dictionary.
                        concatedAPIParameters = apiParameters.Concat(apiParametersWithoutLogging);
                    }
                    else
                    {
                        concatedAPIParameters = apiParameters;
                    }

                    // POST送信用のコンテンツ
                    FormUrlEncodedContent formContent = new FormUrlEncodedContent(concatedAPIParameters);

                    CancellationTokenSource cancellationTokenSource;
                    CancellationTokenSource timeoutTokenSource = new CancellationTokenSource();
                    // The effective timeout is the smaller of MaxTimeout and the caller's value.
                    // For example, MaxTimeout 5000 with timeout 10000 gives 5000 ms, and with
                    // timeout 2000 gives 2000 ms.
                    timeoutTokenSource.CancelAfter((int)Math.Min(MaxTimeout, timeout));
                    if (cancellationToken != null)
                    {
                        // The linked source cancels when either the timeout elapses or the
                        // caller's token is cancelled.
                        cancellationTokenSource =
                        CancellationTokenSource.CreateLinkedTokenSource(timeoutTokenSource.Token, cancellationToken.Value);
                    }
                    else
                    {
                        cancellationTokenSource = timeoutTokenSource;
                    }

                    // POST送信
                    var response = await HttpClient.PostAsync(apiURI, formContent, cancellationTokenSource.Token);
                    // Responseのデータ読み込み
                    responseContent = await response.Content.ReadAsStringAsync();
                }
                finally
                {
                    // Released before logging, so the next request can start while this one's
                    // results are being written to the log.
                    this.HttpClientSemaphore.Release();
                }

                Logger.Log(VM5LoggingBase.Level.INFO, "WebAPIBase2#PostAsync AbsoluteUri {0}", apiURI.AbsoluteUri);
                foreach (KeyValuePair<string, string> apiParam in apiParameters)
                {
                    Logger.Log(VM5LoggingBase.Level.INFO, "{0}={1}", apiParam.Key, apiParam.Value);
                }
                if (apiParametersWithoutLogging != null)
                {
                    foreach (KeyValuePair<string, string> apiParam in apiParametersWithoutLogging)
                    {
                        Logger.Log(VM5LoggingBase.Level.INFO, "{0}=(NO LOGGING)", apiParam.Key);
                    }
                    // Whenever a no-logging dictionary is given, even an empty one, the response
                    // body is left out of the log as well.
                    Logger.Log(VM5LoggingBase.Level.INFO, "WebAPIBase2#PostAsync {0} response: (NO LOGGING)", apiURI.AbsoluteUri);
                }
                else
                {
                    Logger.Log(VM5LoggingBase.Level.INFO, "WebAPIBase2#PostAsync {0} response: {1}", apiURI.AbsoluteUri, responseContent);
                }

                return responseContent;
            }
            catch (Exception e)
            {
                Logger.Log(VM5LoggingBase.Level.ERROR, "WebAPIBase2#PostAsync caught an exception");
                Logger.Log(VM5LoggingBase.Level.ERROR, e.ToString());
                // Every failure in this method is wrapped here, including a timeout or a caller
                // cancellation, which HttpClient reports as a cancellation exception, so callers
                // see only WebAPICommunicationException. The HTTP status is not checked, so an
                // error response with a body is returned like a success.
                throw new WebAPICommunicationException("WebAPIBase2.PostAsync() caught an exception.", e);
            }
        }

        /// <summary>
        /// APIを実行し、実行結果を返却する。
        /// APIのデフォルトタイムアウトは5秒である。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="apiURI"></param>
        /// <param name="apiParameters"></param>
        /// <param name="apiParametersWithoutLogging"></param>
        /// <param name="timeout"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<T> Call<T>(Uri apiURI, Dictionary<string, string> apiParameters, Dictionary<string, string> apiParametersWithoutLogging, ulong timeout = 5000, CancellationToken? cancellationToken = null)
        {
            string responseContent = await this.PostAsync(apiURI, apiParameters, apiParametersWithoutLogging, timeout, cancellationToken);
            try
            {
                // A response that arrived but does not fit T becomes WebAPIResponseParseException,
                // which keeps it apart from communication failures.
                return JsonConvert.DeserializeObject<T>(responseContent);
            }
            catch (Exception e)
            {
                Logger.Log(VM5LoggingBase.Level.ERROR, "WebAPIBase2.Call() : JsonConvert.DeserializeObject<T>() threw an exception");
                Logger.Log(VM5LoggingBase.Level.ERROR, e.ToString());
                throw new WebAPIResponseParseException("WebAPIBase2.Call() : JsonConvert.DeserializeObject<T>() threw an exception.", e);
            }
        }

        /// <summary>
        /// APIを実行し、実行結果を返却する。
        /// APIのデフォルトタイムアウトは5秒である。
        /// </summary>
        /// <param name="apiURI"></param>
        /// <param name="apiParameters"></param>
        /// <param name="timeout"></param>
        /// <param name="apiParametersWithoutLogging"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<JObject> Call(Uri apiURI, Dictionary<string, string> apiParameters, Dictionary<string, string> apiParametersWithoutLogging = null, ulong timeout = 5000, CancellationToken? cancellationToken = null)
        {
            // Unlike the generic overload, apiParametersWithoutLogging is optional here.
            string responseContent = await this.PostAsync(apiURI, apiParameters, apiParametersWithoutLogging, timeout, cancellationToken);
            try
            {
                // JObject.Parse accepts only a JSON object at the top level, so an array or a
                // plain value in the response also ends up as a parse exception.
                return JObject.Parse(responseContent);
            }
            catch (Exception e)
            {
                Logger.Log(VM5LoggingBase.Level.ERROR, "WebAPIBase2.Call() : JObject.Parse() threw an exception");
                Logger.Log(VM5LoggingBase.Level.ERROR, e.ToString());
                throw new WebAPIResponseParseException("WebAPIBase2.Call() : JObject.Parse() threw an exception.", e);
            }
        }
    }
}
