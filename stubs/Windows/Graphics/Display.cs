// Stand-in for the Windows Runtime: Windows.Graphics.Display; the phone is held upright.
#pragma warning disable CS0067 // never raised: the phone does not turn
using Windows.Foundation;

namespace Windows.Graphics.Display
{
    [global::System.Flags]
    public enum DisplayOrientations { Landscape = 1, Portrait = 2, LandscapeFlipped = 4, PortraitFlipped = 8 }

    public sealed class DisplayInformation
    {
        private static readonly DisplayInformation current = new DisplayInformation();

        public static DisplayOrientations AutoRotationPreferences { get; set; }

        public static event TypedEventHandler<DisplayInformation, object> DisplayContentsInvalidated;

        public static DisplayInformation GetForCurrentView()
        {
            return current;
        }

        public DisplayOrientations CurrentOrientation
        {
            // Always Portrait in this stub, unlike Windows, where it follows how the device is
            // held.
            get { return DisplayOrientations.Portrait; }
        }
    }
}
