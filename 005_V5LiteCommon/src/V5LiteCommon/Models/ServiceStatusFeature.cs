/*
 * Combines a remote service-status source with local incident storage. The constructor checks its
 * dependencies and decides once whether the status site may be used. That flag gates both remote
 * fetches, which return null when it is off or when the source throws. Local reads and deletes go
 * straight to storage. UpdateLocalIncidents refetches, in parallel, every incident that is stored
 * or named by the headline, saves what arrives and drops ids the headline no longer lists.
 * CleanupLocalIncidents removes resolved incidents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using V5Lite;
using V5Lite.Preferences;

namespace V5LiteCommon.Models
{
    public class ServiceStatusFeature : IServiceStatusFeature
    {
        // Accessor.
        private IServiceStatusSource ServiceStatusSource { get; set; }
        private IIncidentInfoStorage IncidentInfoStorage { get; set; }
        private VM5LoggingBase Logger { get; set; }
        /// <summary>
        /// Computed once in the constructor, so later changes to the DR preferences or the server
        /// URL are not seen by this instance.
        /// </summary>
        public bool IsStatusSiteAvailabled { get; private set; }

        // Private member.
        private CompositeDisposable Disposable { get; } = new CompositeDisposable();
        
        /// <summary>
        /// Throws ArgumentNullException for the first missing dependency, checked in parameter
        /// order. serverPreference and persistenceManager are read only here and are not kept.
        /// </summary>
        public ServiceStatusFeature(
            ServerPreference serverPreference,
            IServiceStatusSource serviceStatusSource,
            IIncidentInfoStorage incidentInfoStorage,
            IPersistenceManager persistenceManager,
            VM5LoggingBase logger)
        {
            if (serverPreference == null)
            {
                throw new ArgumentNullException(nameof(serverPreference));
            }

            if (serviceStatusSource == null)
            {
                throw new ArgumentNullException(nameof(serviceStatusSource));
            }

            if (incidentInfoStorage == null)
            {
                throw new ArgumentNullException(nameof(incidentInfoStorage));
            }

            if (persistenceManager == null)
            {
                throw new ArgumentNullException(nameof(persistenceManager));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            Logger = logger;
            Logger.Log(VM5LoggingBase.Level.DEBUG, "ServiceStatusFeature()");

            IsStatusSiteAvailabled = CheckStatusSiteAvailability(serverPreference, persistenceManager);
            ServiceStatusSource = serviceStatusSource;
            IncidentInfoStorage = incidentInfoStorage;
        }

        /// <summary>
        /// Dispose(false) does nothing, so the CompositeDisposable is released only through an
        /// explicit Dispose call.
        /// </summary>
        ~ServiceStatusFeature()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool diposing)
        {
            if (diposing)
            {
                Disposable.Dispose();
            }
        }

        /// <summary>
        /// Returns null both when the status site is not usable and when the source throws. The
        /// exception is logged as a warning and not rethrown.
        /// </summary>
        public async Task<Headline> GetHeadline()
        {
            if (IsStatusSiteAvailabled == false)
            {
                Logger.Log(VM5LoggingBase.Level.WARNING, "ServerStatusFeature#GetHeadline can not use the status site.");
                return null;
            }

            try
            {
                var result = await ServiceStatusSource.GetHeadline();
                return result;
            }
            catch (Exception e)
            {
                Logger.Log(VM5LoggingBase.Level.WARNING, "ServerStatusFeature#GetHeadline failed to get headline. {0}", e);
                return null;
            }
        }

        /// <summary>
        /// Same contract as GetHeadline: null on an unusable site or on any exception from the
        /// source.
        /// </summary>
        public async Task<IncidentInfo> GetIncidentInfo(string incidentId)
        {
            if (IsStatusSiteAvailabled == false)
            {
                Logger.Log(VM5LoggingBase.Level.WARNING, "ServerStatusFeature#GetIncidentInfo can not use the status site.");
                return null;
            }

            try
            {
                var incidentInfo = await ServiceStatusSource.GetIncidentInfo(incidentId);
                return incidentInfo;
            }
            catch (Exception e)
            {
                Logger.Log(VM5LoggingBase.Level.WARNING, "ServerStatusFeature#GetIncidentInfo faild to get incident information. {0}", e);
                return null;
            }
        }

        /// <summary>
        /// Local storage reads skip the availability check and work even when the status site
        /// cannot be used.
        /// </summary>
        public IEnumerable<IncidentInfo> GetAllLocalIncidents()
        {
            var incidents = IncidentInfoStorage.LoadAll();
            return incidents;
        }

        public IncidentInfo GetLoacalIncident(string incidentId)
        {
            var incident = IncidentInfoStorage.Load(incidentId);
            return incident;
        }

        public IncidentInfo GetResolvedLocalIncident()
        {
            // Of the resolved incidents, the one with the smallest Id is returned; null when none
            // is resolved.
            var states = GetAllLocalIncidents().Where(incident => incident.State == IncidentInfo.StateProblemResolved).OrderBy(incident => incident.Id).ToList();
            if (states.Count() > 0)
            {
                return states[0];
            }
            else
            {
                return null;
            }
        }

        public async Task<IEnumerable<IncidentInfo>> UpdateLocalIncidents(Headline headline)
        {
            var localIncidents = GetAllLocalIncidents();

            // A missing headline, for example after GetHeadline failed, leaves storage untouched
            // and returns what is stored.
            if (headline == null)
            {
                Logger.Log(VM5LoggingBase.Level.INFO, "ServiceStatusFeature#UpdateLocalIncidents headline is null.");
                return localIncidents;
            }

            var localIncidentIds = localIncidents.Select(incident => incident.Id).ToList();

            var incidentIdsOnHeadline = headline.Incidents ?? new string[0];
            var incidentIdsOnHeadlineList = incidentIdsOnHeadline.ToList();

            // Union of stored and headline ids without duplicates: local [A, B] and headline [B,
            // C] give [A, B, C].
            var updateRequiredIds = localIncidentIds.Concat(incidentIdsOnHeadlineList).Distinct().ToList();

            // parallel executed.
            await Task.WhenAll(updateRequiredIds.Select(async id =>
            {
                // Unnecessary the each save depends on order.
                // So, like this -> "incidentIdsOnHeadline.ToList().ForEach(async id =>" is bad.
                var incidentInfo = await GetIncidentInfo(id);

                // A failed fetch returns null and is skipped, so the stored copy of that incident
                // is kept.
                if (incidentInfo != null)
                {
                    IncidentInfoStorage.Save(incidentInfo);
                }
            }));

            // Removed unnecessary incidents.
            if (incidentIdsOnHeadlineList.Count > 0)
            {
                // Ids not on the headline are deleted; in the example above, A goes. When the
                // headline lists no incidents nothing is deleted, even though every stored
                // incident was refetched.
                updateRequiredIds.Except(incidentIdsOnHeadlineList).ToList().ForEach(id => IncidentInfoStorage.Delete(id));
            }

            // Reloads storage so the result reflects the saves and deletes above.
            return GetAllLocalIncidents();
        }

        public void CleanupLocalIncidents(IEnumerable<IncidentInfo> localIncidents)
        {
            if (localIncidents == null)
            {
                Logger.Log(VM5LoggingBase.Level.INFO, "ServiceStatusFeature#CleanupLocalIncidents localIncidents is null.");
                return;
            }

            // Deletes every incident in the given sequence that is resolved. The filtered list is
            // built before the first delete.
            localIncidents.Where(incident => IsDeletableIncident(incident)).ToList().ForEach(i => IncidentInfoStorage.Delete(i.Id));
        }

        private bool IsDeletableIncident(IncidentInfo incidentInfo)
        {
            if (incidentInfo == null)
            {
                return false;
            }

            // Deletable incident is not hidden currently.
            // (Hidden incident is not under management in anywhere.)
            return incidentInfo.State == IncidentInfo.StateProblemResolved;
        }

        /// <summary>
        /// Each check that fails returns false at once. The checks are the user's DR switch, a
        /// non-blank target portal address, that address matching the current server URL, and
        /// finally a status-site address that parses as an absolute URI.
        /// </summary>
        private bool CheckStatusSiteAvailability(ServerPreference serverPreference, IPersistenceManager persistenceManager)
        {
            // Check control enable flag by user.
            var isEnabledDrFeature = persistenceManager.GetEnableDRFeature();
            if (isEnabledDrFeature == false)
            {
                    return false;
                }

            var targetPortalAddress = persistenceManager.GetDRTargetPortalAddress();
            if (string.IsNullOrWhiteSpace(targetPortalAddress))
                {
                    return false;
                }

            // Check is connecting to target portal.
            if (targetPortalAddress.Equals(serverPreference.ServerURL) == false)
                {
                    return false;
                }

            // Check status site address.
            Uri uri;
            // Only the form of the address is checked here; a null, relative or malformed address
            // makes TryCreate return false.
            var isValid = Uri.TryCreate(persistenceManager.GetDRServiceStatusSiteAddress(), UriKind.Absolute, out uri);

            return isValid;
            }
    }
}
