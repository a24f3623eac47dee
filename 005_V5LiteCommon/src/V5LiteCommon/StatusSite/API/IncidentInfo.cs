/*
 * Fetches the details of one incident by id. The id is formatted into a relative path and resolved
 * against the root URI. The id and the final URI are logged, and then the base Get returns an
 * IncidentInfoResult.
 */
using System;
using System.Threading.Tasks;

using V5LiteCommon.Network;
using V5Lite.Preferences;

namespace V5LiteCommon.StatusSite.API
{
	public class IncidentInfo : WebAPIBase
	{
		const string InfoPattern = "service_status/incidents/{0}.json";

		Uri InfoURI(string incidentId)
		{
			// For incidentId "abc" the relative path is service_status/incidents/abc.json. A null
			// id formats as an empty name, giving service_status/incidents/.json.
			return new Uri(RootURI, string.Format(InfoPattern, incidentId));
		}

		public IncidentInfo(string rootURI, NetworkPreference networkPreference, VM5LoggingBase logging) : base(rootURI, networkPreference, logging) { }

		public async Task<IncidentInfoResult> GetInfo(string incidentId)
		{
			Logger.Log(VM5LoggingBase.Level.INFO, "IncidentInfo#GetInfo incidentId: {0}", incidentId);

			Uri uri = InfoURI(incidentId);
			Logger.Log(VM5LoggingBase.Level.DEBUG, "IncidentInfo#GetInfo URI: {0}", uri);

			return await Get<IncidentInfoResult>(uri, null, 5000ul);
		}
	}
}
