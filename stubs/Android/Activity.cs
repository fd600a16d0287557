// Stand-in for Android.App.Activity: not Android. Launch starts an app as Android's launcher does:
// it makes the activity marked MainLauncher and runs its OnCreate. RunOnUiThread runs one action at
// a time, as the phone's one UI thread does.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        public View ContentView { get; private set; }

        public static Activity Launch(Assembly app)
        {
            Type type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Activity activity = (Activity)Activator.CreateInstance(type);
            activity.OnCreate(null);
            return activity;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        public void RunOnUiThread(Action action)
        {
            lock (this)
            {
                action();
            }
        }
    }
}
