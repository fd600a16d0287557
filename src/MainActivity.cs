/*
 * The activity Android starts first, as MainLauncher marks it. OnCreate makes its whole screen one
 * WebView with JavaScript on, and MyWebChromeClient handles the page's JavaScript dialogs such as
 * alert().
 */
using Android.App;
using Android.OS;
using Android.Webkit;

namespace MalariaTreatmentTrackingApp
{
    [Activity(Label = "MalariaTreatmentTrackingApp", MainLauncher = true)]
    public class MainActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            WebView webView = new WebView(this);
            webView.Settings.JavaScriptEnabled = true;
            webView.SetWebChromeClient(new MyWebChromeClient());
            SetContentView(webView);
        }
    }
}
