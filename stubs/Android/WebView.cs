// Stand-in for Android.Webkit.WebView: not Android, and no browser. LoadUrl prints
// `page: <url>`. Alert is how a page's alert(message) reaches the app: the chrome client's
// OnJsAlert gets it, and where that returns false the message is shown as a plain alert, as
// Android does.
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : View
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public WebChromeClient WebChromeClient { get; private set; } = new WebChromeClient();

        public void SetWebChromeClient(WebChromeClient client)
        {
            WebChromeClient = client;
        }

        public void LoadUrl(string url)
        {
            Context.Show("page", url);
        }

        public void Alert(string message)
        {
            lock (Context)
            {
                if (!WebChromeClient.OnJsAlert(this, "about:blank", message, new JsResult()))
                {
                    Context.Show("alert", message);
                }
            }
        }
    }
}
