/*
 * Tests of the app's jobs, each run on a new Phone that is disposed at its end. A test sends the
 * lines a page would: a job name, then a comma and its argument, which is often a JSON string
 * holding a form such as TempId=t1&Tag=0. It then compares the javascript: page line from Page, or
 * every screen line from Send, and checks stored rows through SQLiteDB. StoreUsers, StoreMasters
 * or Store are called before the import job the test sends, such as BindUserImport or
 * BindCaseImport.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

namespace MalariaTreatmentTrackingApp
{
    public class JobTests
    {
        /// <summary>
        /// Signs in as asha1 with password pw1; the tests expect this to succeed with login type
        /// ASHA.
        /// </summary>
        const string SignInAsha = "ValidatingSignIn,{\"user_id\":\"asha1\",\"password\":\"pw1\"}";

        /// <summary>
        /// Register("t1", "h1", "Baliguda") gives
        /// SaveCMSTab1Data,{"TempId=t1&amp;HouseHoldID=h1&amp;Village=Baliguda&amp;EnterBy=asha1&amp;Tag=0"},
        /// with the values put in as given.
        /// </summary>
        static string Register(string tempId, string houseHoldId, string village, string enterBy = "asha1")
        {
            return "SaveCMSTab1Data,{\"TempId=" + tempId + "&HouseHoldID=" + houseHoldId + "&Village=" + village + "&EnterBy=" + enterBy + "&Tag=0\"}";
        }

        /// <summary>
        /// Sign-in tests start here, after StoreUsers and BindUserImport, so asha1 and mphw1 can
        /// sign in.
        /// </summary>
        static Phone WithUsers()
        {
            Phone phone = new Phone();
            phone.StoreUsers();
            phone.Send("BindUserImport");
            return phone;
        }

        [Fact]
        public void SignIn_WithTheRightPassword_GivesTheLoginType()
        {
            using Phone phone = WithUsers();
            Assert.Equal("page: javascript:ValidatedSignIn('True','ASHA');", phone.Page(SignInAsha));
        }

        [Fact]
        public void SignIn_RefusesAWrongPasswordAndMatchesTheUserIdWhateverItsCase()
        {
            using Phone phone = WithUsers();
            // pw2 is mphw1's password, not asha1's, so the first sign-in fails; MPHW1 then matches
            // mphw1 despite its case.
            Assert.Equal("page: javascript:ValidatedSignIn('False','');", phone.Page("ValidatingSignIn,{\"user_id\":\"asha1\",\"password\":\"pw2\"}"));
            Assert.Equal("page: javascript:ValidatedSignIn('True','MPHW');", phone.Page("ValidatingSignIn,{\"user_id\":\"MPHW1\",\"password\":\"pw2\"}"));
        }

        [Fact]
        public void AllVariables_GivesTheSignedInUsersTwelveValues()
        {
            using Phone phone = WithUsers();
            phone.Send(SignInAsha);
            // The twelve values follow LoginUserModel's order, from logintype to BCCF_id, with the
            // ids quoted like text.
            Assert.Equal("page: javascript:GetAllVariables('ASHA','Asha One','asha1','1','Odisha','2','Koraput','3','Jeypore','5','Zone A','6');", phone.Page("AllVariables"));
        }

        [Fact]
        public void AllVariables_GivesOnlyTheLastUserSignedIn_WithBlankNamesWhereTheUserHasNone()
        {
            using Phone phone = WithUsers();
            phone.Send(SignInAsha);
            phone.Send("ValidatingSignIn,{\"user_id\":\"mphw1\",\"password\":\"pw2\"}");
            // Only mphw1, the last user to sign in, is sent; its unset block, zone and BCCF ids
            // give 0 and their names are blank.
            Assert.Equal("page: javascript:GetAllVariables('MPHW','M One','mphw1','1','Odisha','2','Koraput','0','','0','','0');", phone.Page("AllVariables"));
        }

        [Fact]
        public void Logout_RemovesTheSignedInUser()
        {
            using Phone phone = WithUsers();
            phone.Send(SignInAsha);
            // Logout shows nothing at all, neither a page call nor a dialog, and leaves no
            // signed-in user row.
            Assert.Empty(phone.Send("Logout"));
            Assert.Empty(new SQLiteDB<LoginUserModel>().GetList());
        }

        [Fact]
        public void LookUps_GiveTheStoredListsForTheForms()
        {
            using Phone phone = new Phone();
            // Fills the lists the look-ups read; the case registered below gives the household
            // look-up one match.
            phone.StoreMasters();
            phone.Send("BindImport");
            phone.Send("BindBlock");
            phone.Send(Register("t1", "h1", "Baliguda"));
            // Each key is the message sent, with the id after the comma where the look-up takes
            // one. Each value is the JSON the page gets first; e.g. GetBCCFZoneByBlockId,3 gives
            // only zone 5, whose Block_id is 3.
            Dictionary<string, string> expected = new Dictionary<string, string>
            {
                ["GetBCCFZoneByBlockId,3"] = "[{\"BCCFZone_id\":5,\"Block_id\":3,\"BCCFZone_Name\":\"Zone A\"}]",
                ["GetVillage"] = "[{\"Village_id\":7,\"Village_Name\":\"Baliguda\"},{\"Village_id\":8,\"Village_Name\":\"Other\"}]",
                ["GetPlaceofTesting"] = "[{\"PlaceofTesting_id\":1,\"PlaceofTesting_Name\":\"Home\"}]",
                ["GetServiceProviderByVillageId,7"] = "[{\"ServiceProvider_id\":11,\"Village_id\":7,\"ServiceProvider_Name\":\"SP\"}]",
                ["GetOutletByVillageId,7"] = "[{\"Outlet_id\":41,\"Village_id\":7,\"Outlet_Name\":\"O\"}]",
                ["GetClusterByVillageId,7"] = "[{\"Cluster_id\":21,\"Village_id\":7,\"Cluster_Name\":\"C\"}]",
                ["GetSuperviserDesignation"] = "[{\"StaffDesignation_id\":1,\"StaffDesignation_Name\":\"MPHW\"}]",
            };
            foreach (KeyValuePair<string, string> lookUp in expected)
            {
                string line = phone.Page(lookUp.Key);
                // The page function takes the part before any comma: GetOutletByVillageId,7 calls
                // GetOutletByVillageId.
                Assert.StartsWith("page: javascript:" + lookUp.Key.Split(',')[0] + "('", line);
                Assert.Equal(lookUp.Value, Phone.Arg(line, 0));
            }
            // baliguda finds the case registered in Baliguda, so villages match regardless of
            // case; the reply is case rows with HouseHoldID h1.
            string households = phone.Page("GetHouseHoldByVillageName,baliguda");
            Assert.StartsWith("page: javascript:GetHouseHoldByVillageName('", households);
            Assert.Equal("h1", Assert.Single(JsonConvert.DeserializeObject<List<CaseManagementModel>>(Phone.Arg(households, 0))).HouseHoldID);
        }

        [Fact]
        public void RegisterCase_StoresANewCase()
        {
            using Phone phone = new Phone(false);
            // Tab 1 answers True and stores one row whose fields come straight from the form, Tag
            // included as the text 0.
            Assert.Equal("page: javascript:SavedCMSTab1('True');", phone.Page(Register("t1", "h1", "Baliguda")));
            CaseManagementModel saved = Assert.Single(new SQLiteDB<CaseManagementModel>().GetList());
            Assert.Equal(new[] { "t1", "h1", "Baliguda", "asha1", "0" }, new[] { saved.TempId, saved.HouseHoldID, saved.Village, saved.EnterBy, saved.Tag });
        }

        [Fact]
        public void RegisterCase_RefusesAHouseholdAlreadyInTheVillage_AndSendsNothingWithoutHouseholdOrVillage()
        {
            using Phone phone = new Phone(false);
            phone.Send(Register("t1", "h1", "Baliguda"));
            // Trace: t1 stores h1 in Baliguda, so t2 with h1 in BALIGUDA is refused with an empty
            // argument, while t3 with h1 in Other is stored.
            Assert.Equal("page: javascript:SavedCMSTab1('');", phone.Page(Register("t2", "h1", "BALIGUDA")));
            Assert.Equal("page: javascript:SavedCMSTab1('True');", phone.Page(Register("t3", "h1", "Other")));
            // With an empty household or village, only the progress dialog shows, with no page
            // call, and nothing is stored; the 2 rows are t1 and t3.
            Assert.Equal(new[] { "progress: Please wait" }, phone.Send(Register("t4", string.Empty, "Baliguda")));
            Assert.Equal(new[] { "progress: Please wait" }, phone.Send(Register("t5", "h5", string.Empty)));
            Assert.Equal(2, new SQLiteDB<CaseManagementModel>().GetList().Count);
        }

        [Fact]
        public void UpdateCase_EachTabChangesItsOwnColumnsOfThatCaseOnly()
        {
            using Phone phone = new Phone(false);
            phone.Send(Register("t1", "h1", "Baliguda"));
            phone.Send(Register("t2", "h2", "Baliguda"));
            // tabs[tab - 2] is the form for tabs 2 to 7; e.g. tab 4 sends ReferalDate and
            // ReferalPlace.
            string[] tabs =
            {
                "Pregnant=No&DiagnosisDate=2026-12-01&DiagnosisResult=PF&PlaceofTesting=Home",
                "TreatmentDate=2026-12-02&PQPFDay3=2026-12-04&PVDay15=2026-12-16",
                "ReferalDate=2026-12-03&ReferalPlace=CHC",
                "TreatmentEndDate=2026-12-05&TreatedFully=Treatment Completed",
                "FirstFollowUp=2026-12-06&ThirdFollowUpRemarks=Well",
                "TotaFMembers=5&SuperviserDesignation=MPHW",
            };
            for (int tab = 2; tab <= 7; tab++)
            {
                // Every save also sets Status to S plus the tab number, so after the loop Status
                // holds S7 from the last save.
                Assert.Equal("page: javascript:SavedCMSTab" + tab + "('True');", phone.Page("SaveCMSTab" + tab + "Data,{\"TempId=t1&" + tabs[tab - 2] + "&Status=S" + tab + "&Tag=0\"}"));
            }
            Assert.Equal("page: javascript:SavedCMSTab2('False');", phone.Page("SaveCMSTab2Data,{\"TempId=none&Pregnant=No\"}"));
            CaseManagementModel t1 = new SQLiteDB<CaseManagementModel>().SelectPatientDetails("t1");
            // One or two values from each tab show that every tab wrote to t1, and HouseHoldID h1
            // from tab 1 survives the later saves.
            Assert.Equal(new[] { "No", "Home", "2026-12-04", "2026-12-16", "CHC", "Treatment Completed", "Well", "5", "MPHW", "S7", "h1" },
                new[] { t1.Pregnant, t1.PlaceofTesting, t1.PQPFDay3, t1.PVDay15, t1.ReferalPlace, t1.TreatedFully, t1.ThirdFollowUpRemarks, t1.TotaFMembers, t1.SuperviserDesignation, t1.Status, t1.HouseHoldID });
            CaseManagementModel t2 = new SQLiteDB<CaseManagementModel>().SelectPatientDetails("t2");
            Assert.Null(t2.Pregnant);
            Assert.Null(t2.Status);
        }

        [Fact]
        public void Patients_GiveAHouseholdsCasesAndOneCasesDetails()
        {
            using Phone phone = new Phone(false);
            phone.Send(Register("t1", "h1", "Baliguda"));
            phone.Send(Register("t2", "h2", "Baliguda"));
            string patients = phone.Page("GetPatients,h1");
            Assert.StartsWith("page: javascript:GetPatients('", patients);
            // GetPatients,h1 gives only t1, since t2 is in household h2.
            Assert.Equal("t1", Assert.Single(JsonConvert.DeserializeObject<List<CaseManagementModel>>(Phone.Arg(patients, 0))).TempId);
            string details = phone.Page("GetPatientDetails,t2");
            Assert.StartsWith("page: javascript:GetPatientDetails('", details);
            CaseManagementModel t2 = JsonConvert.DeserializeObject<CaseManagementModel>(Phone.Arg(details, 0));
            // A case saved through tab 1 only is expected to carry DiagnosisDate 0000-00-00,
            // TotaFMembers 0 and an empty TreatedFully.
            Assert.Equal(new[] { "t2", "0000-00-00", "0", string.Empty }, new[] { t2.TempId, t2.DiagnosisDate, t2.TotaFMembers, t2.TreatedFully });
        }

        [Fact]
        public void HomeCounts_CountEachRuleOverTheGivenUsersCasesOnly()
        {
            using Phone phone = new Phone();
            // Six server cases for asha1, one per home-count rule: c1 negative, c5 diagnosed but
            // untreated, c2 completed, c3 not completed, c4 death, and c6 untested, shown by
            // DiagnosisDate 0000-00-00 00:00:00.
            phone.Store("casemanagementdetails", "["
                + "{\"TempId\":\"c1\",\"EnterBy\":\"asha1\",\"DiagnosisDate\":\"2026-12-01\",\"DiagnosisResult\":\"Negative\",\"TreatedFully\":\"\"},"
                + "{\"TempId\":\"c2\",\"EnterBy\":\"asha1\",\"DiagnosisDate\":\"2026-12-01\",\"DiagnosisResult\":\"PF\",\"TreatedFully\":\"Treatment Completed\"},"
                + "{\"TempId\":\"c3\",\"EnterBy\":\"asha1\",\"DiagnosisDate\":\"2026-12-01\",\"DiagnosisResult\":\"PF\",\"TreatedFully\":\"Not Completed\"},"
                + "{\"TempId\":\"c4\",\"EnterBy\":\"asha1\",\"DiagnosisDate\":\"2026-12-01\",\"DiagnosisResult\":\"PV\",\"TreatedFully\":\"Death\"},"
                + "{\"TempId\":\"c5\",\"EnterBy\":\"asha1\",\"DiagnosisDate\":\"2026-12-01\",\"DiagnosisResult\":\"PF\",\"TreatedFully\":\"\"},"
                + "{\"TempId\":\"c6\",\"EnterBy\":\"asha1\",\"DiagnosisDate\":\"0000-00-00 00:00:00\",\"DiagnosisResult\":\"\",\"TreatedFully\":\"\"}]");
            phone.Send("BindCaseImport&EnterBy=asha1");
            // A death entered by the user other, which asha1's counts must leave out.
            phone.Send(Register("o1", "h9", "Baliguda", "other"));
            phone.Send("SaveCMSTab5Data,{\"TempId=o1&TreatedFully=Death&Tag=0\"}");
            // Expected: 6 cases in total, 1 for each of the six rules, and 0 as the eighth value,
            // the ASHA supply count.
            Assert.Equal("page: javascript:BindData('6','1','1','1','1','1','1','0');", phone.Page("BindData,asha1"));
        }

        [Fact]
        public void SaveAshaSupplyChain_CountsOneMoreForThatUserOnly()
        {
            using Phone phone = new Phone(false);
            // A supply send answers True and raises asha1's count, the eighth BindData value, from
            // 0 to 1.
            Assert.Equal("page: javascript:Saved('True');", phone.Page("ExportSupplyData,{\"EnterBy=asha1&Item=RDT\"}"));
            Assert.Equal("page: javascript:BindData('0','0','0','0','0','0','0','1');", phone.Page("BindData,asha1"));
            phone.Send("ExportSupplyData,{\"EnterBy=asha1\"}");
            phone.Send("ExportSupplyData,{\"EnterBy=other\"}");
            // Another asha1 send makes the count 2; other's send doesn't count for asha1, yet all
            // 3 rows are stored.
            Assert.Equal("page: javascript:BindData('0','0','0','0','0','0','0','2');", phone.Page("BindData,asha1"));
            Assert.Equal(3, new SQLiteDB<ASHASupplyChainModel>().GetList().Count);
        }

        [Fact]
        public void SaveOutletSupplyChain_CountsOneMoreForThatUser()
        {
            using Phone phone = new Phone(false);
            Assert.Equal("page: javascript:Saved('True');", phone.Page("ExportOutletData,{\"EnterBy=asha1&RecField1=4\"}"));
            phone.Send("ExportOutletData,{\"EnterBy=asha1&RecField1=2\"}");
            // Two sends by asha1 give TotalCount 2, and the rows keep their RecField1 values in
            // send order, 4 then 2.
            Assert.Equal(2, new SQLiteDB<TotalOutletSupplyChainModel>().TotalDataNotList("asha1", "TotalOutletSupplyChainModel").TotalCount);
            Assert.Equal(new[] { "4", "2" }, new SQLiteDB<OutletSupplyChainModel>().GetList().Select(o => o.RecField1));
        }
    }
}
