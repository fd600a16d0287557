/*
 * Two dialog helpers for activities. ShowProgressBar only builds a progress dialog that can't be
 * cancelled, so the caller must Show it and later Dismiss it. AlertWithOK shows a message with an
 * OK button that only closes it.
 */
using Android.App;
using Android.Content;

namespace MalariaTreatmentTrackingApp
{
    public class Common
    {
        public ProgressDialog ShowProgressBar(Context context, string message)
        {
            ProgressDialog progress = new ProgressDialog(context);
            progress.SetMessage(message);
            progress.SetCancelable(false);
            return progress;
        }

        public void AlertWithOK(string message, Context context)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(context);
            alert.SetMessage(message);
            alert.SetPositiveButton("OK", (senderAlert, args) => { });
            alert.Show();
        }
    }
}
