// Stand-in for Android.OS.Bundle: not Android. An activity's saved state; here always empty.
namespace Android.OS
{
    public class Bundle
    {
    }
}
