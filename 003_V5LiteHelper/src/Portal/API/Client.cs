/*
 * Wraps two portal calls, the connection check and the token regeneration, on top of WebAPIBase2.
 * Endpoint URIs are built once in the constructor from the root URI. Each method puts its
 * arguments in the query dictionary, sends no post data, and hands deserialization to the base
 * Call<T> with the given timeout.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using V5LiteCommon.Portal.API;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using V5Lite.Preferences;
using V5LiteCommon.Network;

namespace V5LiteHelper.Portal.API
{
    // /api/v5lite/client/API
    public class Client : WebAPIBase2
    {
        private const string API_BASE_PATH = "api/v5lite/client/";
        private const string API_ACTION_CONNECTION_CHECKER = "?action_connection_checker";
        private const string API_ACTION_REGENERATE_TOKEN = "?action_regenerate_token";

        private Uri apiBaseURI;
        private Uri actionConnectionCheckerURI;
        private Uri actionRegenerateTokenURI;

        public Client(string rootURI, NetworkPreference networkPreference)
            : base(rootURI, networkPreference, Logging.Instance, 5000)
        {
            // Standard Uri resolution drops the last path segment of a root that lacks a trailing
            // slash. The root's path should therefore end in "/".
            apiBaseURI = new Uri(new Uri(rootURI), API_BASE_PATH);
            actionConnectionCheckerURI = new Uri(apiBaseURI, API_ACTION_CONNECTION_CHECKER);
            actionRegenerateTokenURI = new Uri(apiBaseURI, API_ACTION_REGENERATE_TOKEN);
        }

        /// <summary>
        /// Sends the client UUID as the client_uuid query value, with null post data.
        /// </summary>
        public virtual async Task<ConnectionCheckResult> ConnectionCheck(string uuid, ulong timeout = 5000)
        {
            var queryKVList = new Dictionary<string, string>
                {
                    {"client_uuid", uuid}
                };
            return await Call<ConnectionCheckResult>(actionConnectionCheckerURI, queryKVList, null, timeout);
        }

        public virtual async Task<RegenerateTokenResult> RegenerateToken(string sessionToken, ulong timeout = 5000, CancellationToken? cancellationToken = null)
        {
            var queryKVList = new Dictionary<string, string>
                {
                    {"token", sessionToken}
                };
            // The cancellation token is passed by name because it follows other optional
            // parameters of Call.
            return await Call<RegenerateTokenResult>(actionRegenerateTokenURI, queryKVList, null, timeout, cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Property names mirror the JSON keys of the response so that it deserializes directly.
        /// detail holds the status and description nested under "detail".
        /// </summary>
        public class ConnectionCheckResult: APIResult
        {
            public string result { get; set; }

            public ConnectionCheckResultDetail detail { get; set; }

            public string token { get; set; }
            public string un { get; set; }
            public string pw { get; set; }
            public string portalAddress { get; set; }
            public string conferenceAddress { get; set; }
            public string conferenceID { get; set; }
            public string faqAddress { get; set; }

            public class ConnectionCheckResultDetail
            {
                public string status { get; set; }
                public string description { get; set; }
            }
        }

        /// <summary>
        /// Unlike the other result types, this one does not derive from APIResult, so it exposes
        /// only the fields declared here.
        /// </summary>
        public class RegenerateTokenResult
        {
            public string result { get; set; }

            public Detail detail { get; set; }

            public string token { get; set; }

            public class Detail
            {
                public string status { get; set; }
                public string description { get; set; }
            }
        }
    }
}
