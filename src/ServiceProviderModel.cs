/*
 * Look-up row; GetServiceProviderByVillageId sends the rows with a matching Village_id.
 */
namespace MalariaTreatmentTrackingApp
{
    public class ServiceProviderModel
    {
        public int ServiceProvider_id { get; set; }
        public int Village_id { get; set; }
        public string ServiceProvider_Name { get; set; }
    }
}
