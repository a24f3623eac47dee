/*
 * Turns custom-scheme URI strings into info objects by reading named query parameters.
 * GetParameters parses the string as a Uri and returns its decoded query. Each public method
 * builds its result from those parameters and returns a default-constructed object when parsing
 * fails, except the terminate parser, which falls back to an empty app name.
 */
using System;
using System.Web;
using System.Collections.Specialized;
using V5Lite;
using V5LiteCommon;

namespace V5LiteHelper.CustomScheme
{
    public class Parser
    {
        /// カスタムスキームパラメータを変換し、ミーティングパラメータを取得する。
        public static JoinConferenceInfo
            ParseToJoinConferenceInfo(string customScheme)
        {
            NameValueCollection parameters =
                GetParameters(customScheme);

            if (parameters == null)
            {
                return new JoinConferenceInfo();
            }

            // A missing key leaves token or portalURI null, while entryMethod and
            // defaultDisplayName fall back to empty, and the password is always empty. Example:
            // ?token=abc&entryMethod=url gives token "abc", portalURI null, entryMethod "url".
            string token =
                parameters["token"];
            string portalURI =
                parameters["portalURI"];
            string entryMethod =
                parameters["entryMethod"] ?? string.Empty;
            string defaultDisplayName =
                parameters["defaultDisplayName"] ?? string.Empty;
            string confirmLock =
                string.Empty;
            return new JoinConferenceInfo(
                token: token,
                portalURI: portalURI,
                entryMethod: entryMethod,
                defaultDisplayName: defaultDisplayName,
                password: confirmLock);
        }

        public static StartCheckInfo
            ParseToStartCheckInfo(string customScheme)
        {
            NameValueCollection parameters =
                GetParameters(customScheme);

            if (parameters == null)
            {
                return new StartCheckInfo();
            }

            // Both values stay null when their keys are missing.
            string token =
                parameters["token"];
            string conferenceURI =
                parameters["conferenceURI"];
            return new StartCheckInfo(
                token: token,
                conferenceURI: conferenceURI);
        }

        public static TerminateAppInfo
            ParseToTerminateAppInfo(string customScheme)
        {
            string terminateApp = string.Empty;
            NameValueCollection parameters =
                GetParameters(customScheme);

            if (parameters != null)
            {
                terminateApp = parameters["terminateApp"] ?? string.Empty;
            }
            return new TerminateAppInfo(appName: terminateApp);
        }

        private static NameValueCollection
            GetParameters(string val)
        {
            Uri uri;
            try
            {
                 // A null, relative or malformed string throws here and yields null; a valid URI
                 // without a query gives an empty collection, so every lookup returns null.
                 uri = new Uri(val);
            }
            catch (Exception e)
            {
                Logging.Instance.Log(VM5LoggingBase.Level.WARN, "Parser#GetParameters invalid custom scheme string. error=[{0}], {1}", e, e.Message);
                return null;
            }
            // ParseQueryString URL-decodes the values, and a repeated key comes back from the
            // indexer as its values joined with commas.
            return HttpUtility.ParseQueryString(uri.Query);
        }
    }

}
