// Stand-in for the Windows Runtime: Windows.Phone.Devices.Notification.VibrationDevice; a vibration
// is a line on the host's screen ("vibrate: <ms>").
namespace Windows.Phone.Devices.Notification
{
    public sealed class VibrationDevice
    {
        private static readonly VibrationDevice device = new VibrationDevice();

        public static VibrationDevice GetDefault()
        {
            return device;
        }

        public void Vibrate(global::System.TimeSpan duration)
        {
            StandIn.Screen.Show("vibrate", ((long)duration.TotalMilliseconds).ToString());
        }
    }
}
