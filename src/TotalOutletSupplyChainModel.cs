/*
 * One row per user by EnterBy; two outlet sends by asha1 leave TotalCount at 2.
 */
using SQLite;

namespace MalariaTreatmentTrackingApp
{
    public class TotalOutletSupplyChainModel
    {
        [PrimaryKey]
        public string EnterBy { get; set; }
        public long TotalCount { get; set; }
    }
}
