/*
 * Look-up row for one household, tied to its village by Village_id.
 */
namespace MalariaTreatmentTrackingApp
{
    public class HouseHoldModel
    {
        public int HouseHold_id { get; set; }
        public int Village_id { get; set; }
        public string HouseHold_Name { get; set; }
    }
}
