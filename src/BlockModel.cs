/*
 * Holds one block row: its own id, the state and district ids it falls under, and its name.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace MalariaTreatmentTrackingApp
{
    public class BlockModel
    {
        public int Block_id { get; set; }
        public int State_id { get; set; }
        public int District_id { get; set; }
        public string Block_Name { get; set; }
    }
}
