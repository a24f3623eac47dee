/*
 * Holds a maintenance window's start and end as raw long values, set once; the constructor does
 * not check their order.
 */
using V5Lite.Models;

namespace V5LiteHelper.Models
{
    public class NowMaintenanceArgs
    {
        public long StartTime { get; private set; }
        public long EndTime { get; private set; }

        public NowMaintenanceArgs(long start, long end)
        {
            this.StartTime = start;
            this.EndTime = end;            
        }
    }
}
