/*
 * One outlet supply entry per ExportOutletData send, kept in SQLite under an auto-increment Id
 * with the sender in EnterBy. Its values arrive as text in six RecField and six UtiField columns,
 * and the tests read RecField1 back in send order.
 */
using SQLite;

namespace MalariaTreatmentTrackingApp
{
    public class OutletSupplyChainModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string EnterBy { get; set; }
        public string RecField1 { get; set; }
        public string RecField2 { get; set; }
        public string RecField3 { get; set; }
        public string RecField4 { get; set; }
        public string RecField5 { get; set; }
        public string RecField6 { get; set; }
        public string UtiField1 { get; set; }
        public string UtiField2 { get; set; }
        public string UtiField3 { get; set; }
        public string UtiField4 { get; set; }
        public string UtiField5 { get; set; }
        public string UtiField6 { get; set; }
    }
}
