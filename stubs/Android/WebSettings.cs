// Stand-in for Android.Webkit.WebSettings: not Android. Only the switch the app sets.
namespace Android.Webkit
{
    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
    }
}
