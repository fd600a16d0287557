/*
 * The signed-in user. AllVariables sends its twelve values in this order; after two sign-ins it
 * sends only the second user's values, with 0 and blank where they are unset.
 */
namespace MalariaTreatmentTrackingApp
{
    public class LoginUserModel
    {
        public string logintype { get; set; }
        public string user_name { get; set; }
        public string user_id { get; set; }
        public int State_id { get; set; }
        public string State_Name { get; set; }
        public int District_id { get; set; }
        public string District_Name { get; set; }
        public int Block_id { get; set; }
        public string Block_Name { get; set; }
        public int BCCFZone_id { get; set; }
        public string BCCFZone_Name { get; set; }
        public int BCCF_id { get; set; }
    }
}
