/*
 * Drives the app's server jobs through Phone. These are user import, master and block imports, the
 * dashboard, case and supply-chain uploads and case import. Each test seeds server lists with
 * Store, sends page messages, then checks the shown lines, the server's stored lists and the local
 * SQLite tables. Tests built with Phone(false) cover the failure paths where every request goes to
 * an address with no server. Case Tag "0" marks a row not yet confirmed by the server and "1" one
 * the server accepted.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Android.Webkit;
using Xunit;

namespace MalariaTreatmentTrackingApp
{
    public class ServerJobTests
    {
        /// <summary>
        /// A tab-1 save with Tag=0, so it is a pending upload; reused by several tests.
        /// </summary>
        const string Case1 = "SaveCMSTab1Data,{\"TempId=t1&HouseHoldID=h1&Village=Baliguda&EnterBy=asha1&Tag=0\"}";

        [Fact]
        public void UserImport_StoresTheServersUsers()
        {
            using Phone phone = new Phone();
            phone.StoreUsers();
            // A progress line comes before the result alert; both lines come from this one
            // message.
            Assert.Equal(new[] { "progress: Please wait, importing data", "alert: Data Imported Successfully." }, phone.Send("BindUserImport"));
            Assert.Equal(new[] { "asha1", "mphw1" }, new SQLiteDB<UserModel>().GetList().Select(u => u.user_id));
        }

        [Fact]
        public void UserImport_WaitsForASlowServerWithoutHoldingThePage()
        {
            using Phone phone = new Phone(false);
            // A raw TCP listener accepts the connection but never answers, standing in for a slow
            // server.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // Changed after launch; the test relies on the app reading the variable when the
            // import runs.
            Environment.SetEnvironmentVariable("MTTA_SERVER_URL", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/");
            WebView webView = (WebView)phone.Activity.ContentView;
            webView.Alert("BindUserImport");
            // Connections are queued from Start, so accepting after the alert still catches the
            // request.
            Task<TcpClient> request = server.AcceptTcpClientAsync();
            Assert.True(request.Wait(TimeSpan.FromSeconds(10)));
            // Disposing the client closes the connection with no HTTP response, which makes the
            // import fail.
            using (request.Result)
            {
                // The second alert must finish within five seconds while the import request is
                // still open, showing the page handler does not wait on the network.
                Assert.True(Task.Run(() => webView.Alert("hello")).Wait(TimeSpan.FromSeconds(5)));
            }
            server.Stop();
            phone.Activity.WaitUntilIdle();
            // Skip(1) drops the progress line shown first; the failure alert comes after "hello".
            Assert.Equal(new[] { "alert: hello", "alert: Data not Imported.please try again !!!" }, phone.Activity.Shown.Skip(1));
        }

        [Fact]
        public void UserImport_WithoutTheServer_SaysNotImportedAndSignInStillRefuses()
        {
            using Phone phone = new Phone(false);
            Assert.Equal("alert: Data not Imported.please try again !!!", phone.Send("BindUserImport").Last());
            // With no users imported, sign-in answers 'False' with an empty second argument.
            Assert.Equal("page: javascript:ValidatedSignIn('False','');", phone.Page("ValidatingSignIn,{\"user_id\":\"asha1\",\"password\":\"pw1\"}"));
        }

        [Fact]
        public void ImportMasters_StoresTheSevenListsThatMatchTheFilters()
        {
            using Phone phone = new Phone();
            phone.StoreMasters();
            // Block 3 keeps only village 7, yet both service providers are stored, so that list is
            // not narrowed by village.
            Assert.Equal("page: javascript:BindImport('True');", phone.Page("BindImport&Block_id=3"));
            Assert.Equal(new[] { 7 }, new SQLiteDB<VillageModel>().GetList().Select(v => v.Village_id));
            Assert.Equal(2, new SQLiteDB<ServiceProviderModel>().GetList().Count);
            Assert.Single(new SQLiteDB<ClusterModel>().GetList());
            Assert.Single(new SQLiteDB<HouseHoldModel>().GetList());
            Assert.Single(new SQLiteDB<StaffDesignationModel>().GetList());
            Assert.Single(new SQLiteDB<OutletModel>().GetList());
            Assert.Single(new SQLiteDB<PlaceofTestingModel>().GetList());
        }

        [Fact]
        public void ImportMastersForBCCFCoordinator_StoresTheLists()
        {
            using Phone phone = new Phone();
            phone.StoreMasters();
            // Block 4 selects village 8 instead.
            Assert.Equal("page: javascript:BindMastersForBCCFCordinator('True');", phone.Page("BindMastersForBCCFCordinator&Block_id=4"));
            Assert.Equal(new[] { 8 }, new SQLiteDB<VillageModel>().GetList().Select(v => v.Village_id));
            Assert.Single(new SQLiteDB<PlaceofTestingModel>().GetList());
        }

        [Fact]
        public void ImportBlocks_StoresBlocksAndZonesAndGivesTheBlocksWithoutQuotes()
        {
            using Phone phone = new Phone();
            phone.StoreMasters();
            string line = phone.Page("BindBlock&State_id=1");
            Assert.StartsWith("page: javascript:BindBlock('", line);
            // The stored name held a single quote; the page gets it without one, so the
            // quote-delimited call stays well formed.
            Assert.Equal("[{\"Block_id\":3,\"State_id\":1,\"District_id\":2,\"Block_Name\":\"Jeypore\"}]", Phone.Arg(line, 0));
            Assert.Equal(new[] { 5 }, new SQLiteDB<BCCFZoneModel>().GetList().Select(z => z.BCCFZone_id));
        }

        [Fact]
        public void Dashboard_GivesTheServersCountsAndTheUsersSupplyChainCount()
        {
            using Phone phone = new Phone();
            // Only the first server case belongs to asha1; the second, by another user, carries
            // the death outcome.
            phone.Store("casemanagementdetails", "[{\"TempId\":\"t1\",\"EnterBy\":\"asha1\",\"DiagnosisResult\":\"Negative\",\"TreatedFully\":\"\"},{\"TempId\":\"t2\",\"EnterBy\":\"other\",\"TreatedFully\":\"Death\"}]");
            // One local supply-chain row for asha1, which becomes the dashboard's second argument
            // "1".
            phone.Send("ExportSupplyData,{\"EnterBy=asha1\"}");
            // EnterBy in upper case still matches asha1, as TotalCase 1 shows.
            string line = phone.Page("BindDashboard&EnterBy=ASHA1");
            Assert.StartsWith("page: javascript:BindDashboard('", line);
            Assert.Equal("[{\"TotalCase\":1,\"TestedNegative\":1,\"NoTreatmentYet\":0,\"TreatmentCompleted\":0,\"TreatmentNotCompleted\":0,\"TreatmentDeaths\":0,\"TestingRemaining\":0}]", Phone.Arg(line, 0));
            Assert.Equal("1", Phone.Arg(line, 1));
        }

        [Fact]
        public void CaseUpload_PostsOnlyTagZeroCasesAndMarksThemSent()
        {
            using Phone phone = new Phone();
            phone.Send(Case1);
            // Already Tag 1, so it must not be posted.
            phone.Send("SaveCMSTab1Data,{\"TempId=t2&HouseHoldID=h2&Village=Baliguda&EnterBy=asha1&Tag=1\"}");
            // Values holding spaces, a colon and a comma check that fields survive the form
            // encoding intact.
            phone.Send("SaveCMSTab2Data,{\"TempId=t1&DiagnosisDate=2026-12-01 10:30:00&OtherSymptoms=fever, chills&Tag=0\"}");
            Assert.Equal("alert: CMS data exported successfully.", phone.Send("ExportData").Last());
            JsonNode sent = Assert.Single(phone.Stored("casemanagementdetails"));
            Assert.Equal("t1", sent["TempId"].ToString());
            Assert.Equal("1", sent["Tag"].ToString());
            // A treatment date never entered is posted as "0000-00-00".
            Assert.Equal("0000-00-00", sent["TreatmentDate"].ToString());
            Assert.Equal("2026-12-01 10:30:00", sent["DiagnosisDate"].ToString());
            Assert.Equal("fever, chills", sent["OtherSymptoms"].ToString());
            // After the server confirms, every local case carries Tag 1, including t2, which
            // already had it.
            Assert.All(new SQLiteDB<CaseManagementModel>().GetList(), c => Assert.Equal("1", c.Tag));
        }

        [Fact]
        public void CaseUpload_KeepsTagZeroWhenTheServerDoesNotConfirm_AndSaysWhenThereIsNoData()
        {
            using Phone phone = new Phone(false);
            // With an empty database the job reports no data instead of posting.
            Assert.Equal("alert: There are NO Data for export.\nplease try again !!!", phone.Send("ExportData").Last());
            phone.Send(Case1);
            phone.Send("ExportData");
            // Without confirmation the case stays Tag 0, so a later upload sends it again.
            Assert.Equal("0", Assert.Single(new SQLiteDB<CaseManagementModel>().GetList()).Tag);
        }

        [Fact]
        public void AshaSupplyChainUpload_PostsAndRemovesTheRows()
        {
            using Phone phone = new Phone();
            phone.Send("ExportSupplyData,{\"EnterBy=asha1\"}");
            Assert.Equal("alert: Asha Supply Chain data exported successfully.", phone.Send("SaveSupplyChain").Last());
            Assert.Equal("asha1", Assert.Single(phone.Stored("supplychain"))["EnterBy"].ToString());
            // Rows are removed only after an accepted upload.
            Assert.Empty(new SQLiteDB<ASHASupplyChainModel>().GetList());
        }

        [Fact]
        public void OutletSupplyChainUpload_PostsBlankQuantitiesAsZeroAndRemovesTheRows()
        {
            using Phone phone = new Phone();
            phone.Send("ExportOutletData,{\"EnterBy=asha1&RecField1=4&RecField2=&UtiField6=\"}");
            Assert.Equal("alert: Outlet data exported successfully.", phone.Send("SaveOutletChain").Last());
            JsonNode sent = Assert.Single(phone.Stored("outletsupplychain"));
            // A blank value and an absent field are both posted as "0".
            Assert.Equal(new[] { "4", "0", "0" }, new[] { sent["RecField1"], sent["RecField2"], sent["UtiField6"] }.Select(v => v.ToString()));
            Assert.Empty(new SQLiteDB<OutletSupplyChainModel>().GetList());
        }

        [Fact]
        public void SupplyChainUploads_KeepTheRowsWhenTheServerDoesNotAccept()
        {
            using Phone phone = new Phone(false);
            phone.Send("ExportSupplyData,{\"EnterBy=asha1\"}");
            phone.Send("ExportOutletData,{\"EnterBy=asha1&RecField1=4\"}");
            phone.Send("SaveSupplyChain");
            phone.Send("SaveOutletChain");
            // Without a server both tables keep their single row.
            Assert.Single(new SQLiteDB<ASHASupplyChainModel>().GetList());
            Assert.Single(new SQLiteDB<OutletSupplyChainModel>().GetList());
        }

        [Fact]
        public void CaseImport_ReplacesThePhonesCasesAndSetsTheUsersCountsFromTheServer()
        {
            using Phone phone = new Phone();
            phone.Send(Case1);
            phone.Send("ExportSupplyData,{\"EnterBy=asha1\"}");
            // The server has s1 for asha1 and s2 for someone else; the local t1 is replaced by s1
            // alone.
            phone.Store("casemanagementdetails", "[{\"Id\":\"5\",\"TempId\":\"s1\",\"EnterBy\":\"asha1\",\"Tag\":\"1\"},{\"TempId\":\"s2\",\"EnterBy\":\"other\"}]");
            phone.Store("supplychain", "[{\"EnterBy\":\"asha1\"},{\"EnterBy\":\"asha1\"},{\"EnterBy\":\"other\"}]");
            phone.Store("outletsupplychain", "[{\"EnterBy\":\"asha1\"}]");
            Assert.Equal("page: javascript:BindCaseImport('True');", phone.Page("BindCaseImport&EnterBy=asha1"));
            Assert.Equal(new[] { "s1" }, new SQLiteDB<CaseManagementModel>().GetList().Select(c => c.TempId));
            // The count comes from the server's two asha1 rows, not the one local row.
            Assert.Equal(2, new SQLiteDB<TotalASHASupplyChainModel>().TotalDataNotList("asha1", "TotalASHASupplyChainModel").TotalCount);
            Assert.Equal(1, new SQLiteDB<TotalOutletSupplyChainModel>().TotalDataNotList("asha1", "TotalOutletSupplyChainModel").TotalCount);
        }

        [Fact]
        public void CaseImport_WithoutTheServer_KeepsThePhonesCasesRowsAndCounts()
        {
            using Phone phone = new Phone(false);
            phone.Send(Case1);
            phone.Send("ExportSupplyData,{\"EnterBy=asha1\"}");
            phone.Send("ExportOutletData,{\"EnterBy=asha1&RecField1=4\"}");
            // 'False' when the server is unreachable; the local case, rows and counts stay as they
            // were.
            Assert.Equal("page: javascript:BindCaseImport('False');", phone.Page("BindCaseImport&EnterBy=asha1"));
            Assert.Equal("t1", Assert.Single(new SQLiteDB<CaseManagementModel>().GetList()).TempId);
            Assert.Single(new SQLiteDB<ASHASupplyChainModel>().GetList());
            Assert.Single(new SQLiteDB<OutletSupplyChainModel>().GetList());
            Assert.Equal(1, new SQLiteDB<TotalASHASupplyChainModel>().TotalDataNotList("asha1", "TotalASHASupplyChainModel").TotalCount);
            Assert.Equal(1, new SQLiteDB<TotalOutletSupplyChainModel>().TotalDataNotList("asha1", "TotalOutletSupplyChainModel").TotalCount);
        }
    }
}
