/*
 * Base for API calls that need a session token; its only constructor rejects a blank token, so
 * every instance carries a non-blank Token.
 */
using System;
using System.Net.Http;
using V5Lite;
using V5Lite.Preferences;
using V5LiteCommon.Network;

namespace V5LiteHelper.Conference.API
{
	/// <summary>
	/// Session関連の 基底クラス
	/// </summary>
	public class SessionAPIBase : WebAPIBase
	{
		private string token;
		public string Token { get { return this.token; } }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="token">This token was checked key</param>
		public SessionAPIBase ( string rootURI, string token, NetworkPreference networkPreference)
			: base ( rootURI, networkPreference, Logging.Instance )
		{
			// Null, empty and whitespace-only tokens all throw here, before the field is set.
			if( string.IsNullOrWhiteSpace( token ) )
			{
				throw new ArgumentException("token is null or empty or whitespace."); 
			}
			this.token = token;
		}

	}
}
