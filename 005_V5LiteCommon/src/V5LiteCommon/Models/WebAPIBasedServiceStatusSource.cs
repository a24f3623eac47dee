/*
 * Implements IServiceStatusSource over the status-site web API. Each call builds a fresh
 * StatusSite.API client from the stored URL, network preference and logger, awaits it, logs the
 * raw result and copies its fields into the Models Headline or IncidentInfo. Exceptions from the
 * client are not caught here; ServiceStatusFeature turns them into null results.
 */
using System.Threading.Tasks;
using V5Lite.Preferences;
using V5LiteCommon.StatusSite.API;

namespace V5LiteCommon.Models
{
    public class WebAPIBasedServiceStatusSource : IServiceStatusSource
    {
        // Accessor.
        private string StatusSiteURL { get; set; }
        private NetworkPreference NetworkPreference { get; set; }
        private VM5LoggingBase Logger { get; set; }

        /// <summary>
        /// networkPreference and logger must be non-null. statusSiteURL is stored as given and only
        /// reaches the API clients.
        /// </summary>
        public WebAPIBasedServiceStatusSource(
            string statusSiteURL,
            NetworkPreference networkPreference,
            VM5LoggingBase logger)
        {
            if (networkPreference == null)
            {
                throw new System.ArgumentNullException("networkPreference");
            }

            if (logger == null)
            {
                throw new System.ArgumentNullException("logger");
            }

            Logger = logger;
            Logger.Log(VM5LoggingBase.Level.DEBUG, "WebAPIBasedServiceStatusSource statusSiteURL: {0}", statusSiteURL);

            StatusSiteURL = statusSiteURL;
            NetworkPreference = networkPreference;
        }

        public async Task<Headline> GetHeadline()
        {
            // [Bridge]
            // StatusSite.API.Headline is running as an individual process.
            // Carefully to fixes specification.
            var api = new StatusSite.API.Headline(StatusSiteURL, NetworkPreference, Logger);
            var result = await api.GetHeadline();
            Logger.Log(VM5LoggingBase.Level.DEBUG, "WebAPIBasedServiceStatusSource#GetHeadline StatusSite.API.Headline#GetHeadline result: {0}", result);

            // [Bridge]
            var headline = new Headline
            {
                State = result.State,
                UpdatedAt = result.UpdatedAt,
                PrimaryURL = result.PrimaryURL,
                SecondaryURL = result.SecondaryURL,
                Incidents = result.Incidents,
                InfoURL = result.InfoURL,
                HeadlineMessages = result.Headline,
            };

            // Fields copy across one to one, except the API's Headline, which becomes
            // HeadlineMessages.
            return headline;
        }

        public async Task<IncidentInfo> GetIncidentInfo(string incidentId)
        {
            // [Bridge]
            var api = new StatusSite.API.IncidentInfo(StatusSiteURL, NetworkPreference, Logger);
            var result = await api.GetInfo(incidentId);
            // Each call creates its own client, so the parallel fetches from UpdateLocalIncidents
            // do not share one.
            Logger.Log(VM5LoggingBase.Level.DEBUG, "WebAPIBasedServiceStatusSource#GetIncidentInfo StatusSite.API.Headline#GetInfo result: {0}", result);

            // [Bridge]
            var info = new IncidentInfo
            {
                Id = result.Id,
                Revision = result.Revision,
                State = result.State,
                Level = result.Level,
                CreatedAt = result.CreatedAt,
                UpdatedAt = result.UpdatedAt,
                Title = result.Title,
                Description = result.Description,

                // Newly acquired information has not been looked yet.
                IsShown = false,
            };

            // IsShown is always false on the returned info, so a refreshed incident saved by
            // UpdateLocalIncidents carries IsShown false.
            return info;
        }
    }
}
