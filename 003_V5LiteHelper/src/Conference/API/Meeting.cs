/*
 * Calls the client app check endpoint of a session. The constructor resolves that endpoint against
 * the root URI once, and Start sends the stored token there and returns the parsed StartResult.
 */
using System;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using V5Lite;
using V5Lite.Preferences;
using V5LiteCommon.Network;

namespace V5LiteHelper.Conference.API
{
	/// <summary>
	/// Meeting関連のAPI Call
	/// </summary>
	public class Meeting : SessionAPIBase
	{
		private const string API_CEHCK_PATH = "ClientAppCheckResult/";

		public Uri ActionStartURI { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="token">This token was checked key</param>
		public Meeting ( string rootURI, string token, NetworkPreference networkPreference)
				: base ( rootURI, token, networkPreference)
		{
			this.ActionStartURI = new Uri( this.RootURI, API_CEHCK_PATH );
		}

		public Task<StartResult> Start()
		{
			var param = new System.Collections.Generic.Dictionary<string, string>
			{
				{ "token", this.Token },
			};

			return this.Call< StartResult >(
				this.ActionStartURI,
				param );
		}

		[DataContract]
		public class StartResult : APIResult
		{
			[DataContract]
			public class StartResultData
			{
				[JsonProperty]
				public string token {get;set;}
			}

			[JsonProperty]
			public StartResultData data { get; set; }
		}
	}
}
