/*
 * Wraps sqlite-net access to one database file, MTTA.db, in the app's local data folder, for any
 * model type T. Every method opens its own connection, runs one table operation or parameterised
 * SQL statement, and disposes the connection, so no connection state is shared between calls. The
 * generic methods create, fill, clear, drop and read the table mapped from T, while the typed
 * methods query or update specific model tables whatever T is. SQLite errors are caught and turned
 * into false, null, an empty list or default(T), so callers must check return values rather than
 * expect exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using SQLite;

namespace MalariaTreatmentTrackingApp
{
    /// <summary>
    /// T needs a public parameterless constructor because sqlite-net and Json.NET build instances
    /// of it when reading rows and deserialising.
    /// </summary>
    public class SQLiteDB<T> where T : new()
    {
        /// <summary>
        /// Only ever read, as the fallback result of Get and TotalDataNotList, so it holds
        /// default(T), which is null for class models.
        /// </summary>
        T data;
        /// <summary>
        /// Every connection combines this folder with MTTA.db, so all instances, whatever their T,
        /// share the same database file.
        /// </summary>
        string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// Creates T's table if it does not exist yet; returns false only when SQLite reports an
        /// error.
        /// </summary>
        public bool Create()
        {
            try
            {
                // The true argument makes sqlite-net store DateTime values as ticks; every
                // connection here passes it, so dates written and read stay in one format.
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    db.CreateTable<T>();
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Inserts one row built from the model's mapped properties; a SQLite error such as a
        /// constraint violation yields false instead of throwing.
        /// </summary>
        public bool Insert(T Model)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    db.Insert(Model);
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Drops T's whole table, data included; Create must run again before the table can be
        /// used.
        /// </summary>
        public bool Drop()
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    db.DropTable<T>();
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces T's table contents with a JSON array: creates the table, deserialises str into
        /// a List&lt;T&gt;, clears old rows only if the array is non-empty, then inserts each item.
        /// An empty array leaves the existing rows untouched and returns true. Invalid JSON, or a
        /// literal null that gives a null list, ends in the general catch and returns false.
        /// </summary>
        public bool CreateAndBulkInsert(string str)
        {
            try
            {
                this.Create();
                List<T> Items = JsonConvert.DeserializeObject<List<T>>(str);
                if(Items.Count > 0)
                {
                    this.RemoveAll();
                }
                
                // Insert is evaluated before the && so every item is still attempted after a
                // failure; for example, three items with the second failing insert the first and
                // third and return false.
                bool inserted = true;
                foreach (T item in Items)
                {
                    inserted = this.Insert(item) && inserted;
                }
                return inserted;
            }
            catch (SQLiteException ex)
            {
                return false;
            }
            catch(Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Creates T's table and adds one object deserialised from str, leaving existing rows in
        /// place; bad JSON is caught by the general catch and returns false.
        /// </summary>
        public bool CreateAndSingleInsert(string str)
        {
            try
            {
                this.Create();
                T Item = JsonConvert.DeserializeObject<T>(str);
                return this.Insert(Item);
            }
            catch (SQLiteException ex)
            {
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the row whose primary key value matches the model's.
        /// </summary>
        public bool Remove(T Model)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    db.Delete(Model);
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Empties T's table but keeps its schema, unlike Drop.
        /// </summary>
        public bool RemoveAll()
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    db.DeleteAll<T>();
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads every row of T's table; a SQLite error, for example a missing table, gives an
        /// empty list rather than null.
        /// </summary>
        public List<T> GetList()
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    // ToList runs the query before the using block disposes the connection.
                    return db.Table<T>().ToList();
                }
            }
            catch (SQLiteException ex)
            {
                return new List<T>();
            }
        }

        /// <summary>
        /// Returns the first row in table order, or default(T) both when the table is empty and
        /// when SQLite fails, so callers cannot tell the two cases apart.
        /// </summary>
        public T Get()
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Table<T>().FirstOrDefault();
                }
            }
            catch (SQLiteException ex)
            {
                return this.data;
            }
        }

        /// <summary>
        /// Writes the login type, password and state id of the row with the same user_id, whatever
        /// T is. Returns true whether or not a row matched, since no affected count is read.
        /// </summary>
        public bool UpdateUser(UserModel UserModel)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    db.Query<UserModel>("UPDATE UserModel set logintype=?, password=?, State_id=? Where user_id=?", UserModel.logintype, UserModel.password, UserModel.State_id, UserModel.user_id);
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Each UpdateCMSTab method rewrites one group of CaseManagementModel columns for the row
        /// with the given TempId, always setting LastUpdateDate and Tag too. Values bind to the ?
        /// placeholders by position, so the argument list must stay in the same order as the SET
        /// clause. Returns true only when at least one row changed; an unknown TempId gives false.
        /// </summary>
        public bool UpdateCMSTab2(CaseManagementModel CaseManagementModel)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    var result = db.Execute("UPDATE CaseManagementModel set Pregnant=?, PregnantTrimester=?, DiagnosisDate=?,DateofFever=?, OtherSymptoms=?,DiagnosisType=?,RDTBSCDate=?,SlideDisDate=?,DiagnosisResult=?,LastUpdateDate=?,Status=?,Tag=?,PlaceofTesting=? Where TempId=?", CaseManagementModel.Pregnant, CaseManagementModel.PregnantTrimester, CaseManagementModel.DiagnosisDate, CaseManagementModel.DateofFever, CaseManagementModel.OtherSymptoms, CaseManagementModel.DiagnosisType, CaseManagementModel.RDTBSCDate, CaseManagementModel.SlideDisDate, CaseManagementModel.DiagnosisResult, CaseManagementModel.LastUpdateDate, CaseManagementModel.Status, CaseManagementModel.Tag, CaseManagementModel.PlaceofTesting, CaseManagementModel.TempId);
                    return result > 0;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the treatment date and the day-by-day columns: PF days 1 to 7, PQPF days 1 to 3
        /// and PV days 1 to 15. Unlike the other tab updates it leaves Status unchanged.
        /// </summary>
        public bool UpdateCMSTab3(CaseManagementModel CaseManagementModel)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    // The PQPF columns sit between PFDay2 and PFDay3 in both the SET clause and
                    // the argument list; moving one without the other would shift every later
                    // value onto the wrong column.
                    var result = db.Execute("UPDATE CaseManagementModel set TreatmentDate=?, PFDay1=?, PFDay2=?,PQPFDay1=?,PQPFDay2=?,PQPFDay3=?,PFDay3=?,PFDay4=?,PFDay5=?,PFDay6=?,PFDay7=?,PVDay1=?,PVDay2=?,PVDay3=?,PVDay4=?,PVDay5=?,PVDay6=?,PVDay7=?,PVDay8=?,PVDay9=?,PVDay10=?,PVDay11=?,PVDay12=?,PVDay13=?,PVDay14=?,PVDay15=?,LastUpdateDate=?,Tag=? Where TempId=?", CaseManagementModel.TreatmentDate, CaseManagementModel.PFDay1, CaseManagementModel.PFDay2, CaseManagementModel.PQPFDay1, CaseManagementModel.PQPFDay2, CaseManagementModel.PQPFDay3, CaseManagementModel.PFDay3, CaseManagementModel.PFDay4, CaseManagementModel.PFDay5, CaseManagementModel.PFDay6, CaseManagementModel.PFDay7, CaseManagementModel.PVDay1, CaseManagementModel.PVDay2, CaseManagementModel.PVDay3, CaseManagementModel.PVDay4, CaseManagementModel.PVDay5, CaseManagementModel.PVDay6, CaseManagementModel.PVDay7, CaseManagementModel.PVDay8, CaseManagementModel.PVDay9, CaseManagementModel.PVDay10, CaseManagementModel.PVDay11, CaseManagementModel.PVDay12, CaseManagementModel.PVDay13, CaseManagementModel.PVDay14, CaseManagementModel.PVDay15, CaseManagementModel.LastUpdateDate, CaseManagementModel.Tag, CaseManagementModel.TempId);
                    return result > 0;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the referral date, reason and place together with Status.
        /// </summary>
        public bool UpdateCMSTab4(CaseManagementModel CaseManagementModel)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    var result = db.Execute("UPDATE CaseManagementModel set ReferalDate=?, ReferalReason=?, ReferalPlace=?,LastUpdateDate=?,Status=?,Tag=? Where TempId=?", CaseManagementModel.ReferalDate, CaseManagementModel.ReferalReason, CaseManagementModel.ReferalPlace, CaseManagementModel.LastUpdateDate, CaseManagementModel.Status, CaseManagementModel.Tag, CaseManagementModel.TempId);
                    return result > 0;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the end-of-treatment columns, the blood test after treatment and the death date
        /// and place, with Status.
        /// </summary>
        public bool UpdateCMSTab5(CaseManagementModel CaseManagementModel)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    var result = db.Execute("UPDATE CaseManagementModel set TreatmentEndDate=?, TreatedFully=?, NotFullyTreatedReason=?,BTestAfterTreatment=?,BloodTestResult=?,DateOfDeath=?,PlaceOfDeath=?,LastUpdateDate=?,Status=?,Tag=? Where TempId=?", CaseManagementModel.TreatmentEndDate, CaseManagementModel.TreatedFully, CaseManagementModel.NotFullyTreatedReason, CaseManagementModel.BTestAfterTreatment, CaseManagementModel.BloodTestResult, CaseManagementModel.DateOfDeath, CaseManagementModel.PlaceOfDeath, CaseManagementModel.LastUpdateDate, CaseManagementModel.Status, CaseManagementModel.Tag, CaseManagementModel.TempId);
                    return result > 0;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the three follow-up columns and their remarks, plus Status.
        /// </summary>
        public bool UpdateCMSTab6(CaseManagementModel CaseManagementModel)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    var result = db.Execute("UPDATE CaseManagementModel set FirstFollowUp=?, FirstFollowUpRemarks=?, SecondFollowUp=?,SecondFollowUpRemarks=?,ThirdFollowUp=?,ThirdFollowUpRemarks=?,LastUpdateDate=?,Status=?,Tag=? Where TempId=?", CaseManagementModel.FirstFollowUp, CaseManagementModel.FirstFollowUpRemarks, CaseManagementModel.SecondFollowUp, CaseManagementModel.SecondFollowUpRemarks, CaseManagementModel.ThirdFollowUp, CaseManagementModel.ThirdFollowUpRemarks, CaseManagementModel.LastUpdateDate,CaseManagementModel.Status,CaseManagementModel.Tag, CaseManagementModel.TempId);
                    return result > 0;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the four Tota count columns and the supervision date, name and designation, plus
        /// Status.
        /// </summary>
        public bool UpdateCMSTab7(CaseManagementModel CaseManagementModel)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    var result = db.Execute("UPDATE CaseManagementModel set TotaFMembers=?, TotaFMembersTreated=?, TotaVMembersFever=?,TotaVMalariaPatient=?,SupervisedDate=?,SuperviserName=?,SuperviserDesignation=?,LastUpdateDate=?,Status=?,Tag=? Where TempId=?", CaseManagementModel.TotaFMembers, CaseManagementModel.TotaFMembersTreated, CaseManagementModel.TotaVMembersFever, CaseManagementModel.TotaVMalariaPatient, CaseManagementModel.SupervisedDate, CaseManagementModel.SuperviserName, CaseManagementModel.SuperviserDesignation, CaseManagementModel.LastUpdateDate, CaseManagementModel.Status, CaseManagementModel.Tag, CaseManagementModel.TempId);
                    return result > 0;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Looks up a login: user_id is compared ignoring case by upper-casing both sides, while
        /// password must match exactly. Returns null when nothing matches or SQLite fails; a null
        /// user_id throws NullReferenceException, which is not caught here.
        /// </summary>
        public UserModel SelectUser(string user_id, string password)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<UserModel>("SELECT * FROM UserModel Where UPPER(user_id)=? and password=?", user_id.ToUpper(), password).FirstOrDefault();
                }
            }
            catch (SQLiteException ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Lists rows for one Village_id; returns an empty list when none match but null on a
        /// SQLite error, so callers must handle both.
        /// </summary>
        public List<ServiceProviderModel> SelectServiceProviderList(string Village_id)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<ServiceProviderModel>("SELECT * FROM ServiceProviderModel Where Village_id=?", Village_id).ToList();
                }
            }
            catch (SQLiteException ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Same pattern as SelectServiceProviderList, for OutletModel rows.
        /// </summary>
        public List<OutletModel> SelectOutletList(string Village_id)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<OutletModel>("SELECT * FROM OutletModel Where Village_id=?", Village_id).ToList();
                }
            }
            catch (SQLiteException ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Same pattern as SelectServiceProviderList, for ClusterModel rows.
        /// </summary>
        public List<ClusterModel> SelectClusterList(string Village_id)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<ClusterModel>("SELECT * FROM ClusterModel Where Village_id=?", Village_id).ToList();
                }
            }
            catch (SQLiteException ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Only str[0] is used, as a village compared ignoring case; an empty array throws
        /// IndexOutOfRangeException, which is not caught.
        /// </summary>
        public List<CaseManagementModel> SelectHouseHoldList(string[] str)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<CaseManagementModel>("SELECT * FROM CaseManagementModel Where UPPER(Village)=?", str[0].ToUpper()).ToList();
                }
            }
            catch (SQLiteException ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists BCCFZoneModel rows whose Block_id equals BlockId; null on a SQLite error.
        /// </summary>
        public List<BCCFZoneModel> SelectBCCFZoneListByBlockId(string BlockId)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<BCCFZoneModel>("SELECT * FROM BCCFZoneModel Where Block_id=?", BlockId).ToList();
                }
            }
            catch (SQLiteException ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns all case rows sharing one HouseHoldID, matched exactly, or null on a SQLite
        /// error.
        /// </summary>
        public List<CaseManagementModel> SelectPatientList(string HouseholdId)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<CaseManagementModel>("SELECT * FROM CaseManagementModel Where HouseHoldID=?", HouseholdId).ToList();
                }
            }
            catch (SQLiteException ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the single case row for a TempId, the same key the UpdateCMSTab methods use, or
        /// null when absent or on error.
        /// </summary>
        public CaseManagementModel SelectPatientDetails(string TempId)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<CaseManagementModel>("SELECT * FROM CaseManagementModel Where TempId=?", TempId).FirstOrDefault();
                }
            }
            catch (SQLiteException ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Finds any case row with this household id in this village, the village compared ignoring
        /// case, so callers can test whether the pair already exists; null means not found or an
        /// error.
        /// </summary>
        public CaseManagementModel SelectExistsHouseHoldIDWithVillage(string HouseHoldID,string Village)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<CaseManagementModel>("SELECT * FROM CaseManagementModel Where HouseHoldID=? and UPPER(Village)=?", HouseHoldID, Village.ToUpper()).FirstOrDefault();
                }
            }
            catch (SQLiteException ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads every row of the table named by type whose EnterBy matches ignoring case, mapping
        /// its columns onto T; QuoteName makes type a single identifier. Returns null on a SQLite
        /// error such as an unknown table.
        /// </summary>
        public List<T> TotalData(string EnterBy,string type)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<T>("SELECT * FROM " + QuoteName(type) + " Where UPPER(EnterBy)=?", EnterBy.ToUpper());
                }
            }
            catch (SQLiteException ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Same query as TotalData but returns only the first match, falling back to default(T) on
        /// error.
        /// </summary>
        public T TotalDataNotList(string EnterBy, string type)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    return db.Query<T>("SELECT * FROM " + QuoteName(type) + " Where UPPER(EnterBy)=?", EnterBy.ToUpper()).FirstOrDefault();
                }
            }
            catch (SQLiteException ex)
            {
                return this.data;
            }
        }

        /// <summary>
        /// Sets Tag to 1 on the row whose Id matches, unlike the tab updates which key on TempId;
        /// returns true even when no row matched.
        /// </summary>
        public bool UpdateTag(CaseManagementModel CaseManagementModel)
        {
            try
            {
                using (var db = new SQLiteConnection(Path.Combine(folder, "MTTA.db"), true))
                {
                    db.Query<CaseManagementModel>("UPDATE CaseManagementModel set Tag=1 Where Id=?", CaseManagementModel.Id);
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Wraps name in double quotes and doubles any embedded quote, the SQL rule for quoted
        /// identifiers; for example Case"X becomes "Case""X". A null name is treated as empty.
        /// </summary>
        static string QuoteName(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
