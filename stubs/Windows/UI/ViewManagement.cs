// Stand-in for the Windows Runtime: Windows.UI.ViewManagement.StatusBar; it keeps what the app sets
// (colours, progress text) for a test to read.
using System.Threading.Tasks;
using Windows.UI;

namespace Windows.UI.ViewManagement
{
    public sealed class StatusBar
    {
        private static readonly StatusBar current = new StatusBar();

        public static StatusBar GetForCurrentView()
        {
            return current;
        }

        public Color? BackgroundColor { get; set; }
        public Color? ForegroundColor { get; set; }
        public double BackgroundOpacity { get; set; }
        public StatusBarProgressIndicator ProgressIndicator { get; } = new StatusBarProgressIndicator();

        /// <summary>
        /// Completes at once and records nothing, so showing or hiding can't be read back.
        /// </summary>
        public Task ShowAsync()
        {
            return Task.CompletedTask;
        }

        public Task HideAsync()
        {
            return Task.CompletedTask;
        }
    }

    public sealed class StatusBarProgressIndicator
    {
        public string Text { get; set; }

        public Task ShowAsync()
        {
            return Task.CompletedTask;
        }

        public Task HideAsync()
        {
            return Task.CompletedTask;
        }
    }
}
