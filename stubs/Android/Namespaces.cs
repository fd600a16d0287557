// Stand-in: not Android. The app's files name these namespaces in `using` lines, and use nothing
// in them; an empty declaration lets those lines compile.
namespace Android.Content.PM
{
}

namespace Android.Runtime
{
}

namespace Android.Util
{
}

namespace Android.Widget
{
}
