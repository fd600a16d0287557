// Stand-in for Android.Webkit.WebChromeClient: not Android. By default it leaves a page's alert
// to the WebView, which shows it as a plain alert.
namespace Android.Webkit
{
    public class WebChromeClient
    {
        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result)
        {
            return false;
        }
    }
}
