/*
 * Sends connection status reports to the portal. Each NoticeStatus overload builds a form
 * dictionary and logs a summary. The form holds the OS name and version, the executing assembly's
 * file version, a fixed osType, the event type, an error number and a client UUID. It then passes
 * the form to the base Call method at the lazily built notice URI. The second overload also sends
 * a token, the error's status and description, and a caller-chosen connection-checker flag. For a
 * fixed set of reason codes it sends nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using V5Lite.Preferences;
using V5LiteCommon;
using V5LiteCommon.Network;

namespace V5Lite.Portal.API
{
	public class Client : WebAPIBase
	{
		public class NoticeStatusResult : V5LiteCommon.Portal.API.APIResult
		{
			public class PinLoginResultData
			{
				public string status
				{
					get;
					set;
				}

				public string description
				{
					get;
					set;
				}
			}

			public PinLoginResultData data
			{
				get;
				set;
			}
		}

		private const string API_ACTION_NOTICE_STATUS = "?action_NoticeStatus";

		private Uri apiBaseURI;

		private Uri actionNoticeStatus;

		/// <summary>
		/// Built on first use and then cached. Resolving a query-only reference against RootURI
		/// keeps RootURI's path and replaces only its query, so a root ending in /portal/ becomes
		/// /portal/?action_NoticeStatus.
		/// </summary>
		private Uri ActionNoticeStatus => actionNoticeStatus ?? (actionNoticeStatus = new Uri(apiBaseURI, "?action_NoticeStatus"));

		public Client(string rootURI, NetworkPreference networkPreference)
			: base(rootURI, networkPreference, Logging.Instance)
		{
			// Notices go to the root itself, unlike Meeting, which resolves a path under the root
			// first.
			apiBaseURI = base.RootURI;
		}

		/// <summary>
		/// The reason string goes out unchanged as errorNumber, and is_connection_checker is always
		/// sent as "1". Both overloads read the assembly file version again on every call.
		/// </summary>
		public Task<NoticeStatusResult> NoticeStatus(string eventType, string reason, string uuid)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>
			{
				{
					"osName",
					Environment.OSVersion.VersionString
				},
				{
					"osVersion",
					Environment.OSVersion.Version.ToString()
				},
				{
					"appVersion",
					FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion
				},
				{
					"eventType",
					eventType
				},
				{
					"osType",
					701.ToString()
				},
				{
					"errorNumber",
					reason
				},
				{
					"client_uuid",
					uuid
				},
				{
					"is_connection_checker",
					1.ToString()
				}
			};
			Logging.Instance.Log(VM5LoggingBase.Level.I, "Client NoticeStatus Type : {0}, Error : {1}, UUID : {2}", eventType, reason, uuid);
			return Call<NoticeStatusResult>(ActionNoticeStatus, dictionary, 5000uL);
		}

		public Task<NoticeStatusResult> NoticeStatus(string token, string eventType, V5ErrorInfoCli error, string uuid, bool isConnectionChecker)
		{
			// For these six reason codes no request is made and null is returned in place of a
			// Task, so callers must check for null before awaiting the result.
			if ((int)error.reason == 600000 || (int)error.reason == 130400 || (int)error.reason == 200 || (int)error.reason == 604 || (int)error.reason == 130700 || (int)error.reason == 130600)
			{
				Logging.Instance.Log(VM5LoggingBase.Level.I, "Client NoticeStatus No Error : {0}", error.reason);
				return null;
			}
			Dictionary<string, string> dictionary = new Dictionary<string, string>
			{
				{
					"token",
					token
				},
				{
					"osName",
					Environment.OSVersion.VersionString
				},
				{
					"osVersion",
					Environment.OSVersion.Version.ToString()
				},
				{
					"appVersion",
					FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion
				},
				{
					"eventType",
					eventType
				},
				{
					"osType",
					701.ToString()
				},
				{
					"errorNumber",
					((int)error.reason).ToString()
				},
				{
					"additional",
					error.status
				},
				{
					"description",
					error.description
				},
				{
					"client_uuid",
					uuid
				},
				{
					"is_connection_checker",
					isConnectionChecker ? 1.ToString() : 0.ToString()
				}
			};
			// The log shows error.reason through ToString, while the form above carries its int
			// cast.
			Logging.Instance.Log(VM5LoggingBase.Level.I, "Client NoticeStatus Type : {0}, Error : {1}, Status : {2}, Description : {3}, UUID : {4}", eventType, error.reason.ToString(), error.status, error.description, uuid);
			return Call<NoticeStatusResult>(ActionNoticeStatus, dictionary, 5000uL);
		}
	}
}
