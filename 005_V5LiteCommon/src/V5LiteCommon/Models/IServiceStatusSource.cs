/*
 * Declares asynchronous retrieval of a headline and of incident details by id.
 */
using System.Threading.Tasks;

namespace V5LiteCommon.Models
{
  public interface IServiceStatusSource
  {
    Task<Headline> GetHeadline();
    Task<IncidentInfo> GetIncidentInfo(string incidentId);
  }  
}
