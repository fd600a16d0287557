/*
 * Columns of one malaria case in the phone's SQLite table, keyed by an auto-increment Id, while
 * the jobs find a case by TempId. Tab 1 registers the case, and each later tab fills its own
 * columns of that same row. Every field but Id is text, dates included.
 */
using SQLite;

namespace MalariaTreatmentTrackingApp
{
    public class CaseManagementModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// SaveCMSTab2Data to SaveCMSTab7Data update the row with this TempId, and report False
        /// when there is none.
        /// </summary>
        public string TempId { get; set; }
        /// <summary>
        /// Tab 1 refuses a HouseHoldID already registered in the same Village, matching villages
        /// regardless of case: h1 in BALIGUDA is refused after h1 in Baliguda.
        /// </summary>
        public string HouseHoldID { get; set; }
        public string Village { get; set; }
        public string EnterBy { get; set; }
        public string Pregnant { get; set; }
        public string PregnantTrimester { get; set; }
        public string DiagnosisDate { get; set; }
        public string DateofFever { get; set; }
        public string OtherSymptoms { get; set; }
        public string DiagnosisType { get; set; }
        public string RDTBSCDate { get; set; }
        public string SlideDisDate { get; set; }
        public string DiagnosisResult { get; set; }
        public string PlaceofTesting { get; set; }
        public string TreatmentDate { get; set; }
        /// <summary>
        /// One text column per treatment day: seven PFDay, three PQPFDay and fifteen PVDay columns,
        /// holding dates such as 2026-12-04.
        /// </summary>
        public string PFDay1 { get; set; }
        public string PFDay2 { get; set; }
        public string PFDay3 { get; set; }
        public string PFDay4 { get; set; }
        public string PFDay5 { get; set; }
        public string PFDay6 { get; set; }
        public string PFDay7 { get; set; }
        public string PQPFDay1 { get; set; }
        public string PQPFDay2 { get; set; }
        public string PQPFDay3 { get; set; }
        public string PVDay1 { get; set; }
        public string PVDay2 { get; set; }
        public string PVDay3 { get; set; }
        public string PVDay4 { get; set; }
        public string PVDay5 { get; set; }
        public string PVDay6 { get; set; }
        public string PVDay7 { get; set; }
        public string PVDay8 { get; set; }
        public string PVDay9 { get; set; }
        public string PVDay10 { get; set; }
        public string PVDay11 { get; set; }
        public string PVDay12 { get; set; }
        public string PVDay13 { get; set; }
        public string PVDay14 { get; set; }
        public string PVDay15 { get; set; }
        public string ReferalDate { get; set; }
        public string ReferalReason { get; set; }
        public string ReferalPlace { get; set; }
        public string TreatmentEndDate { get; set; }
        public string TreatmentCompletedDate { get; set; }
        /// <summary>
        /// Home counts read this ignoring case: Treatment Completed, Not Completed and Death each
        /// have a count, and when it is empty a DiagnosisDate of 0000-00-00 00:00:00 marks the case
        /// as not yet tested.
        /// </summary>
        public string TreatedFully { get; set; }
        public string NotFullyTreatedReason { get; set; }
        public string BTestAfterTreatment { get; set; }
        public string BloodTestResult { get; set; }
        public string DateOfDeath { get; set; }
        public string PlaceOfDeath { get; set; }
        public string FirstFollowUp { get; set; }
        public string FirstFollowUpRemarks { get; set; }
        public string SecondFollowUp { get; set; }
        public string SecondFollowUpRemarks { get; set; }
        public string ThirdFollowUp { get; set; }
        public string ThirdFollowUpRemarks { get; set; }
        public string TotaFMembers { get; set; }
        public string TotaFMembersTreated { get; set; }
        public string TotaVMembersFever { get; set; }
        public string TotaVMalariaPatient { get; set; }
        public string SupervisedDate { get; set; }
        public string SuperviserName { get; set; }
        public string SuperviserDesignation { get; set; }
        public string LastUpdateDate { get; set; }
        /// <summary>
        /// Each tab saves its own value here (S2 to S7 in the tests), so it shows the last tab
        /// saved.
        /// </summary>
        public string Status { get; set; }
        public string Tag { get; set; }
    }
}
