/*
 * Starts a meeting in a room through the portal's user meeting API. The constructor resolves the
 * meeting base path under the root. Start then posts the inherited session together with the room
 * id to the action_start query on that base, and returns the result from Call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using V5Lite.Preferences;

namespace V5Lite.Portal.API
{
	public class Meeting : SessionAPIBase
	{
		public class StartResult : V5LiteCommon.Portal.API.APIResult
		{
			public class StartResultData
			{
				public string token
				{
					get;
					set;
				}
			}

			public StartResultData data
			{
				get;
				set;
			}
		}

		private const string API_BASE_PATH = "api/v5lite/user/meeting/";

		private const string API_ACTION_START = "?action_start";

		private Uri apiBaseURI;

		private Uri actionStartURI;

		/// <summary>
		/// Cached after first use; the query-only reference keeps the meeting path, so requests go
		/// to .../api/v5lite/user/meeting/?action_start.
		/// </summary>
		public Uri ActionStartURI => actionStartURI ?? (actionStartURI = new Uri(apiBaseURI, "?action_start"));

		public Meeting(string rootURI, string session, NetworkPreference networkPreference)
			: base(rootURI, session, networkPreference)
		{
			// Resolved relative to RootURI, so a root without a trailing slash loses its last path
			// segment here.
			apiBaseURI = new Uri(base.RootURI, "api/v5lite/user/meeting/");
		}

		public async Task<StartResult> Start(string roomId)
		{
			Dictionary<string, string> data = new Dictionary<string, string>
			{
				{
					"n2my_session",
					base.Session
				},
				{
					"room_id",
					roomId
				}
			};
			return await Call<StartResult>(ActionStartURI, data, 5000uL);
		}
	}
}
