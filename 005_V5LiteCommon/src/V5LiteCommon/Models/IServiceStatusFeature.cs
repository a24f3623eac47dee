using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace V5LiteCommon.Models
{
  /// <summary>
  /// Combines the remote status page with a local incident store; the Get methods for the headline
  /// and incident details are async, while the local lookups are synchronous.
  /// </summary>
  public interface IServiceStatusFeature : IDisposable
  {
    ///<summary>
    /// Indicates self availability.
    ///</summary>
    bool IsStatusSiteAvailabled { get; }
    ///<summary>
    /// Get latest headline info.
    ///</summary>
    Task<Headline> GetHeadline();
    Task<IncidentInfo> GetIncidentInfo(string incidentId);
    IEnumerable<IncidentInfo> GetAllLocalIncidents();
    ///<summary>
    /// Get local incident by id.
    ///</summary>
    IncidentInfo GetLoacalIncident(string incidentId);
    ///<summary>
    /// Obtains the most recently resolved local incident.
    /// Returns the most recent incident of state 205 in the headline
    /// otherwise returns null;
    ///</summary>
    IncidentInfo GetResolvedLocalIncident();    
    ///<summary>
    /// Update local incidents.
    /// Return incidents are sorted latest regard to state priority.
    /// This usage cover to phase of incident regarding to establish trust.
    /// It is, usability is better than consistency.
    /// CAUTION:
    /// Save only that given by incident_id corresponding to that in the headline.
    ///</summary>
    Task<IEnumerable<IncidentInfo>> UpdateLocalIncidents(Headline headline);
    ///<summary>
    /// Delete incidents is unnecessary.
    /// ex: resolved incident.
    ///</summary>
    void CleanupLocalIncidents(IEnumerable<IncidentInfo> localIncidents);
  }  
}
