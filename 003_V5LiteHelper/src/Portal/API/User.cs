/*
 * Wraps the portal's user endpoints: login by account or PIN code, logout, and room list, detail
 * and status. The constructor resolves every action URI once against the root URI. Most methods
 * fill a query dictionary, optionally a post body, and let the base Call<T> deserialize the JSON
 * into the nested result classes. GetRoomStatus instead takes the untyped JSON root from Call and
 * builds its result by hand. That keeps the participants and reservations lists non-null when the
 * server sends another shape there. The session string returned by a login is what the other
 * methods take as n2my_session.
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

/// <summary>
/// WebAPI Userへのアクセサ
/// </summary>
namespace V5LiteHelper.Portal.API
{
    // /api/v5lite/user/API
    public class User : WebAPIBase2
    {
        private const string API_BASE_PATH = "api/v5lite/user/";

        /// <summary>
        /// Query-only references: resolved against apiBaseURI they keep the "user/" path and
        /// replace only the query.
        /// </summary>
        private const string API_ACTION_LOGIN_WITH_ACCOUNT = "?action_login_with_account";
        private const string API_ACTION_LOGIN_WITH_PIN_CODE = "?action_login_with_pincode";
        private const string API_ACTION_LOGOUT = "?action_logout";
        private const string API_ACTION_GET_ROOM_LIST = "?action_get_room_list";
        private const string API_ACTION_GET_ROOM_DETAIL = "?action_get_room_detail";
        private const string API_ACTION_GET_ROOM_STATUS = "?action_get_room_status";

        private Uri apiBaseURI;
        private Uri actionLoginWithAccountURI;
        private Uri actionLoginWithPinCode;
        private Uri actionLogoutURI;
        private Uri actionGetRoomListURI;
        private Uri actionGetRoomDetailURI;
        private Uri actionGetRoomStatusURI;

        /// <summary>
        /// maxTimeout goes to the base class, while each method still takes its own timeout
        /// argument, 5000 by default.
        /// </summary>
        public User(string rootURI, NetworkPreference networkPreference, uint maxTimeout = 5000)
            : base(rootURI, networkPreference, Logging.Instance, maxTimeout)
        {
            apiBaseURI = new Uri(new Uri(rootURI), API_BASE_PATH);
            actionLoginWithAccountURI = new Uri(apiBaseURI, API_ACTION_LOGIN_WITH_ACCOUNT);
            actionLoginWithPinCode = new Uri(apiBaseURI, API_ACTION_LOGIN_WITH_PIN_CODE);
            actionLogoutURI = new Uri(apiBaseURI, API_ACTION_LOGOUT);
            actionGetRoomListURI = new Uri(apiBaseURI, API_ACTION_GET_ROOM_LIST);
            actionGetRoomDetailURI = new Uri(apiBaseURI, API_ACTION_GET_ROOM_DETAIL);
            actionGetRoomStatusURI = new Uri(apiBaseURI, API_ACTION_GET_ROOM_STATUS);
        }

        /// <summary>
        /// The user id, locale and output format go in the query string. The api key and the
        /// password hash go in the post body, which keeps them out of the URL. "enc" declares the
        /// hash as sha1, so callers pass an already hashed password.
        /// </summary>
        public virtual async Task<LoginWithAccountResult> LoginWithAccount(string userId, string passwordHash, ulong timeout = 5000)
        {
            var queryKVList = new Dictionary<string, string>
                {
                    {"id", userId}
                    , {"lang", "ja"}
                    , {"country", "jp"}
                    , {"timezone", "9"}
                    , {"enc", "sha1"}
					, {"output_type", "json"}
                };

            var postDataKVList = new Dictionary<string, string>
                {
                    {"api_key", "YOUR_API_KEY"}
                    , {"pw", passwordHash}
                };

            return await Call<LoginWithAccountResult>(actionLoginWithAccountURI, queryKVList, postDataKVList, timeout);
        }

        /// <summary>
        /// Same query as account login without the id and enc keys; the PIN code travels in the
        /// post body as pin_cd.
        /// </summary>
        public virtual async Task<LoginWithPinCodeResult> LoginWithPinCode(string pinCode, ulong timeout = 5000)
        {
            var queryKVList = new Dictionary<string, string>
                {
                    {"lang", "ja"}
                    , {"country", "jp"}
                    , {"timezone", "9"}
					, {"output_type", "json"}
                };

            var postDataKVList = new Dictionary<string, string>
                {
                    {"api_key", "YOUR_API_KEY"}
                    , {"pin_cd", pinCode}
                };

            return await Call<LoginWithPinCodeResult>(actionLoginWithPinCode, queryKVList, postDataKVList, timeout);
        }

        public virtual async Task<LogoutResult> Logout(string session, ulong timeout = 5000)
        {
            var queryKVList = new Dictionary<string, string>
                {
                    {"n2my_session", session}
					, {"output_type", "json"}
                };

            // No post data is sent; the session in the query is the only input.
            return await Call<LogoutResult>(actionLogoutURI, queryKVList, null, timeout);
        }

        public virtual async Task<GetRoomListResult> GetRoomList(string session, ulong timeout = 5000, CancellationToken? cancellationToken = null)
        {
            var queryKVList = new Dictionary<string, string>
                {
                    {"n2my_session", session}
					, {"output_type", "json"}
                };

            // The cancellation token is forwarded positionally as Call's fifth argument.
            return await Call<GetRoomListResult>(actionGetRoomListURI, queryKVList, null, timeout, cancellationToken);
        }

        public virtual async Task<GetRoomDetailResult> GetRoomDetail(string session, string roomId, ulong timeout = 5000)
        {
            var queryKVList = new Dictionary<string, string>
                {
                    {"n2my_session", session},
                    {"room_id", roomId}
					, {"output_type", "json"}
                };

            return await Call<GetRoomDetailResult>(actionGetRoomDetailURI, queryKVList, null, timeout);
        }

        /// <summary>
        /// The room ids are joined with commas into a single room_id value, so {"10", "20"} is sent
        /// as "10,20". The untyped Call overload returns the parsed JSON root, which is mapped
        /// field by field below.
        /// </summary>
        public virtual async Task<GetRoomStatusResult> GetRoomStatus(string session, string[] roomId, ulong timeout = 5000, CancellationToken? cancellationToken = null)
        {
            var queryKVList = new Dictionary<string, string>
                {
                    {"n2my_session", session},
                    {"room_id", string.Join(",", roomId)},
                    {"include_extention_status", "1"}
					, {"output_type", "json"}
                };

            var rootObj = await Call(actionGetRoomStatusURI, queryKVList, null, timeout, cancellationToken);

            var result = new GetRoomStatusResult();
            // Read directly from the root, so the response is expected to carry a numeric
            // "status".
            result.status = rootObj["status"].Value<int>();
            result.data = new GetRoomStatusResult.GetRoomStatusResultData();
            // room_status starts as an empty list, so a reply without "data" or "room_status"
            // still yields a usable, empty result.
            result.data.room_status = new List<GetRoomStatusResult.GetRoomStatusResultRoomStatus>();

            if (rootObj["data"] != null && rootObj["data"]["room_status"] != null)
            {
                // Each child of room_status becomes one entry, in response order; these scalar
                // fields are expected on every entry.
                foreach (var jo in rootObj["data"]["room_status"].Children())
                {
                    var rs = new GetRoomStatusResult.GetRoomStatusResultRoomStatus();
                    rs.room_id = jo["room_id"].Value<string>();
                    rs.meeting_id = jo["meeting_id"].Value<string>();
                    rs.pin_cd = jo["pin_cd"].Value<string>();
                    rs.status = jo["status"].Value<int>();
                    rs.pcount = jo["pcount"].Value<int>();
                    rs.room_id = jo["room_id"].Value<string>();
                    // participants is deserialized only when it is a JSON object. Any other shape,
                    // such as an array or an empty string, gets an empty participant list, so
                    // callers can iterate without null checks.
                    if (jo["participants"].Type == JTokenType.Object)
                    {
                        var participants = jo["participants"].ToObject<GetRoomStatusResult.GetRoomStatusResultParticipants>();
                        rs.participants = participants;
                    }
                    else
                    {
                        rs.participants = new GetRoomStatusResult.GetRoomStatusResultParticipants();
                        rs.participants.participant = new List<GetRoomStatusResult.GetRoomStatusResultParticipant>();
                    }
                    // Only a JSON object is deserialized; any other shape yields an empty
                    // reservation list, as for participants.
                    if (jo["reservations"].Type == JTokenType.Object)
                    {
                        rs.reservations = jo["reservations"].ToObject<GetRoomStatusResult.GetRoomStatusResultReservations>();
                    }
                    else
                    {
                        rs.reservations = new GetRoomStatusResult.GetRoomStatusResultReservations();
                        rs.reservations.reservation = new List<GetRoomStatusResult.GetRoomStatusResultReservation>();
                    }

                    // Only entries that got through every field read are added. A failing read
                    // stops the method with an exception, not a partial list.
                    result.data.room_status.Add(rs);
                }
            }

            return result;
        }

        /// <summary>
        /// data.session is the value later sent as n2my_session. user_info and member_info come
        /// from nested JSON objects of the same names.
        /// </summary>
        public class LoginWithAccountResult : APIResult
        {
            public LoginWithAccountResultData data { get; set; }

            public class LoginWithAccountResultData
            {
                public string type { get; set; }
                public string session { get; set; }
                public LoginWithAccountResultUserInfo user_info { get; set; }
                public LoginWithAccountResultMemberInfo member_info { get; set; }

                public class LoginWithAccountResultUserInfo
                {
                    public string user_id { get; set; }
                }

                public class LoginWithAccountResultMemberInfo
                {
                    public string member_id { get; set; }
                    public string member_name { get; set; }
                }
            }
        }

        /// <summary>
        /// A PIN login returns the room and meeting directly along with the session.
        /// </summary>
        public class LoginWithPinCodeResult : APIResult
        {
            public LoginWithPinCodeResultData data { get; set; }

            public class LoginWithPinCodeResultData
            {
                public string session { get; set; }
                public string room_id { get; set; }
                public string meeting_id { get; set; }
            }
        }

        /// <summary>
        /// Adds no fields of its own, so only what APIResult declares is read from a logout reply.
        /// </summary>
        public class LogoutResult : APIResult
        {

        }

        /// <summary>
        /// The nesting mirrors the JSON path data.rooms.room[].room_info; max_seat is kept as a
        /// string, as it arrives.
        /// </summary>
        public class GetRoomListResult : APIResult
        {
            public GetRoomListResultData data { get; set; }

            public class GetRoomListResultData
            {
                public GetRoomListResultRooms rooms { get; set; }
            }

            public class GetRoomListResultRooms
            {
                public List<GetRoomListResultRoom> room { get; set; }
            }

            public class GetRoomListResultRoom
            {
                public GetRoomListResultRoomInfo room_info { get; set; }
            }

            public class GetRoomListResultRoomInfo
            {
                public string room_id { get; set; }
                public string max_seat { get; set; }
                public string room_name { get; set; }
            }
        }

        public class GetRoomDetailResult : APIResult
        {
            public GetRoomDetailResultData data { get; set; }

            public class GetRoomDetailResultData
            {
                public GetRoomDetailResultRoomInfo room_info { get; set; }
                public GetRoomDetailResultOptions options { get; set; }
            }

            public class GetRoomDetailResultRoomInfo
            {
                public string room_id { get; set; }
                public string max_seat { get; set; }
                public string room_name { get; set; }
            }

            /// <summary>
            /// Nullable ints stay null when the reply omits a key, which keeps an absent option
            /// apart from an explicit value.
            /// </summary>
            public class GetRoomDetailResultOptions
            {
                public int? desktop_share { get; set; }
                public int? whiteboard { get; set; }
                public int? telephone { get; set; }
            }
        }

        /// <summary>
        /// Filled by hand in GetRoomStatus rather than by deserialization. Only the participants
        /// and reservations sub-objects go through ToObject.
        /// </summary>
        public class GetRoomStatusResult : APIResult
        {
            public GetRoomStatusResultData data { get; set; }

            public class GetRoomStatusResultData
            {
                public List<GetRoomStatusResultRoomStatus> room_status { get; set; }
            }

            public class GetRoomStatusResultRoomStatus
            {
                public string room_id { get; set; }
                public string meeting_id { get; set; }
                public string pin_cd { get; set; }
                public int status { get; set; }
                public int pcount { get; set; }
                public GetRoomStatusResultParticipants participants { get; set; }
                public GetRoomStatusResultReservations reservations { get; set; }
            }

            public class GetRoomStatusResultParticipants
            {
                public List<GetRoomStatusResultParticipant> participant { get; set; }
            }

            public class GetRoomStatusResultParticipant
            {
                public string participant_name { get; set; }
            }

            public class GetRoomStatusResultReservations
            {
                public List<GetRoomStatusResultReservation> reservation { get; set; }
            }

            /// <summary>
            /// The reservation start and end dates are numeric (long), while status here is a
            /// string, unlike the int status of a room.
            /// </summary>
            public class GetRoomStatusResultReservation
            {
                public string reservation_session { get; set; }
                public string meeting_id { get; set; }
                public string reservation_name { get; set; }
                public string status { get; set; }
                public long reservation_start_date { get; set; }
                public long reservation_end_date { get; set; }
            }
        }
    }
}
