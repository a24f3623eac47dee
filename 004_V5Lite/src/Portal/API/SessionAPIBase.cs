/*
 * Base for portal calls that need a session: it rejects a missing or blank session at construction
 * and exposes it read-only to subclasses.
 */
using System;
using V5Lite.Preferences;
using V5LiteCommon.Network;

namespace V5Lite.Portal.API
{
	public class SessionAPIBase : WebAPIBase
	{
		private string session;

		public string Session => session;

		public SessionAPIBase(string rootURI, string session, NetworkPreference networkPreference)
			: base(rootURI, networkPreference, Logging.Instance)
		{
			// Throwing here means no subclass instance can exist without a usable session string.
			if (string.IsNullOrWhiteSpace(session))
			{
				throw new ArgumentException("session is null or empty or whitespace.");
			}
			this.session = session;
		}
	}
}
