/*
 * One stored supply entry per ExportSupplyData send, with its sender in EnterBy.
 */
using SQLite;

namespace MalariaTreatmentTrackingApp
{
    public class ASHASupplyChainModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string EnterBy { get; set; }
    }
}
