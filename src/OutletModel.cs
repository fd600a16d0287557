/*
 * Look-up row; GetOutletByVillageId sends the rows with a matching Village_id.
 */
namespace MalariaTreatmentTrackingApp
{
    public class OutletModel
    {
        public int Outlet_id { get; set; }
        public int Village_id { get; set; }
        public string Outlet_Name { get; set; }
    }
}
