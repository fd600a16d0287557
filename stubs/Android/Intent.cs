// Stand-in for Android.Content.Intent: not Android. The app makes one and starts nothing with it.
using System;

namespace Android.Content
{
    public class Intent
    {
        public Intent(Context context, Type type)
        {
        }
    }
}
