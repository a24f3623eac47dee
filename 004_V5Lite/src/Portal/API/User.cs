using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using V5LiteCommon.Network;
using V5LiteCommon.Portal.API;
using V5Lite.Preferences;

namespace V5Lite.Portal.API
{
	/// <summary>
	/// Client for the user endpoints under api/v5lite/user/, resolved against the root URI held by
	/// WebAPIBase.
	/// </summary>
	public class User : WebAPIBase
	{
		private const string API_BASE_PATH = @"api/v5lite/user/";
		private const string API_ACTION_PIN_LOGIN = @"?action_pin_login";

		private Uri apiBaseURI;
		private Uri actionPinLoginURI;
		/// <summary>
		/// pin_login 呼び出し用のURI取得
		/// </summary>
		private Uri ActionPinLoginURI
		{
			get
			{
				if (this.actionPinLoginURI == null)
				{
					// Built on first use and cached. Uri(base, relative) keeps the base path only
					// up to its last slash, so API_BASE_PATH must end in "/" or "user" would be
					// dropped from the result.
					this.actionPinLoginURI = new Uri(this.apiBaseURI, API_ACTION_PIN_LOGIN);
				}
				return this.actionPinLoginURI;
			}
		}

		/// <summary>
		/// コンストラクタ(Public)
		/// </summary>
		/// <param name="rootURI">Root URI</param>
		/// <param name="networkPreference">NetworkPreference</param>
		public User(string rootURI, NetworkPreference networkPreference)
			: base(rootURI, networkPreference, Logging.Instance)
		{
			// Relative combination: a leading "/" on API_BASE_PATH would discard any path already
			// in RootURI.
			this.apiBaseURI = new Uri(base.RootURI, API_BASE_PATH);
		}

		/// <summary>
		/// ログイン
		/// </summary>
		/// <param name="pinCode">PIN</param>
		/// <param name="loginMode">ログイン時の言語コード(ja または en)</param>
		/// <returns>ログイン結果</returns>
		public async Task<PinLoginResult> PinLogin(string pinCode, string loginMode)
		{
			// The device value is always "windows" and the output type is always "json"; the
			// response is deserialized as JSON into PinLoginResult.
			var parameters = new System.Collections.Generic.Dictionary<string, string>()
			               	{
			               		{"pin_cd", pinCode},
			               		{"device", "windows"},
			               		{"login_mode",loginMode},
			               		{"output_type", "json"}
			               	};

			// The 5000ul is passed to Call as a ulong limit; its unit and its behaviour on failure
			// are decided by WebAPIBase.
			var ret = await base.Call<PinLoginResult>(this.ActionPinLoginURI, parameters, 5000ul);
			return ret;
		}

		/// <summary>
		/// pin_loginのレスポンス
		/// </summary>
		/// <remarks>
		/// POSTで/api/v5lite/user/?action_pin_loginを呼び出したときに返される
		/// JSONオブジェクトに対応するクラス
		/// </remarks>
		/// <example>
		/// =戻り値JSONのサンプル=
		///	{
		///		"data" :
		///		{
		///			"meeting_id": "18336",
		///			"room_id": "105694",
		///			"session": "xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx",
		///			"meeting_version" : "15"
		///		},
		///		"meta": {
		///			"http_status": "200 OK",
		///			"msg": "login succeeded"
		///		}
		///	}
		/// </example>
		public class PinLoginResult : APIResult
		{
			/// <summary>
			/// 実行結果データ
			/// </summary>
			public PinLoginResultData data { get; set; }

			/// <summary>
			/// 実行結果データクラス
			/// </summary>
			public class PinLoginResultData
			{
				/// <summary>
				/// ログイン結果
				/// </summary>
				public string session { get; set; }
				/// <summary>
				/// Property names are lower snake case so that they match the JSON keys one to one;
				/// renaming them breaks deserialization unless an attribute maps them.
				/// </summary>
				public string room_id { get; set; }
				public string meeting_id { get; set; }
				public string meeting_version { get; set; }
			}
		}
	}
}
