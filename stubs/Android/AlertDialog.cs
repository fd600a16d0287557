// Stand-in for Android.App.AlertDialog: not Android. Its Builder shows the dialog as one line,
// `alert: <message>`.
using System;
using Android.Content;

namespace Android.App
{
    public class AlertDialog
    {
        public class Builder
        {
            readonly Context context;
            string message = string.Empty;

            public Builder(Context context)
            {
                this.context = context;
            }

            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            /// <summary>
            /// Text and handler are ignored here; Android adds a button that runs the handler.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return this;
            }

            public AlertDialog Show()
            {
                context.Show("alert", message);
                return new AlertDialog();
            }
        }
    }
}
