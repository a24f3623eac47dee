/*
 * Wraps the portal's meeting-start call. Start builds the query from the session, the room id and
 * the login type, and the base Call<T> deserializes the reply into StartResult, whose data carries
 * a token. The action URI is built lazily on first use, not in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using V5LiteCommon.Portal.API;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using V5Lite.Preferences;
using V5LiteCommon.Network;

/// <summary>
/// WebAPI Meetingへのアクセサ
/// </summary>
namespace V5LiteHelper.Portal.API
{
    // /api/v5lite/user/meeting/API
    public class Meeting : WebAPIBase2
    {
        private const string API_BASE_PATH = "api/v5lite/user/meeting/";
        private const string API_ACTION_START = "?action_start";

        private Uri apiBaseURI;
        private Uri actionStartURI;

        /// <summary>
        /// Built on first access and cached in the field afterwards; apiBaseURI is set in the
        /// constructor, so the property is usable from then on.
        /// </summary>
        public Uri ActionStartURI => actionStartURI ?? (actionStartURI = new Uri(apiBaseURI, API_ACTION_START));

        public Meeting(string rootURI, NetworkPreference networkPreference)
            : base(rootURI, networkPreference, Logging.Instance, 5000)
        {
            apiBaseURI = new Uri(new Uri(rootURI), API_BASE_PATH);
        }

        public enum NativeLoginType
        {
            FromRoomList,
            WithPinCode
        }

        /// <summary>
        /// FromRoomList adds is_native_login=1. WithPinCode adds is_native_login=1 and
        /// is_pincode_login=1. Any other enum value reaches the default branch and adds neither
        /// flag.
        /// </summary>
        public virtual async Task<StartResult> Start(string session, string roomId, NativeLoginType nativeLoginType, ulong timeout = 5000)
        {
            var queryKVList = new Dictionary<string, string>
                {
                    {"n2my_session", session},
                    {"room_id", roomId}
                };
            switch (nativeLoginType)
            {
                case NativeLoginType.FromRoomList:
                    queryKVList.Add("is_native_login", "1");
                    break;
                case NativeLoginType.WithPinCode:
                    queryKVList.Add("is_native_login", "1");
                    queryKVList.Add("is_pincode_login", "1");
                    break;
                default:
                    break;
            }

            // Goes through ActionStartURI, not the field, so the URI exists before the first call.
            return await Call<StartResult>(ActionStartURI, queryKVList, null, timeout);
        }

        public class StartResult : APIResult
        {
            public StartResultData data { get; set; }

            public class StartResultData
            {
                public string token { get; set; }
            }
        }
    }
}
