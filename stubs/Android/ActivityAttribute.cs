// Stand-in for Android.App.ActivityAttribute: not Android. It marks an activity, and the one that
// Android's launcher starts (MainLauncher).
using System;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }
}
