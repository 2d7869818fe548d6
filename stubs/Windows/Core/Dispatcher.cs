// Stand-in for the Windows Runtime: Windows.UI.Core (the UI thread's dispatcher) and
// Windows.Phone.UI.Input (the phone's hardware back key, pressed by the host).
using System.Threading.Tasks;

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Idle = -2, Low = -1, Normal = 0, High = 1 }

    public delegate void DispatchedHandler();

    public sealed class CoreDispatcher
    {
        internal CoreDispatcher() { }

        // Queues the callback to the one UI thread; callable from any thread.
        public Task RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            StandIn.UiThread.Current.Enqueue(() =>
            {
                try { agileCallback(); }
                finally { done.TrySetResult(true); }
            }, priority == CoreDispatcherPriority.High);
            return done.Task;
        }

        internal void Post(global::System.Action action) { StandIn.UiThread.Current.Enqueue(action, false); }
    }
}

namespace Windows.Phone.UI.Input
{
    public sealed class BackPressedEventArgs
    {
        internal BackPressedEventArgs() { }
        public bool Handled { get; set; }
    }

    public static class HardwareButtons
    {
        public static event global::System.EventHandler<BackPressedEventArgs> BackPressed;

        internal static bool Press()
        {
            var e = new BackPressedEventArgs();
            BackPressed?.Invoke(null, e);
            return e.Handled;
        }

        internal static void Reset() { BackPressed = null; }
    }
}
