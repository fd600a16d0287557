/*
 * Turns JavaScript alert() calls from the WebView page into native commands. OnJsAlert picks the
 * first branch whose keyword it finds in the alert text and reads any payload after the keyword.
 * It then works on local SQLite tables through SQLiteDB<T>, or on the server through WebClient,
 * and answers by loading javascript: URLs that call page functions, with arguments quoted by
 * ToJsString. Uploads serialize records to JSON and turn them into form text with ToFormContent,
 * and case records pass through SetDefault first. Network branches work on a new thread and post
 * their last step to the UI thread of MainActivity, which the WebView's context must be. Branches
 * share state only through stored tables: sign-in writes the login row that AllVariables reads,
 * and saves raise the totals that the dashboard branches read.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Webkit;
using Newtonsoft.Json;
using System;
using Console = System.Console;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

namespace MalariaTreatmentTrackingApp
{
    /// <summary>
    /// Holds no fields, so every alert builds its own SQLiteDB, WebClient and Common instances, and
    /// one call passes nothing to a later one except through the stored tables.
    /// </summary>
    class MyWebChromeClient : WebChromeClient
    {
        /// <summary>
        /// Returning true tells the WebView that the alert is handled, so no dialog appears and the
        /// page's alert() call waits until result.Confirm() runs; each handled branch confirms
        /// exactly once. Branches that confirm right after starting their thread let the page go on
        /// and report the outcome through a later javascript: callback. The export branches confirm
        /// only after all uploads and hold the page's script until then. Keywords are found with
        /// IndexOf, so the order of these checks decides which branch runs when a message holds
        /// more than one keyword.
        /// </summary>
        public override bool OnJsAlert(Android.Webkit.WebView view, String url, String message, JsResult result)
        {
            // Uploads, one at a time, each local case record whose Tag is "0", and marks a record
            // as sent only after the server replies with the exact success text. The progress
            // dialog is shown here on the UI thread and closed in the posted block, so it stays up
            // for the whole upload.
            if (message.IndexOf("ExportData") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait, export data");
                progress.Show();
                // The uploads run on a new thread so the UI thread stays free to draw the progress
                // dialog; everything that touches the WebView, the dialog or result is posted back
                // through RunOnUiThread once the loop ends.
                Thread thread = new Thread(delegate ()
                {


                    SQLiteDB<CaseManagementModel> sqLiteDB_CaseManagement = new SQLiteDB<CaseManagementModel>();

                    List<CaseManagementModel> caseManagementModels = sqLiteDB_CaseManagement.GetList();
                    String str = string.Empty;
                    bool failed = false;
                    if (caseManagementModels != null)
                    {
                        foreach (CaseManagementModel caseManagementModel in caseManagementModels)
                        {
                            // Only records with Tag "0" are sent. The Tag is set to "1" before
                            // serializing, so the server receives Tag=1 for each record, and in
                            // this method the record is written back to the table only by
                            // UpdateTag after a successful reply.
                            if (caseManagementModel.Tag == "0")
                            {
                                caseManagementModel.Tag = "1";
                                // SetDefault runs before serializing, so the listed date and count
                                // fields never go out empty and the listed text fields never go
                                // out as the text null.
                                SetDefault(caseManagementModel);
                                var json = JsonConvert.SerializeObject(caseManagementModel);
                                // Turns the record's JSON into form-encoded text. For example,
                                // {"Tag":"1","Age":"30"} becomes Tag=1&Age=30.
                                var formContent = ToFormContent(json);
                                // The form text is already percent-encoded ASCII, so the UTF-8
                                // step only turns it into the request body bytes.
                                var content = System.Text.Encoding.UTF8.GetBytes(formContent);


                                // One request goes out per record. A rejected record does not stop
                                // the loop, so the records after it are still tried in the same
                                // run.
                                str = new WebClient().PostDataToRestService("CMSExport_V3.php", content);

                                // A reply counts as success only when it equals this text exactly,
                                // with or without one leading newline. Any other reply, including
                                // an empty one, skips UpdateTag for that record and sets failed.
                                if (str == "\nData Exported successfully." || str == "Data Exported successfully.")
                                {
                                    sqLiteDB_CaseManagement.UpdateTag(caseManagementModel);
                                }
                                else
                                {
                                    failed = true;
                                }
                            }
                        }
                    }

                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        result.Confirm();
                        // str holds only the reply to the last record sent, and it is empty when
                        // no record had Tag "0". Success is shown only when no record failed.
                        if (str == string.Empty)
                        {
                            str = "There are NO Data for export.\nplease try again !!!";
                        }
                        else if (!failed && (str == "\nData Exported successfully." || str == "Data Exported successfully."))
                        {
                            str = "CMS data exported successfully.";
                        }
                        else
                        {
                            str = "Data not exported due to some error.\nplease try again !!!";
                        }
                        // The outcome is shown in a native alert with an OK button, so this branch
                        // makes no javascript: callback to the page.
                        new Common().AlertWithOK(str, view.Context);

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();
                // Returns without confirming, so the page's alert() call stays blocked until the
                // posted block above confirms after the last upload.
                return true;
            }

            // Uploads every stored ASHA supply-chain row, with no tag filter, and removes each row
            // the server accepts. The rows left in the table afterwards are the ones whose upload
            // was not accepted, and the next run sends them again. An empty table leaves str
            // empty, and the user is told that there is nothing to export.
            if (message.IndexOf("SaveSupplyChain") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait, export data of supply chain");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    SQLiteDB<ASHASupplyChainModel> sqLiteDB_ASHASupplyChain = new SQLiteDB<ASHASupplyChainModel>();

                    List<ASHASupplyChainModel> models = sqLiteDB_ASHASupplyChain.GetList();
                    String str = string.Empty;
                    bool failed = false;
                    foreach (ASHASupplyChainModel model in models)
                    {
                        var json = JsonConvert.SerializeObject(model);
                        var formContent = ToFormContent(json);
                        var content = System.Text.Encoding.UTF8.GetBytes(formContent);


                        str = new WebClient().PostDataToRestService("CMSSupplyChain_V3.php", content);

                        if (str == "\nData Exported successfully." || str == "Data Exported successfully.")
                        {
                            // Each row is removed right after its own accepted reply. If a later
                            // row fails, the earlier accepted rows are already gone and are not
                            // sent twice on the next run.
                            sqLiteDB_ASHASupplyChain.Remove(model);
                        }
                        else
                        {
                            failed = true;
                        }

                    }

                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        result.Confirm();
                        if (str == string.Empty)
                        {
                            str = "There are No Asha Supply Chain data for export.\nplease try again !!!";
                        }
                        else if (!failed && (str == "\nData Exported successfully." || str == "Data Exported successfully."))
                        {
                            str = "Asha Supply Chain data exported successfully.";
                        }
                        else
                        {
                            str = "Data not exported due to some error.\nplease try again !!!";
                        }
                        new Common().AlertWithOK(str, view.Context);

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();
                return true;
            }

            // Follows the same flow as the supply-chain export, against the outlet supply-chain
            // table and its own server script, removing successful rows one by one.
            if (message.IndexOf("SaveOutletChain") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait, export data of Outlet");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    SQLiteDB<OutletSupplyChainModel> sqLiteDB_OutletSupplyChain = new SQLiteDB<OutletSupplyChainModel>();

                    List<OutletSupplyChainModel> models = sqLiteDB_OutletSupplyChain.GetList();
                    String str = string.Empty;
                    bool failed = false;
                    foreach (OutletSupplyChainModel model in models)
                    {
                        // Empty Rec and Uti fields are sent as "0". A null field is not equal to
                        // string.Empty, so it keeps null, and ToFormContent then sends the text
                        // null. For example, RecField1 "" becomes "0", "7" stays "7", and null
                        // goes out as RecField1=null.
                        model.RecField1 = model.RecField1 != string.Empty ? model.RecField1 : "0";
                        model.RecField2 = model.RecField2 != string.Empty ? model.RecField2 : "0";
                        model.RecField3 = model.RecField3 != string.Empty ? model.RecField3 : "0";
                        model.RecField4 = model.RecField4 != string.Empty ? model.RecField4 : "0";
                        model.RecField5 = model.RecField5 != string.Empty ? model.RecField5 : "0";
                        model.RecField6 = model.RecField6 != string.Empty ? model.RecField6 : "0";
                        model.UtiField1 = model.UtiField1 != string.Empty ? model.UtiField1 : "0";
                        model.UtiField2 = model.UtiField2 != string.Empty ? model.UtiField2 : "0";
                        model.UtiField3 = model.UtiField3 != string.Empty ? model.UtiField3 : "0";
                        model.UtiField4 = model.UtiField4 != string.Empty ? model.UtiField4 : "0";
                        model.UtiField5 = model.UtiField5 != string.Empty ? model.UtiField5 : "0";
                        model.UtiField6 = model.UtiField6 != string.Empty ? model.UtiField6 : "0";

                        var json = JsonConvert.SerializeObject(model);
                        var formContent = ToFormContent(json);
                        var content = System.Text.Encoding.UTF8.GetBytes(formContent);


                        // Outlet rows go to their own server script but are judged by the same
                        // success text as the other exports.
                        str = new WebClient().PostDataToRestService("CMSOutletSupplyChain_V3.php", content);


                        if (str == "\nData Exported successfully." || str == "Data Exported successfully.")
                        {
                            sqLiteDB_OutletSupplyChain.Remove(model);
                        }
                        else
                        {
                            failed = true;
                        }

                    }

                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        result.Confirm();
                        if (str == string.Empty)
                        {
                            str = "There are NO Data for export.\nplease try again !!!";
                        }
                        else if (!failed && (str == "\nData Exported successfully." || str == "Data Exported successfully."))
                        {
                            str = "Outlet data exported successfully.";
                        }
                        else
                        {
                            str = "Data not exported due to some error.\nplease try again !!!";
                        }
                        new Common().AlertWithOK(str, view.Context);

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();
                return true;
            }

            // Refreshes seven master tables from the server in a fixed order: village, service
            // provider, cluster, household, staff designation, outlet and place of testing.
            // Whatever follows the keyword is appended to each query. A message such as
            // BindImport&EnterBy=5 requests CMSImport_V3.php?Name=village_master&EnterBy=5.
            if (message.IndexOf("BindImport") >= 0)
            {
                

                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait, importing data");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    string str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=village_master" + message.Replace("BindImport", string.Empty));

                    SQLiteDB<VillageModel> sqLiteDB_Village = new SQLiteDB<VillageModel>();
                    // CreateAndBulkInsert receives the raw reply text, and its bool result is
                    // ignored here, so a failed insert does not change Status.
                    sqLiteDB_Village.CreateAndBulkInsert(str);

                    // Each later master uses the same query suffix and waits for the previous
                    // insert to finish. An empty reply for one table does not stop the tables
                    // after it.
                    string sph_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=serviceprovider_master" + message.Replace("BindImport", string.Empty));
                    SQLiteDB<ServiceProviderModel> sqLiteDB_SPH = new SQLiteDB<ServiceProviderModel>();
                    sqLiteDB_SPH.CreateAndBulkInsert(sph_str);

                    string cluster_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=cluster_master" + message.Replace("BindImport", string.Empty));
                    SQLiteDB<ClusterModel> sqLiteDB_Cluster = new SQLiteDB<ClusterModel>();
                    sqLiteDB_Cluster.CreateAndBulkInsert(cluster_str);

                    string household_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=household_master" + message.Replace("BindImport", string.Empty));
                    SQLiteDB<HouseHoldModel> sqLiteDB_HouseHold = new SQLiteDB<HouseHoldModel>();
                    sqLiteDB_HouseHold.CreateAndBulkInsert(household_str);

                    string sd_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=staffdesignation" + message.Replace("BindImport", string.Empty));
                    SQLiteDB<StaffDesignationModel> sqLiteDB_StaffDesignation = new SQLiteDB<StaffDesignationModel>();
                    sqLiteDB_StaffDesignation.CreateAndBulkInsert(sd_str);

                    string outlet_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=Outlet_Master" + message.Replace("BindImport", string.Empty));
                    SQLiteDB<OutletModel> sqLiteDB_Outlet = new SQLiteDB<OutletModel>();
                    sqLiteDB_Outlet.CreateAndBulkInsert(outlet_str);

                    string placeofTesting_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=PlaceofTesting" + message.Replace("BindImport", string.Empty));
                    SQLiteDB<PlaceofTestingModel> sqLiteDB_PlaceOfTesting = new SQLiteDB<PlaceofTestingModel>();
                    sqLiteDB_PlaceOfTesting.CreateAndBulkInsert(placeofTesting_str);

                    

                    // Status depends only on the village reply: any non-empty village text gives
                    // True, even when another master came back empty. Status.ToString() yields
                    // True or False, so the page receives the string 'True' or 'False'.
                    var Status = true;
                    if (str == string.Empty)
                    {
                        Status = false;
                    }
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        view.LoadUrl("javascript:BindImport('" + Status.ToString() + "');");
                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();
                // Confirm runs right after the thread starts, so the page's alert() returns at
                // once and the outcome arrives later through the BindImport callback.
                result.Confirm();
                return true;
            }

            // Fetches the block and BCCF zone masters with the same query suffix and stores both,
            // but only the block reply is handed to the page.
            if (message.IndexOf("BindBlock") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait, importing data");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    string str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=block_master" + message.Replace("BindBlock", string.Empty));

                    SQLiteDB<BlockModel> sqLiteDB_Block = new SQLiteDB<BlockModel>();
                    sqLiteDB_Block.CreateAndBulkInsert(str);

                    string bccfzone_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=bccfzone_master" + message.Replace("BindBlock", string.Empty));
                    SQLiteDB<BCCFZoneModel> sqLiteDB_BCCFZone = new SQLiteDB<BCCFZoneModel>();
                    sqLiteDB_BCCFZone.CreateAndBulkInsert(bccfzone_str);



                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        // Single quotes are stripped from the reply and ToJsString quotes the
                        // rest, so the page's BindBlock gets the reply text as one string
                        // argument, which is empty when the reply was empty.
                        view.LoadUrl("javascript:BindBlock(" + ToJsString(str.Replace("'",string.Empty)) + ");");
                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();
                result.Confirm();
                return true;
            }

            // Refreshes the same seven masters as BindImport, in the same order, using the suffix
            // after this keyword, and reports back through BindMastersForBCCFCordinator.
            if (message.IndexOf("BindMastersForBCCFCordinator") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait, importing data");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    string village_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=village_master" + message.Replace("BindMastersForBCCFCordinator", string.Empty));

                    SQLiteDB<VillageModel> sqLiteDB_Village = new SQLiteDB<VillageModel>();
                    sqLiteDB_Village.CreateAndBulkInsert(village_str);

                    string sph_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=serviceprovider_master" + message.Replace("BindMastersForBCCFCordinator", string.Empty));
                    SQLiteDB<ServiceProviderModel> sqLiteDB_SPH = new SQLiteDB<ServiceProviderModel>();
                    sqLiteDB_SPH.CreateAndBulkInsert(sph_str);

                    string cluster_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=cluster_master" + message.Replace("BindMastersForBCCFCordinator", string.Empty));
                    SQLiteDB<ClusterModel> sqLiteDB_Cluster = new SQLiteDB<ClusterModel>();
                    sqLiteDB_Cluster.CreateAndBulkInsert(cluster_str);

                    string household_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=household_master" + message.Replace("BindMastersForBCCFCordinator", string.Empty));
                    SQLiteDB<HouseHoldModel> sqLiteDB_HouseHold = new SQLiteDB<HouseHoldModel>();
                    sqLiteDB_HouseHold.CreateAndBulkInsert(household_str);

                    string sd_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=staffdesignation" + message.Replace("BindMastersForBCCFCordinator", string.Empty));
                    SQLiteDB<StaffDesignationModel> sqLiteDB_StaffDesignation = new SQLiteDB<StaffDesignationModel>();
                    sqLiteDB_StaffDesignation.CreateAndBulkInsert(sd_str);

                    string outlet_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=Outlet_Master" + message.Replace("BindMastersForBCCFCordinator", string.Empty));
                    SQLiteDB<OutletModel> sqLiteDB_Outlet = new SQLiteDB<OutletModel>();
                    sqLiteDB_Outlet.CreateAndBulkInsert(outlet_str);

                    string placeofTesting_str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=PlaceofTesting" + message.Replace("BindMastersForBCCFCordinator", string.Empty));
                    SQLiteDB<PlaceofTestingModel> sqLiteDB_PlaceOfTesting = new SQLiteDB<PlaceofTestingModel>();
                    sqLiteDB_PlaceOfTesting.CreateAndBulkInsert(placeofTesting_str);




                    var Status = true;
                    // As in BindImport, only the village reply decides Status; the other six
                    // replies are stored but not checked.
                    if (village_str == string.Empty)
                    {
                        Status = false;
                    }
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        view.LoadUrl("javascript:BindMastersForBCCFCordinator('" + Status.ToString() + "');");
                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();
                result.Confirm();
                return true;
            }

            // Replaces the local case data and resets both supply-chain tables from the server,
            // then stores the server's ASHA and outlet supply-chain counts for the user in
            // EnterBy. The three requests are handled separately, so an empty reply skips only its
            // own drop and count update.
            if (message.IndexOf("BindCaseImport") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait, importing data");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    string str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=casemanagementdetails" + message.Replace("BindCaseImport", string.Empty));

                    SQLiteDB<CaseManagementModel> sqLiteDB_CaseManagement = new SQLiteDB<CaseManagementModel>();
                    // The local case table is dropped and refilled from the server copy when the
                    // server answered. Any case not yet uploaded is lost unless it was exported
                    // first.
                    if (str != string.Empty)
                    {
                        sqLiteDB_CaseManagement.Drop();
                        // The bool result of the insert is ignored, so a reply that fails to
                        // insert still leaves the table dropped and Status True.
                        sqLiteDB_CaseManagement.CreateAndBulkInsert(str);
                    }

                    //supply chain
                    string supplychainstatusstr = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=supplychainstatus" + message.Replace("BindCaseImport", string.Empty));

                    SQLiteDB<ASHASupplyChainModel> sqLiteDB_ASHASupplyChain = new SQLiteDB<ASHASupplyChainModel>();
                    // Supply-chain rows are dropped here when the server answered. The table is
                    // recreated only when a row is next saved, and only the server's count is kept.
                    if (supplychainstatusstr != string.Empty)
                    {
                        sqLiteDB_ASHASupplyChain.Drop();
                    }

                    // Expects the message to be exactly BindCaseImport&EnterBy= followed by the
                    // key. BindCaseImport&EnterBy=12 gives the key 12, while any further
                    // parameters would stay inside the key.
                    string EnterBy = message.Replace("BindCaseImport&EnterBy=", string.Empty).Trim();
                    // The square brackets are stripped so a one-element array such as
                    // [{"supplychaincount":"4"}] parses as a single object. A reply with more
                    // than one element would not parse this way. An empty or non-JSON reply
                    // parses as nothing, and the stored count is then left as it is.
                    dynamic jarr;
                    try
                    {
                        jarr = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(supplychainstatusstr.Replace("[", string.Empty).Replace("]", string.Empty));
                    }
                    catch (JsonException ex)
                    {
                        jarr = null;
                    }
                    if (jarr != null)
                    {
                        // A missing supplychaincount reads as null, and Convert.ToInt64 of a null
                        // string is 0, so the stored total then becomes 0.
                        string TotalASHASupplyChainCount = jarr["supplychaincount"];


                        SQLiteDB<TotalASHASupplyChainModel> sqLiteDB_TotalAshaSupplyChain = new SQLiteDB<TotalASHASupplyChainModel>();
                        // Create runs before the lookup so the totals table exists on first use.
                        // TotalDataNotList then returns the user's current row, or null, in which
                        // case a new model is built.
                        sqLiteDB_TotalAshaSupplyChain.Create();

                        TotalASHASupplyChainModel TotalASHASupplyChainModel = sqLiteDB_TotalAshaSupplyChain.TotalDataNotList(EnterBy, "TotalASHASupplyChainModel");
                        if (TotalASHASupplyChainModel == null)
                        {
                            TotalASHASupplyChainModel = new TotalASHASupplyChainModel();
                        }
                        TotalASHASupplyChainModel.EnterBy = EnterBy;
                        TotalASHASupplyChainModel.TotalCount = Convert.ToInt64(TotalASHASupplyChainCount);

                        // Remove and then Insert store the updated model in place of the one read
                        // above. The server count overwrites the local total, so a reply of 4
                        // leaves TotalCount at 4 whatever it was before.
                        sqLiteDB_TotalAshaSupplyChain.Remove(TotalASHASupplyChainModel);
                        sqLiteDB_TotalAshaSupplyChain.Insert(TotalASHASupplyChainModel);
                    }


                    //Outlet supply chain
                    string outletsupplychainstatusstr = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=outletsupplychainstatus" + message.Replace("BindCaseImport", string.Empty));

                    SQLiteDB<OutletSupplyChainModel> sqLiteDB_OutletSupplyChain = new SQLiteDB<OutletSupplyChainModel>();
                    // The outlet part repeats the supply-chain steps above with
                    // outletsupplychainstatus, the outlet supply-chain table and
                    // outletsupplychaincount.
                    if (outletsupplychainstatusstr != string.Empty)
                    {
                        sqLiteDB_OutletSupplyChain.Drop();
                    }

                    dynamic jarr2;
                    try
                    {
                        jarr2= Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(outletsupplychainstatusstr.Replace("[", string.Empty).Replace("]", string.Empty));
                    }
                    catch (JsonException ex)
                    {
                        jarr2 = null;
                    }
                    if (jarr2 != null)
                    {
                        string TotalOutletSupplyChainCount = jarr2["outletsupplychaincount"];

                        SQLiteDB<TotalOutletSupplyChainModel> sqLiteDB_TotalOutletSupplyChain = new SQLiteDB<TotalOutletSupplyChainModel>();
                        sqLiteDB_TotalOutletSupplyChain.Create();

                        TotalOutletSupplyChainModel TotalOutletSupplyChainModel = sqLiteDB_TotalOutletSupplyChain.TotalDataNotList(EnterBy, "TotalOutletSupplyChainModel");
                        if (TotalOutletSupplyChainModel == null)
                        {
                            TotalOutletSupplyChainModel = new TotalOutletSupplyChainModel();
                        }
                        TotalOutletSupplyChainModel.EnterBy = EnterBy;
                        TotalOutletSupplyChainModel.TotalCount = Convert.ToInt64(TotalOutletSupplyChainCount);

                        sqLiteDB_TotalOutletSupplyChain.Remove(TotalOutletSupplyChainModel);
                        sqLiteDB_TotalOutletSupplyChain.Insert(TotalOutletSupplyChainModel);
                    }


                    var Status = true;
                    // Status reflects only the case reply; empty supply-chain or outlet replies do
                    // not change it.
                    if (str == string.Empty)
                    {
                        Status = false;
                    }
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        view.LoadUrl("javascript:BindCaseImport('" + Status.ToString() + "');");
                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();
                result.Confirm();
                return true;
            }

            // Stores the server's dashboard reply and passes it to the page together with the
            // locally kept ASHA supply-chain total for the user.
            if (message.IndexOf("BindDashboard") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    string str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=dashboard" + message.Replace("BindDashboard", string.Empty));

                    SQLiteDB<DashBoardModel> sqLiteDB_DashBoard = new SQLiteDB<DashBoardModel>();
                    sqLiteDB_DashBoard.CreateAndBulkInsert(str);


                    // The payload after "BindDashboard," is split on '&', and its second part with
                    // EnterBy= removed is the user key. For a payload ending in &EnterBy=9 the key
                    // is 9. The payload needs at least one '&', or sp[1] does not exist.
                    string[] sp = message.Replace("BindDashboard,", string.Empty).Trim().Split("&");

                    SQLiteDB<TotalASHASupplyChainModel> sqLiteDB_TotalSPS = new SQLiteDB<TotalASHASupplyChainModel>();
                    var TotalASHASupplyChain = sqLiteDB_TotalSPS.TotalData(sp[1].Replace("EnterBy=", ""), "TotalASHASupplyChainModel");
                    // The total is "0" when the query returns null or no rows; otherwise it is the
                    // first row's TotalCount, and any further rows are ignored.
                    string TotalSPSSupply = TotalASHASupplyChain == null ? "0" : TotalASHASupplyChain.Count <= 0 ? "0" : TotalASHASupplyChain[0].TotalCount.ToString();

                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        // Quotes are stripped from the dashboard reply, and both values are quoted
                        // by ToJsString, so the page receives two string arguments.
                        view.LoadUrl("javascript:BindDashboard(" + ToJsString(str.Replace("'", string.Empty)) + "," + ToJsString(TotalSPSSupply) + ");");
                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();
                result.Confirm();
                return true;
            }

            // Counts the local cases of one user into seven figures plus the supply-chain total.
            // All of this runs on the UI thread, because the new thread only posts the work back.
            // Confirm is called in OnJsAlert right after the thread starts, before the posted
            // counting has run.
            if (message.IndexOf("BindData") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        // Unlike BindDashboard, the payload after "BindData," is the user key
                        // itself, trimmed.
                        string EnterBy = message.Replace("BindData,", string.Empty).Trim();
                        SQLiteDB<CaseManagementModel> SQLiteDB_CaseManagementModel = new SQLiteDB<CaseManagementModel>();


                        List<CaseManagementModel> CaseManagementModelList = SQLiteDB_CaseManagementModel.TotalData(EnterBy, "CaseManagementModel");
                        string TotalCase = CaseManagementModelList == null ? "0" : CaseManagementModelList.Count.ToString();
                        // The category tests compare lower-cased text, so Negative and NEGATIVE
                        // both count. A null field gives null through ?. and matches no equality
                        // test.
                        string TestedNegative = CaseManagementModelList == null ? "0" : CaseManagementModelList.FindAll(x => x.DiagnosisResult?.ToLower() == "negative").Count.ToString();
                        string TreatmentCompleted = CaseManagementModelList == null ? "0" : CaseManagementModelList.FindAll(x => x.TreatedFully?.ToLower() == "treatment completed").Count.ToString();
                        string TreatmentNotCompleted = CaseManagementModelList == null ? "0" : CaseManagementModelList.FindAll(x => x.TreatedFully?.ToLower() == "not completed").Count.ToString();
                        string TreatmentDeaths = CaseManagementModelList == null ? "0" : CaseManagementModelList.FindAll(x => x.TreatedFully?.ToLower() == "death").Count.ToString();
                        // No treatment yet needs an empty TreatedFully, a DiagnosisDate other than
                        // 0000-00-00 00:00:00, and a result that is not negative. Testing
                        // remaining needs an empty TreatedFully and exactly that date. A case with
                        // TreatedFully "" and that date counts as testing remaining; with a real
                        // date and the result Positive, it counts as no treatment yet. A null
                        // TreatedFully falls into neither.
                        string NoTreatmentYet = CaseManagementModelList == null ? "0" : CaseManagementModelList.FindAll(x => x.TreatedFully?.ToLower() == string.Empty && x.DiagnosisDate != "0000-00-00 00:00:00" && x.DiagnosisResult?.ToLower() != "negative").Count.ToString();
                        string TestingRemaining = CaseManagementModelList == null ? "0" : CaseManagementModelList.FindAll(x => x.TreatedFully?.ToLower() == string.Empty && x.DiagnosisDate == "0000-00-00 00:00:00").Count.ToString();

                        SQLiteDB<TotalASHASupplyChainModel> SQLiteDB_TotalASHASupplyChainModel = new SQLiteDB<TotalASHASupplyChainModel>();
                        var TotalASHASupplyChain = SQLiteDB_TotalASHASupplyChainModel.TotalData(EnterBy, "TotalASHASupplyChainModel");
                        string TotalSpsSupply = TotalASHASupplyChain == null ? "0" : TotalASHASupplyChain.Count <= 0 ? "0" : TotalASHASupplyChain[0].TotalCount.ToString();

                        // All eight values are number texts from Count or TotalCount, so they are
                        // wrapped in plain single quotes rather than passed through ToJsString.
                        view.LoadUrl("javascript:BindData('" + TotalCase + "','" + TestedNegative + "','" + NoTreatmentYet + "','" + TreatmentCompleted + "','" + TreatmentNotCompleted + "','" + TreatmentDeaths + "','" + TestingRemaining + "','" + TotalSpsSupply + "');");
                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();
                result.Confirm();
                return true;
            }

            #region User Master
            // Matched exactly rather than with IndexOf. Downloads the whole user table with no
            // query suffix and reports through a native alert instead of a page callback. An empty
            // reply and a failed insert both produce the failure text.
            if (message == "BindUserImport")
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait, importing data");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    string str = new WebClient().GetDataFromRestService("CMSImport_V3.php?Name=user_master");
                    string alertMessage = "Data Imported Successfully.";
                    if (str == string.Empty)
                    {
                        alertMessage = "Data not Imported.please try again !!!";
                    }
                    else
                    {
                        SQLiteDB<UserModel> sqLiteDB_UserModel = new SQLiteDB<UserModel>();
                        bool ok = sqLiteDB_UserModel.CreateAndBulkInsert(str);
                        if (!ok)
                        {
                            alertMessage = "Data not Imported.please try again !!!";
                        }
                    }
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        new Common().AlertWithOK(alertMessage, view.Context);

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();


                result.Confirm();
                return true;
            }

            // Runs at once on the UI thread. The payload after "ValidatingSignIn," is JSON read
            // into a UserModel, and SelectUser looks up its user_id and password in the imported
            // user table.
            if (message.IndexOf("ValidatingSignIn") >= 0)
            {
                SQLiteDB<UserModel> sqLiteDB_UserModel = new SQLiteDB<UserModel>();

                string _jsonvalues = message.Replace("ValidatingSignIn,", string.Empty).Trim();
                UserModel _loginModel = JsonConvert.DeserializeObject<UserModel>(_jsonvalues);
                UserModel loginModel = sqLiteDB_UserModel.SelectUser(_loginModel.user_id, _loginModel.password);

                var isValid = true;
                string logintype = string.Empty;
                if (loginModel == null)
                {
                    isValid = false;
                }
                else
                {
                    SQLiteDB<LoginUserModel> sqLiteDB_LoginUser = new SQLiteDB<LoginUserModel>();
                    // RemoveAll before the single Insert leaves exactly one logged-in user row,
                    // the one that AllVariables later reads with Get.
                    sqLiteDB_LoginUser.RemoveAll();
                    sqLiteDB_LoginUser.Create();

                    LoginUserModel loginUserModel = new LoginUserModel();
                    logintype = loginModel.logintype.Trim();
                    loginUserModel.logintype = logintype;
                    loginUserModel.user_name = loginModel.user_name.Trim();
                    loginUserModel.user_id = loginModel.user_id.Trim();
                    // Location ids and names are copied only when the id is non-zero, so a user
                    // without a state, district, block or BCCF zone keeps the new model's defaults
                    // for them.
                    if (loginModel.State_id != 0)
                    {
                        loginUserModel.State_id = loginModel.State_id;
                        loginUserModel.State_Name = loginModel.State_Name.Trim();
                    }
                    if (loginModel.District_id != 0)
                    {
                        loginUserModel.District_id = loginModel.District_id;
                        loginUserModel.District_Name = loginModel.District_Name.Trim();
                    }
                    if (loginModel.Block_id != 0)
                    {
                        loginUserModel.Block_id = loginModel.Block_id;
                        loginUserModel.Block_Name = loginModel.Block_Name.Trim();
                    }
                    if (loginModel.BCCFZone_id != 0)
                    {
                        loginUserModel.BCCFZone_id = loginModel.BCCFZone_id;
                        loginUserModel.BCCFZone_Name = loginModel.BCCFZone_Name.Trim();
                    }
                    if (loginModel.BCCF_id != 0)
                        loginUserModel.BCCF_id = loginModel.BCCF_id;

                    sqLiteDB_LoginUser.Insert(loginUserModel);
                }
                // ValidatedSignIn gets 'True' or 'False' and the trimmed login type, which is
                // empty when no user matched.
                view.LoadUrl("javascript:ValidatedSignIn('" + isValid.ToString() + "'," + ToJsString(logintype) + ");");
                result.Confirm();
                return true;
            }
            // Matched exactly. Clearing the login table removes the row that sign-in stored.
            if (message == "Logout")
            {
                SQLiteDB<LoginUserModel> sqLiteDB_LoginUser = new SQLiteDB<LoginUserModel>();
                sqLiteDB_LoginUser.RemoveAll();
                result.Confirm();
                return true;
            }

            // Reads the row stored at sign-in and passes its twelve values to GetAllVariables as
            // quoted strings. Ids are numbers turned into text, so an id that sign-in did not copy
            // arrives as the text of its default value.
            if (message == "AllVariables")
            {
                SQLiteDB<LoginUserModel> sqLiteDB_LoginUser = new SQLiteDB<LoginUserModel>();
                LoginUserModel loginUser = sqLiteDB_LoginUser.Get();

                string logintype = loginUser.logintype.Trim();
                string user_name = loginUser.user_name.Trim();
                string user_id = loginUser.user_id.Trim();
                string State_id = loginUser.State_id.ToString().Trim();
                string State_Name = loginUser.State_Name.Trim();
                string District_id = loginUser.District_id.ToString().Trim();
                string District_Name = loginUser.District_Name.Trim();
                string Block_id = loginUser.Block_id.ToString().Trim();
                // Only the block and BCCF zone names fall back to an empty string when null; the
                // other names are trimmed directly.
                string Block_Name = loginUser.Block_Name == null ? string.Empty : loginUser.Block_Name.Trim();
                string BCCFZone_id = loginUser.BCCFZone_id.ToString().Trim();
                string BCCFZone_Name = loginUser.BCCFZone_Name == null ? string.Empty : loginUser.BCCFZone_Name.Trim();
                string BCCF_id = loginUser.BCCF_id.ToString().Trim();


                view.LoadUrl("javascript:GetAllVariables(" + ToJsString(logintype) + "," + ToJsString(user_name) + "," + ToJsString(user_id) + "," + ToJsString(State_id) + "," + ToJsString(State_Name) + "," + ToJsString(District_id) + "," + ToJsString(District_Name) + "," + ToJsString(Block_id) + "," + ToJsString(Block_Name) + "," + ToJsString(BCCFZone_id) + "," + ToJsString(BCCFZone_Name) + "," + ToJsString(BCCF_id) + ");");
                result.Confirm();
                return true;
            }


            // This lookup and the ones after it run at once on the UI thread. Each queries one
            // local table with the payload after the keyword and comma, then sends the result to
            // the page as one JSON string quoted by ToJsString, which the page parses itself.
            if (message.IndexOf("GetBCCFZoneByBlockId") >= 0)
            {
                SQLiteDB<BCCFZoneModel> sqLiteDB_BCCFZone = new SQLiteDB<BCCFZoneModel>();
                List<BCCFZoneModel> bCCFZones = sqLiteDB_BCCFZone.SelectBCCFZoneListByBlockId(message.Replace("GetBCCFZoneByBlockId,", string.Empty));
                var json = JsonConvert.SerializeObject(bCCFZones);
                view.LoadUrl("javascript:GetBCCFZoneByBlockId(" + ToJsString(json) + ");");
                result.Confirm();
                return true;
            }

            // Matched exactly and takes no payload; the whole village table is sent.
            if (message == "GetVillage")
            {
                SQLiteDB<VillageModel> sqLiteDB_Village = new SQLiteDB<VillageModel>();
                List<VillageModel> villages = sqLiteDB_Village.GetList();
                var json = JsonConvert.SerializeObject(villages);
                view.LoadUrl("javascript:GetVillage(" + ToJsString(json) + ");");
                result.Confirm();
                return true;
            }

            if (message == "GetPlaceofTesting")
            {
                SQLiteDB<PlaceofTestingModel> sqLiteDB_PlaceofTesting = new SQLiteDB<PlaceofTestingModel>();
                List<PlaceofTestingModel> placeofTestings = sqLiteDB_PlaceofTesting.GetList();
                var json = JsonConvert.SerializeObject(placeofTestings);
                view.LoadUrl("javascript:GetPlaceofTesting(" + ToJsString(json) + ");");
                result.Confirm();
                return true;
            }

            if (message.IndexOf("GetServiceProviderByVillageId") >= 0)
            {
                SQLiteDB<ServiceProviderModel> sqLiteDB_ServiceProvider = new SQLiteDB<ServiceProviderModel>();
                List<ServiceProviderModel> serviceProviders = sqLiteDB_ServiceProvider.SelectServiceProviderList(message.Replace("GetServiceProviderByVillageId,", string.Empty));
                var json = JsonConvert.SerializeObject(serviceProviders);
                view.LoadUrl("javascript:GetServiceProviderByVillageId(" + ToJsString(json) + ");");
                result.Confirm();
                return true;
            }

            if (message.IndexOf("GetOutletByVillageId") >= 0)
            {
                SQLiteDB<OutletModel> sqLiteDB_Outlet = new SQLiteDB<OutletModel>();
                List<OutletModel> outlets = sqLiteDB_Outlet.SelectOutletList(message.Replace("GetOutletByVillageId,", string.Empty));
                var json = JsonConvert.SerializeObject(outlets);
                view.LoadUrl("javascript:GetOutletByVillageId(" + ToJsString(json) + ");");
                result.Confirm();
                return true;
            }

            if (message.IndexOf("GetClusterByVillageId") >= 0)
            {
                SQLiteDB<ClusterModel> sqLiteDB_Cluster = new SQLiteDB<ClusterModel>();
                List<ClusterModel> clusters = sqLiteDB_Cluster.SelectClusterList(message.Replace("GetClusterByVillageId,", string.Empty));
                var json = JsonConvert.SerializeObject(clusters);
                view.LoadUrl("javascript:GetClusterByVillageId(" + ToJsString(json) + ");");
                result.Confirm();
                return true;
            }

            if (message.IndexOf("GetHouseHoldByVillageName") >= 0)
            {
                SQLiteDB<CaseManagementModel> sqLiteDB_HouseHold = new SQLiteDB<CaseManagementModel>();
                // The payload is split on '&', so SelectHouseHoldList receives each part as a
                // separate string. This lookup reads the case table, not the household master.
                List<CaseManagementModel> household = sqLiteDB_HouseHold.SelectHouseHoldList(message.Replace("GetHouseHoldByVillageName,", string.Empty).Split("&"));
                var json = JsonConvert.SerializeObject(household);
                view.LoadUrl("javascript:GetHouseHoldByVillageName(" + ToJsString(json) + ");");
                result.Confirm();
                return true;
            }


            if (message == "GetSuperviserDesignation")
            {
                SQLiteDB<StaffDesignationModel> sqLiteDB_StaffDesignation = new SQLiteDB<StaffDesignationModel>();
                List<StaffDesignationModel> staffDesignations = sqLiteDB_StaffDesignation.GetList();
                var json = JsonConvert.SerializeObject(staffDesignations);
                view.LoadUrl("javascript:GetSuperviserDesignation(" + ToJsString(json) + ");");
                result.Confirm();
                return true;
            }

            // Nothing is uploaded here. The form is saved into the local supply-chain table, and
            // the user's running total goes up by one; SaveSupplyChain later uploads the rows of
            // that table.
            if (message.IndexOf("ExportSupplyData") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        string sValue = message.Replace("ExportSupplyData,", string.Empty).Trim();

                        bool isvalue = false;
                        SQLiteDB<ASHASupplyChainModel> SQLiteDB_ASHASupplyChain = new SQLiteDB<ASHASupplyChainModel>();
                        // The page sends name=value pairs joined by '&'. Swapping '&' for "," and
                        // '=' for ":" yields JSON only when the text already starts with {" and
                        // ends with "}. For example, {"EnterBy=5&Qty=2"} becomes
                        // {"EnterBy":"5","Qty":"2"}. Values must therefore hold no '&', '=' or
                        // '"'.
                        ASHASupplyChainModel ASHASupplyChain = JsonConvert.DeserializeObject<ASHASupplyChainModel>(sValue.Replace("&", "\",\"").Replace("=", "\":\""));
                        // The same JSON text is used twice: once above to read EnterBy from a
                        // model, and once here for the stored row.
                        isvalue = SQLiteDB_ASHASupplyChain.CreateAndSingleInsert(sValue.Replace("&", "\",\"").Replace("=", "\":\""));


                        //add  to TotalASHASupplyChainModel
                        if (isvalue == true)
                        {
                            SQLiteDB<TotalASHASupplyChainModel> sqLiteDB_TotalAshaSupplyChain = new SQLiteDB<TotalASHASupplyChainModel>();
                            sqLiteDB_TotalAshaSupplyChain.Create();

                            TotalASHASupplyChainModel TotalASHASupplyChainModel = sqLiteDB_TotalAshaSupplyChain.TotalDataNotList(ASHASupplyChain.EnterBy, "TotalASHASupplyChainModel");
                            if (TotalASHASupplyChainModel == null)
                            {
                                TotalASHASupplyChainModel = new TotalASHASupplyChainModel();
                            }
                            TotalASHASupplyChainModel.EnterBy = ASHASupplyChain.EnterBy;
                            // The total is the stored count plus one, so a user at 4 moves to 5;
                            // with no stored row, the new model starts from its default count.
                            TotalASHASupplyChainModel.TotalCount = TotalASHASupplyChainModel.TotalCount + 1;

                            sqLiteDB_TotalAshaSupplyChain.Remove(TotalASHASupplyChainModel);
                            sqLiteDB_TotalAshaSupplyChain.Insert(TotalASHASupplyChainModel);
                        }


                        // Saved gets 'True' or 'False'. Confirm comes after the save, so the
                        // page's alert() stays blocked until the row is stored.
                        view.LoadUrl("javascript:Saved('" + isvalue.ToString() + "');");
                        result.Confirm();
                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();

                return true;
            }

            // Performs the same local save and total increment as ExportSupplyData, for the outlet
            // supply-chain table and TotalOutletSupplyChainModel, and answers through the same
            // Saved callback.
            if (message.IndexOf("ExportOutletData") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        string sValue = message.Replace("ExportOutletData,", string.Empty).Trim();

                        bool isvalue = false;
                        SQLiteDB<OutletSupplyChainModel> SQLiteDB_OutletSupplyChain = new SQLiteDB<OutletSupplyChainModel>();
                        OutletSupplyChainModel outletSupplyChainModel = JsonConvert.DeserializeObject<OutletSupplyChainModel>(sValue.Replace("&", "\",\"").Replace("=", "\":\""));
                        isvalue = SQLiteDB_OutletSupplyChain.CreateAndSingleInsert(sValue.Replace("&", "\",\"").Replace("=", "\":\""));

                        //add  to TotalOutletSupplyChainModel
                        if (isvalue == true)
                        {
                            SQLiteDB<TotalOutletSupplyChainModel> sqLiteDB_TotalOutletSupplyChain = new SQLiteDB<TotalOutletSupplyChainModel>();
                            sqLiteDB_TotalOutletSupplyChain.Create();

                            TotalOutletSupplyChainModel TotalOutletSupplyChainModel = sqLiteDB_TotalOutletSupplyChain.TotalDataNotList(outletSupplyChainModel.EnterBy, "TotalOutletSupplyChainModel");
                            if (TotalOutletSupplyChainModel == null)
                            {
                                TotalOutletSupplyChainModel = new TotalOutletSupplyChainModel();
                            }
                            TotalOutletSupplyChainModel.EnterBy = outletSupplyChainModel.EnterBy;
                            TotalOutletSupplyChainModel.TotalCount = TotalOutletSupplyChainModel.TotalCount + 1;

                            sqLiteDB_TotalOutletSupplyChain.Remove(TotalOutletSupplyChainModel);
                            sqLiteDB_TotalOutletSupplyChain.Insert(TotalOutletSupplyChainModel);
                        }

                        view.LoadUrl("javascript:Saved('" + isvalue.ToString() + "');");
                        result.Confirm();

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();

                return true;
            }

            if (message.IndexOf("GetPatients") >= 0)
            {
                SQLiteDB<CaseManagementModel> SQLiteDB_CaseManagementModel = new SQLiteDB<CaseManagementModel>();
                // SelectPatientList receives the payload after "GetPatients," as it stands, and
                // the list it returns goes to the page as a JSON string.
                var CaseManagementModels = SQLiteDB_CaseManagementModel.SelectPatientList(message.Replace("GetPatients,", string.Empty));

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(CaseManagementModels);
                view.LoadUrl("javascript:GetPatients(" + ToJsString(json) + ");");
                result.Confirm();
                return true;
            }
            #endregion User Master

            #region CMS  
            // Adds a new case from the first form tab after checking that no case with the same
            // household id and village exists. The whole payload is turned into JSON up front,
            // with the same pair swapping as ExportSupplyData.
            if (message.IndexOf("SaveCMSTab1Data") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        string sValue = message.Replace("SaveCMSTab1Data,", string.Empty).Trim().Replace("&", "\",\"").Replace("=", "\":\"");

                        bool isvalue = false;
                        SQLiteDB<CaseManagementModel> SQLiteDB_CaseManagementModel = new SQLiteDB<CaseManagementModel>();
                        CaseManagementModel CaseManagementModel = JsonConvert.DeserializeObject<CaseManagementModel>(sValue);
                        // When the household id or the village is empty, nothing is saved and
                        // SavedCMSTab1 is not called, though the alert is still confirmed below. A
                        // null value is not string.Empty, so it passes this test.
                        if (CaseManagementModel.HouseHoldID != string.Empty && CaseManagementModel.Village != string.Empty)
                        {
                            CaseManagementModel IsExistsHouseHoldIDWithVillage = SQLiteDB_CaseManagementModel.SelectExistsHouseHoldIDWithVillage(CaseManagementModel.HouseHoldID, CaseManagementModel.Village);
                            if (IsExistsHouseHoldIDWithVillage == null)
                            {
                                isvalue = SQLiteDB_CaseManagementModel.CreateAndSingleInsert(sValue);
                                view.LoadUrl("javascript:SavedCMSTab1('" + isvalue.ToString() + "');");
                            }
                            else
                            {
                                // An empty argument tells the page that the household id is
                                // already used in this village; 'False' means the insert itself
                                // did not succeed.
                                view.LoadUrl("javascript:SavedCMSTab1('');");
                            }
                        }
                        result.Confirm();
                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();

                return true;
            }

            // Tabs two to seven each update an existing case through their own UpdateCMSTab method
            // and answer through the matching SavedCMSTab callback. None of them checks for
            // duplicates or inserts a new row.
            if (message.IndexOf("SaveCMSTab2Data") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        string sValue = message.Replace("SaveCMSTab2Data,", string.Empty).Trim();

                        bool isvalue = false;
                        SQLiteDB<CaseManagementModel> SQLiteDB_CaseManagementModel = new SQLiteDB<CaseManagementModel>();
                        CaseManagementModel CaseManagementModel = JsonConvert.DeserializeObject<CaseManagementModel>(sValue.Replace("&", "\",\"").Replace("=", "\":\""));

                        isvalue = SQLiteDB_CaseManagementModel.UpdateCMSTab2(CaseManagementModel);

                        view.LoadUrl("javascript:SavedCMSTab2('" + isvalue.ToString() + "');");
                        result.Confirm();

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();

                return true;
            }

            if (message.IndexOf("SaveCMSTab3Data") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        string sValue = message.Replace("SaveCMSTab3Data,", string.Empty).Trim();

                        bool isvalue = false;
                        SQLiteDB<CaseManagementModel> SQLiteDB_CaseManagementModel = new SQLiteDB<CaseManagementModel>();
                        CaseManagementModel CaseManagementModel = JsonConvert.DeserializeObject<CaseManagementModel>(sValue.Replace("&", "\",\"").Replace("=", "\":\""));

                        isvalue = SQLiteDB_CaseManagementModel.UpdateCMSTab3(CaseManagementModel);

                        view.LoadUrl("javascript:SavedCMSTab3('" + isvalue.ToString() + "');");
                        result.Confirm();

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();

                return true;
            }

            if (message.IndexOf("SaveCMSTab4Data") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        string sValue = message.Replace("SaveCMSTab4Data,", string.Empty).Trim();

                        bool isvalue = false;
                        SQLiteDB<CaseManagementModel> SQLiteDB_CaseManagementModel = new SQLiteDB<CaseManagementModel>();
                        CaseManagementModel CaseManagementModel = JsonConvert.DeserializeObject<CaseManagementModel>(sValue.Replace("&", "\",\"").Replace("=", "\":\""));

                        isvalue = SQLiteDB_CaseManagementModel.UpdateCMSTab4(CaseManagementModel);

                        view.LoadUrl("javascript:SavedCMSTab4('" + isvalue.ToString() + "');");
                        result.Confirm();

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();

                return true;
            }

            if (message.IndexOf("SaveCMSTab5Data") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        string sValue = message.Replace("SaveCMSTab5Data,", string.Empty).Trim();

                        bool isvalue = false;
                        SQLiteDB<CaseManagementModel> SQLiteDB_CaseManagementModel = new SQLiteDB<CaseManagementModel>();
                        CaseManagementModel CaseManagementModel = JsonConvert.DeserializeObject<CaseManagementModel>(sValue.Replace("&", "\",\"").Replace("=", "\":\""));

                        isvalue = SQLiteDB_CaseManagementModel.UpdateCMSTab5(CaseManagementModel);

                        view.LoadUrl("javascript:SavedCMSTab5('" + isvalue.ToString() + "');");
                        result.Confirm();

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();

                return true;
            }

            if (message.IndexOf("SaveCMSTab6Data") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        string sValue = message.Replace("SaveCMSTab6Data,", string.Empty).Trim();

                        bool isvalue = false;
                        SQLiteDB<CaseManagementModel> SQLiteDB_CaseManagementModel = new SQLiteDB<CaseManagementModel>();
                        CaseManagementModel CaseManagementModel = JsonConvert.DeserializeObject<CaseManagementModel>(sValue.Replace("&", "\",\"").Replace("=", "\":\""));

                        isvalue = SQLiteDB_CaseManagementModel.UpdateCMSTab6(CaseManagementModel);

                        view.LoadUrl("javascript:SavedCMSTab6('" + isvalue.ToString() + "');");
                        result.Confirm();

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();

                return true;
            }

            if (message.IndexOf("SaveCMSTab7Data") >= 0)
            {
                ProgressDialog progress = new Common().ShowProgressBar(view.Context, "Please wait");
                progress.Show();
                Thread thread = new Thread(delegate ()
                {
                    ((MainActivity)view.Context).RunOnUiThread(() =>
                    {
                        string sValue = message.Replace("SaveCMSTab7Data,", string.Empty).Trim();

                        bool isvalue = false;
                        SQLiteDB<CaseManagementModel> SQLiteDB_CaseManagementModel = new SQLiteDB<CaseManagementModel>();
                        CaseManagementModel CaseManagementModel = JsonConvert.DeserializeObject<CaseManagementModel>(sValue.Replace("&", "\",\"").Replace("=", "\":\""));

                        isvalue = SQLiteDB_CaseManagementModel.UpdateCMSTab7(CaseManagementModel);

                        view.LoadUrl("javascript:SavedCMSTab7('" + isvalue.ToString() + "');");
                        result.Confirm();

                        progress.Hide();
                        progress.Dismiss();
                    });
                });
                thread.Start();

                return true;
            }

            if (message.IndexOf("GetPatientDetails") >= 0)
            {
                SQLiteDB<CaseManagementModel> SQLiteDB_CaseManagementModel = new SQLiteDB<CaseManagementModel>();
                var CaseManagementModel = SQLiteDB_CaseManagementModel.SelectPatientDetails(message.Replace("GetPatientDetails,", string.Empty));
                // SetDefault runs before serializing, so the page sees the default dates, counts
                // and empty strings in place of nulls. No save call follows, so the stored case
                // keeps its values.
                SetDefault(CaseManagementModel);
                var json = JsonConvert.SerializeObject(CaseManagementModel);
                view.LoadUrl("javascript:GetPatientDetails(" + ToJsString(json) + ");");
                result.Confirm();
                return true;
            }
            #endregion CMS

            // Any other message falls through to the base handler, which lets the WebView show its
            // ordinary alert dialog.
            return base.OnJsAlert(view, url, message, result);
        }

        private static string ToJsString(string value)
        {
            return JsonConvert.ToString(value ?? string.Empty, '\'', StringEscapeHandling.EscapeHtml).Replace("%", "\\u0025");
        }

        /// <summary>
        /// Turns a record's JSON into form-encoded text with each name and value URL-encoded, so a
        /// value may hold ',', ':', '&amp;' or any other character. A null value is sent as null.
        /// </summary>
        private static string ToFormContent(string json)
        {
            // Each JSON value must be a string or another single value, because the JSON is read
            // back as a string dictionary; an object or array value would fail to parse. For
            // {"Name":"A&B","Note":null}, the result is Name=A%26B&Note=null.
            return string.Join("&", JsonConvert.DeserializeObject<Dictionary<string, string>>(json).Select(field => Uri.EscapeDataString(field.Key) + "=" + Uri.EscapeDataString(field.Value ?? "null")));
        }

        /// <summary>
        /// Fills gaps in a case record in place. A listed date field that is null or empty becomes
        /// 0000-00-00, each of the four Tota counts becomes 0, and a listed text field that is null
        /// becomes an empty string. Fields not listed keep their values. It runs before an upload
        /// and before details go to the page, so both see the same defaults.
        /// </summary>
        public void SetDefault(CaseManagementModel CaseManagementModel)
        {
            // Pregnant and the text fields at the end use only a null test, so a blank value is
            // kept as it is rather than replaced.
            CaseManagementModel.Pregnant = CaseManagementModel.Pregnant != null ? CaseManagementModel.Pregnant : string.Empty;
            // Dates use string.IsNullOrEmpty, so both null and "" become 0000-00-00, while a date
            // that is already set passes through unchanged.
            CaseManagementModel.DiagnosisDate = !string.IsNullOrEmpty(CaseManagementModel.DiagnosisDate) ? CaseManagementModel.DiagnosisDate : "0000-00-00";
            CaseManagementModel.RDTBSCDate = !string.IsNullOrEmpty(CaseManagementModel.RDTBSCDate) ? CaseManagementModel.RDTBSCDate : "0000-00-00";
            CaseManagementModel.SlideDisDate = !string.IsNullOrEmpty(CaseManagementModel.SlideDisDate) ? CaseManagementModel.SlideDisDate : "0000-00-00";
            CaseManagementModel.TreatmentDate = !string.IsNullOrEmpty(CaseManagementModel.TreatmentDate) ? CaseManagementModel.TreatmentDate : "0000-00-00";
            CaseManagementModel.PFDay1 = !string.IsNullOrEmpty(CaseManagementModel.PFDay1) ? CaseManagementModel.PFDay1 : "0000-00-00";
            CaseManagementModel.PFDay2 = !string.IsNullOrEmpty(CaseManagementModel.PFDay2) ? CaseManagementModel.PFDay2 : "0000-00-00";
            CaseManagementModel.PFDay3 = !string.IsNullOrEmpty(CaseManagementModel.PFDay3) ? CaseManagementModel.PFDay3 : "0000-00-00";
            CaseManagementModel.PFDay4 = !string.IsNullOrEmpty(CaseManagementModel.PFDay4) ? CaseManagementModel.PFDay4 : "0000-00-00";
            CaseManagementModel.PFDay5 = !string.IsNullOrEmpty(CaseManagementModel.PFDay5) ? CaseManagementModel.PFDay5 : "0000-00-00";
            CaseManagementModel.PFDay6 = !string.IsNullOrEmpty(CaseManagementModel.PFDay6) ? CaseManagementModel.PFDay6 : "0000-00-00";
            CaseManagementModel.PFDay7 = !string.IsNullOrEmpty(CaseManagementModel.PFDay7) ? CaseManagementModel.PFDay7 : "0000-00-00";
            CaseManagementModel.PVDay1 = !string.IsNullOrEmpty(CaseManagementModel.PVDay1) ? CaseManagementModel.PVDay1 : "0000-00-00";
            CaseManagementModel.PVDay2 = !string.IsNullOrEmpty(CaseManagementModel.PVDay2) ? CaseManagementModel.PVDay2 : "0000-00-00";
            CaseManagementModel.PVDay3 = !string.IsNullOrEmpty(CaseManagementModel.PVDay3) ? CaseManagementModel.PVDay3 : "0000-00-00";
            CaseManagementModel.PVDay4 = !string.IsNullOrEmpty(CaseManagementModel.PVDay4) ? CaseManagementModel.PVDay4 : "0000-00-00";
            CaseManagementModel.PVDay5 = !string.IsNullOrEmpty(CaseManagementModel.PVDay5) ? CaseManagementModel.PVDay5 : "0000-00-00";
            CaseManagementModel.PVDay6 = !string.IsNullOrEmpty(CaseManagementModel.PVDay6) ? CaseManagementModel.PVDay6 : "0000-00-00";
            CaseManagementModel.PVDay7 = !string.IsNullOrEmpty(CaseManagementModel.PVDay7) ? CaseManagementModel.PVDay7 : "0000-00-00";
            CaseManagementModel.PVDay8 = !string.IsNullOrEmpty(CaseManagementModel.PVDay8) ? CaseManagementModel.PVDay8 : "0000-00-00";
            CaseManagementModel.PVDay9 = !string.IsNullOrEmpty(CaseManagementModel.PVDay9) ? CaseManagementModel.PVDay9 : "0000-00-00";
            CaseManagementModel.PVDay10 = !string.IsNullOrEmpty(CaseManagementModel.PVDay10) ? CaseManagementModel.PVDay10 : "0000-00-00";
            CaseManagementModel.PVDay11 = !string.IsNullOrEmpty(CaseManagementModel.PVDay11) ? CaseManagementModel.PVDay11 : "0000-00-00";
            CaseManagementModel.PVDay12 = !string.IsNullOrEmpty(CaseManagementModel.PVDay12) ? CaseManagementModel.PVDay12 : "0000-00-00";
            CaseManagementModel.PVDay13 = !string.IsNullOrEmpty(CaseManagementModel.PVDay13) ? CaseManagementModel.PVDay13 : "0000-00-00";
            CaseManagementModel.PVDay14 = !string.IsNullOrEmpty(CaseManagementModel.PVDay14) ? CaseManagementModel.PVDay14 : "0000-00-00";
            CaseManagementModel.PVDay15 = !string.IsNullOrEmpty(CaseManagementModel.PVDay15) ? CaseManagementModel.PVDay15 : "0000-00-00";
            CaseManagementModel.PQPFDay1 = !string.IsNullOrEmpty(CaseManagementModel.PQPFDay1) ? CaseManagementModel.PQPFDay1 : "0000-00-00";
            CaseManagementModel.PQPFDay2 = !string.IsNullOrEmpty(CaseManagementModel.PQPFDay2) ? CaseManagementModel.PQPFDay2 : "0000-00-00";
            CaseManagementModel.PQPFDay3 = !string.IsNullOrEmpty(CaseManagementModel.PQPFDay3) ? CaseManagementModel.PQPFDay3 : "0000-00-00";
            CaseManagementModel.TreatmentEndDate = !string.IsNullOrEmpty(CaseManagementModel.TreatmentEndDate) ? CaseManagementModel.TreatmentEndDate : "0000-00-00";
            CaseManagementModel.TreatmentCompletedDate = !string.IsNullOrEmpty(CaseManagementModel.TreatmentCompletedDate) ? CaseManagementModel.TreatmentCompletedDate : "0000-00-00";
            CaseManagementModel.FirstFollowUp = !string.IsNullOrEmpty(CaseManagementModel.FirstFollowUp) ? CaseManagementModel.FirstFollowUp : "0000-00-00";
            CaseManagementModel.SecondFollowUp = !string.IsNullOrEmpty(CaseManagementModel.SecondFollowUp) ? CaseManagementModel.SecondFollowUp : "0000-00-00";
            CaseManagementModel.ThirdFollowUp = !string.IsNullOrEmpty(CaseManagementModel.ThirdFollowUp) ? CaseManagementModel.ThirdFollowUp : "0000-00-00";
            CaseManagementModel.BTestAfterTreatment = !string.IsNullOrEmpty(CaseManagementModel.BTestAfterTreatment) ? CaseManagementModel.BTestAfterTreatment : "0000-00-00";
            CaseManagementModel.DateOfDeath = !string.IsNullOrEmpty(CaseManagementModel.DateOfDeath) ? CaseManagementModel.DateOfDeath : "0000-00-00";
            CaseManagementModel.SupervisedDate = !string.IsNullOrEmpty(CaseManagementModel.SupervisedDate) ? CaseManagementModel.SupervisedDate : "0000-00-00";
            CaseManagementModel.LastUpdateDate = !string.IsNullOrEmpty(CaseManagementModel.LastUpdateDate) ? CaseManagementModel.LastUpdateDate : "0000-00-00";
            CaseManagementModel.ReferalDate = !string.IsNullOrEmpty(CaseManagementModel.ReferalDate) ? CaseManagementModel.ReferalDate : "0000-00-00";
            CaseManagementModel.DateofFever = !string.IsNullOrEmpty(CaseManagementModel.DateofFever) ? CaseManagementModel.DateofFever : "0000-00-00";
            // The four Tota counts get "0" when null or empty, so they are never sent blank or as
            // the text null.
            CaseManagementModel.TotaFMembers = !string.IsNullOrEmpty(CaseManagementModel.TotaFMembers) ? CaseManagementModel.TotaFMembers : "0";
            CaseManagementModel.TotaFMembersTreated = !string.IsNullOrEmpty(CaseManagementModel.TotaFMembersTreated) ? CaseManagementModel.TotaFMembersTreated : "0";
            CaseManagementModel.TotaVMalariaPatient = !string.IsNullOrEmpty(CaseManagementModel.TotaVMalariaPatient) ? CaseManagementModel.TotaVMalariaPatient : "0";
            CaseManagementModel.TotaVMembersFever = !string.IsNullOrEmpty(CaseManagementModel.TotaVMembersFever) ? CaseManagementModel.TotaVMembersFever : "0";
            CaseManagementModel.PregnantTrimester = CaseManagementModel.PregnantTrimester != null ? CaseManagementModel.PregnantTrimester : string.Empty;
            CaseManagementModel.OtherSymptoms = CaseManagementModel.OtherSymptoms != null ? CaseManagementModel.OtherSymptoms : string.Empty;
            CaseManagementModel.DiagnosisType = CaseManagementModel.DiagnosisType != null ? CaseManagementModel.DiagnosisType : string.Empty;
            CaseManagementModel.DiagnosisResult = CaseManagementModel.DiagnosisResult != null ? CaseManagementModel.DiagnosisResult : string.Empty;
            CaseManagementModel.ReferalReason = CaseManagementModel.ReferalReason != null ? CaseManagementModel.ReferalReason : string.Empty;
            CaseManagementModel.ReferalPlace = CaseManagementModel.ReferalPlace != null ? CaseManagementModel.ReferalPlace : string.Empty;
            CaseManagementModel.TreatedFully = CaseManagementModel.TreatedFully != null ? CaseManagementModel.TreatedFully : string.Empty;
            CaseManagementModel.BloodTestResult = CaseManagementModel.BloodTestResult != null ? CaseManagementModel.BloodTestResult : string.Empty;
            CaseManagementModel.NotFullyTreatedReason = CaseManagementModel.NotFullyTreatedReason != null ? CaseManagementModel.NotFullyTreatedReason : string.Empty;
            CaseManagementModel.PlaceOfDeath = CaseManagementModel.PlaceOfDeath != null ? CaseManagementModel.PlaceOfDeath : string.Empty;
            CaseManagementModel.FirstFollowUpRemarks = CaseManagementModel.FirstFollowUpRemarks != null ? CaseManagementModel.FirstFollowUpRemarks : string.Empty;
            CaseManagementModel.SecondFollowUpRemarks = CaseManagementModel.SecondFollowUpRemarks != null ? CaseManagementModel.SecondFollowUpRemarks : string.Empty;
            CaseManagementModel.ThirdFollowUpRemarks = CaseManagementModel.ThirdFollowUpRemarks != null ? CaseManagementModel.ThirdFollowUpRemarks : string.Empty;
            CaseManagementModel.SuperviserName = CaseManagementModel.SuperviserName != null ? CaseManagementModel.SuperviserName : string.Empty;
            CaseManagementModel.SuperviserDesignation = CaseManagementModel.SuperviserDesignation != null ? CaseManagementModel.SuperviserDesignation : string.Empty;
            CaseManagementModel.PlaceofTesting = CaseManagementModel.PlaceofTesting != null ? CaseManagementModel.PlaceofTesting : string.Empty;

        }
    }
}
