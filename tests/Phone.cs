/*
 * Runs the app in-process for tests, with a fresh temp folder per instance. The constructor points
 * XDG_DATA_HOME at a "phone" subfolder and can start the CMS server build on a free loopback port,
 * keeping its list files under a "cms" subfolder. It then sets MTTA_SERVER_URL and launches the
 * activity. Tests drive the app by raising page alerts on the WebView and reading the lines the
 * activity showed. They seed and inspect the server's lists as JSON files named after each list.
 * Both variables are process-wide, so the assembly turns off test parallelization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.App;
using Android.Webkit;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MalariaTreatmentTrackingApp
{
    // The app started as Android starts it, with its own data folder, and the CMS server
    // replacement on a free loopback port (or no server at all).
    public class Phone : IDisposable
    {
        /// <summary>
        /// A new, uniquely named temp directory per Phone; Dispose deletes it with both subfolders.
        /// </summary>
        readonly string folder = Directory.CreateTempSubdirectory("mtta").FullName;
        /// <summary>
        /// Stays null when constructed with withServer false, which is why Dispose uses the
        /// null-conditional call.
        /// </summary>
        readonly WebApplication server;

        public Phone(bool withServer = true)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(folder, "phone")).FullName);
            // Used when no server runs; the no-server tests expect every request to this address
            // to fail.
            string url = "http://127.0.0.1:1/";
            if (withServer)
            {
                // Port 0 lets the OS pick a free port; the first argument is the folder that Store
                // and Stored read and write list files in.
                server = CmsServer.Build(new[] { Path.Combine(folder, "cms"), "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
                server.Start();
                // The real bound address is only known after Start; a slash is appended so paths
                // can follow it.
                url = server.Urls.First() + "/";
            }
            Environment.SetEnvironmentVariable("MTTA_SERVER_URL", url);
            Activity = Activity.Launch(typeof(MainActivity).Assembly);
        }

        public Activity Activity { get; }

        // Sends a page's alert(message), waits until the app is idle, and gives what it showed.
        public List<string> Send(string message)
        {
            // Shown keeps growing across messages, so the count taken first lets only this
            // message's lines be returned.
            int before = Activity.Shown.Count;
            ((WebView)Activity.ContentView).Alert(message);
            Activity.WaitUntilIdle();
            return Activity.Shown.Skip(before).ToList();
        }

        public string Page(string message)
        {
            // Returns the last line starting with "page: "; Last throws InvalidOperationException
            // if the message produced none.
            return Send(message).Last(line => line.StartsWith("page: "));
        }

        // The page function's argument at index, as the page gets it.
        public static string Arg(string line, int index)
        {
            // Splitting on single quotes puts each quoted argument at an odd index. For "page:
            // javascript:BindBlock('[..]','1');", index 1 gives element 3, "1". Wrapping in double
            // quotes and parsing as a JSON string turns escape sequences back into characters.
            return JsonSerializer.Deserialize<string>("\"" + line.Split('\'')[2 * index + 1] + "\"");
        }

        public void Store(string list, string json)
        {
            // Overwrites the whole list file, so each call replaces that list's earlier contents.
            File.WriteAllText(Path.Combine(folder, "cms", list + ".json"), json);
        }

        public JsonArray Stored(string list)
        {
            string path = Path.Combine(folder, "cms", list + ".json");
            // Gives an empty array when the server has not written the list yet.
            return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsArray() : new JsonArray();
        }

        public void StoreUsers()
        {
            // Two users of different logintype; the second has zero block, zone and BCCF ids.
            Store("user_master", "[{\"user_id\":\"asha1\",\"user_name\":\"Asha One\",\"password\":\"pw1\",\"logintype\":\"ASHA\",\"State_id\":1,\"State_Name\":\"Odisha\",\"District_id\":2,\"District_Name\":\"Koraput\",\"Block_id\":3,\"Block_Name\":\"Jeypore\",\"BCCFZone_id\":5,\"BCCFZone_Name\":\"Zone A\",\"BCCF_id\":6},"
                + "{\"user_id\":\"mphw1\",\"user_name\":\"M One\",\"password\":\"pw2\",\"logintype\":\"MPHW\",\"State_id\":1,\"State_Name\":\"Odisha\",\"District_id\":2,\"District_Name\":\"Koraput\",\"Block_id\":0,\"Block_Name\":\"Jeypore\",\"BCCFZone_id\":0,\"BCCFZone_Name\":\"Zone A\",\"BCCF_id\":0}]");
        }

        public void StoreMasters()
        {
            // Village 7 is in block 3 and village 8 in block 4, so imports filtered by Block_id
            // keep exactly one of them.
            Store("village_master", "[{\"Village_id\":7,\"Village_Name\":\"Baliguda\",\"Block_id\":3},{\"Village_id\":8,\"Village_Name\":\"Other\",\"Block_id\":4}]");
            Store("serviceprovider_master", "[{\"ServiceProvider_id\":11,\"Village_id\":7,\"ServiceProvider_Name\":\"SP\"},{\"ServiceProvider_id\":12,\"Village_id\":8,\"ServiceProvider_Name\":\"SP8\"}]");
            Store("cluster_master", "[{\"Cluster_id\":21,\"Village_id\":7,\"Cluster_Name\":\"C\"}]");
            Store("household_master", "[{\"HouseHold_id\":31,\"Village_id\":7,\"HouseHold_Name\":\"H\"}]");
            Store("staffdesignation", "[{\"StaffDesignation_id\":1,\"StaffDesignation_Name\":\"MPHW\"}]");
            Store("Outlet_Master", "[{\"Outlet_id\":41,\"Village_id\":7,\"Outlet_Name\":\"O\"}]");
            Store("PlaceofTesting", "[{\"PlaceofTesting_id\":1,\"PlaceofTesting_Name\":\"Home\"}]");
            // Block 3's name holds a single quote, and block 4 is in another state, so a
            // State_id=1 import keeps only block 3.
            Store("block_master", "[{\"Block_id\":3,\"State_id\":1,\"District_id\":2,\"Block_Name\":\"Jey'pore\"},{\"Block_id\":4,\"State_id\":9,\"District_id\":2,\"Block_Name\":\"B4\"}]");
            Store("bccfzone_master", "[{\"BCCFZone_id\":5,\"Block_id\":3,\"BCCFZone_Name\":\"Zone A\"}]");
        }

        public void Dispose()
        {
            // Waits for the server to stop before its files are deleted.
            server?.StopAsync().Wait();
            Directory.Delete(folder, true);
        }
    }
}
