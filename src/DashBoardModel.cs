/*
 * Seven home-page counts over one user's cases; each case is counted by its DiagnosisResult,
 * TreatedFully and DiagnosisDate.
 */
namespace MalariaTreatmentTrackingApp
{
    public class DashBoardModel
    {
        public int TotalCase { get; set; }
        public int TestedNegative { get; set; }
        public int NoTreatmentYet { get; set; }
        public int TreatmentCompleted { get; set; }
        public int TreatmentNotCompleted { get; set; }
        public int TreatmentDeaths { get; set; }
        public int TestingRemaining { get; set; }
    }
}
