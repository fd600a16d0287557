// Stand-in for Android.Views.View: not Android. A view knows the context it was made on.
using Android.Content;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
    }
}
