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
    bool IsStatusSiteAvailabled { get; }
    Task<Headline> GetHeadline();
    Task<IncidentInfo> GetIncidentInfo(string incidentId);
    IEnumerable<IncidentInfo> GetAllLocalIncidents();
    IncidentInfo GetLoacalIncident(string incidentId);
    IncidentInfo GetResolvedLocalIncident();    
    Task<IEnumerable<IncidentInfo>> UpdateLocalIncidents(Headline headline);
    void CleanupLocalIncidents(IEnumerable<IncidentInfo> localIncidents);
  }  
}
