/*
 * Look-up row; GetVillage sends all of them, e.g. Baliguda with Village_id 7.
 */
namespace MalariaTreatmentTrackingApp
{
    public class VillageModel
    {
        public int Village_id { get; set; }
        public string Village_Name { get; set; }
    }
}
