// Stand-in for the Windows Runtime XAML application model and the phone host's start:
// Application (Start runs the UI thread, constructs the app, calls OnLaunched), Window,
// DispatcherTimer (ticks from the host clock) and Windows.ApplicationModel.Activation.
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel.Activation;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;

namespace Windows.ApplicationModel.Activation
{
    public sealed class LaunchActivatedEventArgs
    {
        internal LaunchActivatedEventArgs(string arguments) { Arguments = arguments; }
        public string Arguments { get; }
    }
}

namespace Windows.UI.Xaml
{
    public sealed class ApplicationInitializationCallbackParams { internal ApplicationInitializationCallbackParams() { } }

    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public class Application
    {
        private ResourceDictionary resources = new ResourceDictionary();

        public Application() { Current = this; }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get { return resources; } set { resources = value; } }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args) { }

        public void Exit() { StandIn.UiThread.Current.Exit(); }

        public static void LoadComponent(object component, global::System.Uri resourceLocator) { Loader.Load(component, resourceLocator); }

        // The start command: UI loop on this thread with the real-time clock, until Exit.
        public static void Start(ApplicationInitializationCallback callback)
        {
            var ui = StandIn.UiThread.Begin(false);
            Launch(callback, global::System.Environment.GetCommandLineArgs().Skip(1).ToArray());
            ui.Run();
        }

        internal static void Launch(ApplicationInitializationCallback callback, string[] args)
        {
            Window.Current = new Window();
            StandIn.UiThread.Current.Enqueue(() =>
            {
                callback(new ApplicationInitializationCallbackParams());
                // Arguments here are the host's command-line words joined by spaces. On Windows
                // they are the launch arguments of the tile or toast that started the app.
                Current.OnLaunched(new LaunchActivatedEventArgs(string.Join(" ", args)));
            }, false);
        }

        internal static void Reset() { Current = null; }
    }

    public sealed class Window
    {
        private UIElement content;
        internal bool Shown;
        internal readonly List<ContentDialog> Dialogs = new List<ContentDialog>();

        internal Window() { }

        public static Window Current { get; internal set; } = new Window();

        public CoreDispatcher Dispatcher { get; } = new CoreDispatcher();

        public UIElement Content
        {
            get { return content; }
            set
            {
                var old = content;
                content = value;
                if (!Shown) return;
                if (old != null) Loader.RaiseLoaded(old, false);
                if (value != null) Loader.RaiseLoaded(value, true);
            }
        }

        public void Activate()
        {
            if (Shown) return;
            Shown = true;
            Dispatcher.Post(() => { if (content != null) Loader.RaiseLoaded(content, true); });
        }
    }

    public class DispatcherTimer
    {
        internal global::System.TimeSpan Due;

        public global::System.TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }
        public event global::System.EventHandler<object> Tick;

        public void Start()
        {
            IsEnabled = true;
            var ui = StandIn.UiThread.Current;
            Due = ui.Now + Interval;
            ui.AddTimer(this);
        }

        public void Stop()
        {
            IsEnabled = false;
            StandIn.UiThread.Current.RemoveTimer(this);
        }

        internal void Fire()
        {
            if (IsEnabled) Tick?.Invoke(this, null);
        }
    }
}
