// Stand-in for Android.Content.Context: not Android. It keeps, in order, what the app shows on
// the phone's screen (progress dialogs, alert dialogs and the URLs its WebView loads), prints each
// as one line, and tells when the app is idle: no progress dialog shown and not yet dismissed.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Content
{
    public class Context
    {
        readonly List<string> shown = new List<string>();
        int progressShown;

        public List<string> Shown
        {
            get
            {
                lock (shown)
                {
                    return new List<string>(shown);
                }
            }
        }

        public void WaitUntilIdle()
        {
            lock (shown)
            {
                while (progressShown > 0)
                {
                    Monitor.Wait(shown);
                }
            }
        }

        internal void Show(string kind, string text)
        {
            lock (shown)
            {
                shown.Add(kind + ": " + text);
                Console.WriteLine(kind + ": " + text);
            }
        }

        internal void ProgressShown(int change)
        {
            lock (shown)
            {
                progressShown += change;
                Monitor.PulseAll(shown);
            }
        }
    }
}
