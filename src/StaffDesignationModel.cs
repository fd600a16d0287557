/*
 * Look-up row that GetSuperviserDesignation sends for the supervisor's designation.
 */
namespace MalariaTreatmentTrackingApp
{
    public class StaffDesignationModel
    {
        public int StaffDesignation_id { get; set; }
        public string StaffDesignation_Name { get; set; }
    }
}
