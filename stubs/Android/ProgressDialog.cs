// Stand-in for Android.App.ProgressDialog: not Android. Show prints `progress: <message>`; the app
// is busy until the dialog is dismissed.
using Android.Content;

namespace Android.App
{
    public class ProgressDialog
    {
        readonly Context context;
        string message = string.Empty;
        bool showing;

        public ProgressDialog(Context context)
        {
            this.context = context;
        }

        public void SetMessage(string message)
        {
            this.message = message;
        }

        public void SetCancelable(bool cancelable)
        {
            // No one can cancel a dialog here.
        }

        public void Show()
        {
            showing = true;
            context.ProgressShown(1);
            context.Show("progress", message);
        }

        public void Hide()
        {
        }

        public void Dismiss()
        {
            if (showing)
            {
                showing = false;
                context.ProgressShown(-1);
            }
        }
    }
}
