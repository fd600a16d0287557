/*
 * Look-up row that GetPlaceofTesting sends to the form as JSON.
 */
namespace MalariaTreatmentTrackingApp
{
    public class PlaceofTestingModel
    {
        public int PlaceofTesting_id { get; set; }
        public string PlaceofTesting_Name { get; set; }
    }
}
