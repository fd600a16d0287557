// Stand-in for Android.Webkit.JsResult: not Android. On a phone, Confirm lets the page's alert()
// call return; here no page waits on it.
namespace Android.Webkit
{
    public class JsResult
    {
        public void Confirm()
        {
        }
    }
}
