/*
 * Storage contract for incident records: save, load by id, load all, and delete.
 */
using System.Collections.Generic;

namespace V5LiteCommon.Models
{
    public interface IIncidentInfoStorage
    {
        bool Save(IncidentInfo incidentInfo);

        IncidentInfo Load(string incidentId);

        IEnumerable<IncidentInfo> LoadAll();

        bool Delete(string id);
    }
}
