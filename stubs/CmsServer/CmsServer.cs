// Stand-in for the CMS server that the app syncs with: a small replacement, not the real server.
// Its store is a data folder, one JSON array a list in <Name>.json (a missing file is an empty
// list); what it receives is written there too. Start: CmsServer <data folder> [--urls <url>].
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace MalariaTreatmentTrackingApp
{
    public class CmsServer
    {
        const string Exported = "Data Exported successfully.";
        static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly string folder;

        public CmsServer(string folder)
        {
            this.folder = folder;
        }

        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        public static WebApplication Build(string[] args)
        {
            CmsServer server = new CmsServer(Directory.CreateDirectory(args[0]).FullName);
            WebApplication app = WebApplication.CreateBuilder(args.Skip(1).ToArray()).Build();
            app.MapGet("/CMSImport_V3.php", (HttpRequest request) => Results.Text(server.Import(request.Query).ToJsonString(Plain), "application/json"));
            app.MapPost("/CMSExport_V3.php", (HttpRequest request) => server.Receive("casemanagementdetails", request, "TempId"));
            app.MapPost("/CMSSupplyChain_V3.php", (HttpRequest request) => server.Receive("supplychain", request, null));
            app.MapPost("/CMSOutletSupplyChain_V3.php", (HttpRequest request) => server.Receive("outletsupplychain", request, null));
            return app;
        }

        JsonArray Import(IQueryCollection query)
        {
            string name = query["Name"];
            switch (name)
            {
                case "supplychainstatus":
                    return new JsonArray(new JsonObject { ["supplychaincount"] = Matching("supplychain", query).Count.ToString() });
                case "outletsupplychainstatus":
                    return new JsonArray(new JsonObject { ["outletsupplychaincount"] = Matching("outletsupplychain", query).Count.ToString() });
                case "dashboard":
                    return new JsonArray(Dashboard(Matching("casemanagementdetails", query)));
                default:
                    return new JsonArray(Matching(name, query).ToArray());
            }
        }

        // A row that holds a queried field must hold the queried value, as text, ignoring case.
        List<JsonObject> Matching(string name, IQueryCollection query)
        {
            return Read(name).Where(row => query.Where(q => q.Key != "Name").All(q => !row.ContainsKey(q.Key) || string.Equals(Text(row, q.Key), q.Value.ToString(), StringComparison.OrdinalIgnoreCase))).ToList();
        }

        // The counts of the app's home page, by the same rules.
        static JsonObject Dashboard(List<JsonObject> cases)
        {
            return new JsonObject
            {
                ["TotalCase"] = cases.Count,
                ["TestedNegative"] = cases.Count(x => Lower(x, "DiagnosisResult") == "negative"),
                ["NoTreatmentYet"] = cases.Count(x => Lower(x, "TreatedFully") == string.Empty && Text(x, "DiagnosisDate") != "0000-00-00 00:00:00" && Lower(x, "DiagnosisResult") != "negative"),
                ["TreatmentCompleted"] = cases.Count(x => Lower(x, "TreatedFully") == "treatment completed"),
                ["TreatmentNotCompleted"] = cases.Count(x => Lower(x, "TreatedFully") == "not completed"),
                ["TreatmentDeaths"] = cases.Count(x => Lower(x, "TreatedFully") == "death"),
                ["TestingRemaining"] = cases.Count(x => Lower(x, "TreatedFully") == string.Empty && Text(x, "DiagnosisDate") == "0000-00-00 00:00:00"),
            };
        }

        // Stores the posted form as a row; where key is given, it replaces the row with the same key.
        IResult Receive(string name, HttpRequest request, string key)
        {
            JsonObject row = new JsonObject();
            foreach (KeyValuePair<string, StringValues> field in request.ReadFormAsync().Result)
            {
                row[field.Key] = field.Value.ToString();
            }
            lock (this)
            {
                List<JsonObject> rows = Read(name);
                if (key != null)
                {
                    rows.RemoveAll(r => Text(r, key) == Text(row, key));
                }
                rows.Add(row);
                File.WriteAllText(Path.Combine(folder, name + ".json"), new JsonArray(rows.ToArray()).ToJsonString(Plain));
            }
            return Results.Text(Exported);
        }

        List<JsonObject> Read(string name)
        {
            lock (this)
            {
                string path = Path.Combine(folder, name + ".json");
                if (!File.Exists(path))
                {
                    return new List<JsonObject>();
                }
                return JsonSerializer.Deserialize<List<JsonObject>>(File.ReadAllText(path));
            }
        }

        static string Text(JsonObject row, string field)
        {
            return row[field]?.ToString();
        }

        static string Lower(JsonObject row, string field)
        {
            return Text(row, field)?.ToLower();
        }
    }
}
