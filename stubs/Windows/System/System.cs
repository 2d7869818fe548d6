// Stand-in for the Windows Runtime: Windows.System (Launcher shows the URI on the host's screen,
// "uri: ..."), Windows.System.Display.DisplayRequest (no screen to keep on) and the key codes.
using System.Threading.Tasks;

namespace Windows.System
{
    public static class Launcher
    {
        public static Task<bool> LaunchUriAsync(global::System.Uri uri)
        {
            StandIn.Screen.Show("uri", uri.ToString());
            return Task.FromResult(true);
        }
    }

    public enum VirtualKey { Enter = 13 }
}

namespace Windows.System.Display
{
    public sealed class DisplayRequest
    {
        public void RequestActive()
        {
        }

        public void RequestRelease()
        {
        }
    }
}
