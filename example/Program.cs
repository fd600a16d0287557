// The phone's part: starts the app as Android's launcher does, then hands each line of standard
// input to the app's WebView as one alert() message from a page, and waits until the app is idle.
using System;
using System.IO;
using Android.App;
using Android.Webkit;

namespace MalariaTreatmentTrackingApp
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify));
            Activity activity = Activity.Launch(typeof(MainActivity).Assembly);
            WebView webView = (WebView)activity.ContentView;
            string message;
            while ((message = Console.ReadLine()) != null)
            {
                webView.Alert(message);
                activity.WaitUntilIdle();
            }
            activity.WaitUntilIdle();
        }
    }
}
