// Stand-in for Android.Content.DialogClickEventArgs: not Android. What a dialog's button handler gets.
using System;

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
    }
}
