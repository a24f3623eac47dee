/*
 * Fetches the service-status headline as a HeadlineResult by passing a URI under the root to the
 * base class's Get. The absolute URI is built on first use and then reused for every later call.
 */
using System;
using System.Threading.Tasks;
using V5LiteCommon.Network;
using V5Lite.Preferences;

namespace V5LiteCommon.StatusSite.API
{
    public class Headline : WebAPIBase
    {
        public Headline(string rootURI, NetworkPreference networkPreference, VM5LoggingBase logging) : base(rootURI, networkPreference, logging) { }
        const string HeadlinePath = "service_status/headline.json";

        Uri headlineURI;
        Uri HeadlineURI
        {
            get
            {
                if (headlineURI == null) headlineURI = new Uri(RootURI, HeadlinePath);
                return headlineURI;
            }
        }

        public async Task<HeadlineResult> GetHeadline()
        {
            return await Get<HeadlineResult>(this.HeadlineURI, null, 5000ul);
        }
    }
}
