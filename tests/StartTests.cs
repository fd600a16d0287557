/*
 * Checks the launch wiring, the WebView with JavaScript enabled and the app's chrome client, and
 * two message paths without a server. One is a lookup on an empty database; the other is an
 * unrecognized message shown back as an alert.
 */
using Android.Webkit;
using Xunit;

namespace MalariaTreatmentTrackingApp
{
    public class StartTests
    {
        [Fact]
        public void Start_ShowsAWebViewWithJavaScriptAndTheAppsChromeClient()
        {
            using Phone phone = new Phone(false);
            Assert.IsType<MainActivity>(phone.Activity);
            WebView view = Assert.IsType<WebView>(phone.Activity.ContentView);
            Assert.True(view.Settings.JavaScriptEnabled);
            Assert.IsType<MyWebChromeClient>(view.WebChromeClient);
            Assert.Same(phone.Activity, view.Context);
        }

        [Fact]
        public void LookUp_OnAnEmptyDatabase_GivesAnEmptyList()
        {
            using Phone phone = new Phone(false);
            // An empty table still calls the page function, with an empty JSON array.
            Assert.Equal("page: javascript:GetVillage('[]');", phone.Page("GetVillage"));
        }

        [Fact]
        public void OtherMessage_IsShownAsAPlainAlert()
        {
            using Phone phone = new Phone(false);
            Assert.Equal(new[] { "alert: hello" }, phone.Send("hello"));
        }
    }
}
