/*
 * Look-up row; GetBCCFZoneByBlockId sends the rows with a matching Block_id.
 */
namespace MalariaTreatmentTrackingApp
{
    public class BCCFZoneModel
    {
        public int BCCFZone_id { get; set; }
        public int Block_id { get; set; }
        public string BCCFZone_Name { get; set; }
    }
}
