/*
 * Look-up row; GetClusterByVillageId sends the rows with a matching Village_id.
 */
namespace MalariaTreatmentTrackingApp
{
    public class ClusterModel
    {
        public int Cluster_id { get; set; }
        public int Village_id { get; set; }
        public string Cluster_Name { get; set; }
    }
}
