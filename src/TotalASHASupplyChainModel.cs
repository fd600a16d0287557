/*
 * One row per user, since EnterBy is the key, holding that user's count.
 */
using SQLite;

namespace MalariaTreatmentTrackingApp
{
    public class TotalASHASupplyChainModel
    {
        [PrimaryKey]
        public string EnterBy { get; set; }
        public long TotalCount { get; set; }
    }
}
