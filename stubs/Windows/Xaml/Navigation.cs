// Stand-in for the Windows Runtime XAML navigation: Frame, Page and Windows.UI.Xaml.Navigation.
// The host prints each page shown ("page: <type name>").
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml.Navigation
{
    public enum NavigationMode { New, Back, Forward, Refresh }
    public enum NavigationCacheMode { Disabled, Required, Enabled }

    public class NavigationEventArgs
    {
        internal NavigationEventArgs() { }
        public object Content { get; internal set; }
        public object Parameter { get; internal set; }
        public NavigationMode NavigationMode { get; internal set; }
        public global::System.Type SourcePageType { get; internal set; }
    }

    public sealed class NavigatingCancelEventArgs
    {
        internal NavigatingCancelEventArgs() { }
        public bool Cancel { get; set; }
        public object Parameter { get; internal set; }
        public NavigationMode NavigationMode { get; internal set; }
        public global::System.Type SourcePageType { get; internal set; }
    }

    public sealed class PageStackEntry
    {
        internal PageStackEntry(global::System.Type type, object parameter) { SourcePageType = type; Parameter = parameter; }
        public global::System.Type SourcePageType { get; }
        public object Parameter { get; }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class Page : UserControl
    {
        private AppBar bottomAppBar;

        public Frame Frame { get; internal set; }
        public NavigationCacheMode NavigationCacheMode { get; set; }
        public AppBar BottomAppBar { get { return bottomAppBar; } set { Orphan(bottomAppBar); bottomAppBar = value; Adopt(value); } }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        protected internal virtual void OnNavigatingFrom(NavigatingCancelEventArgs e) { }

        internal override IEnumerable<DependencyObject> LogicalChildren()
        {
            foreach (var c in base.LogicalChildren()) yield return c;
            if (bottomAppBar != null) yield return bottomAppBar;
        }
    }

    public class Frame : ContentControl
    {
        private readonly Dictionary<global::System.Type, Page> cache = new Dictionary<global::System.Type, Page>();
        private object parameter;

        internal override bool LoadsChildren { get { return false; } }

        public IList<PageStackEntry> BackStack { get; } = new List<PageStackEntry>();
        public bool CanGoBack { get { return BackStack.Count > 0; } }

        public bool Navigate(global::System.Type sourcePageType) { return Navigate(sourcePageType, null); }

        public bool Navigate(global::System.Type sourcePageType, object parameter) { return Go(sourcePageType, parameter, NavigationMode.New); }

        public void GoBack()
        {
            var entry = BackStack.Last();
            var old = Content;
            // Going back here only drops the entry, with no forward history such as Windows keeps
            // in Frame.ForwardStack.
            if (Go(entry.SourcePageType, entry.Parameter, NavigationMode.Back) && Content != old) BackStack.Remove(entry);
        }

        private bool Go(global::System.Type type, object param, NavigationMode mode)
        {
            var old = Content as Page;
            if (old != null)
            {
                var e = new NavigatingCancelEventArgs { Parameter = param, NavigationMode = mode, SourcePageType = type };
                old.OnNavigatingFrom(e);
                if (e.Cancel) return false;
            }
            Page page;
            if (!cache.TryGetValue(type, out page))
            {
                try { page = (Page)global::System.Activator.CreateInstance(type, true); }
                catch (global::System.Reflection.TargetInvocationException e) { global::System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
                // Both Required and Enabled keep the page here with no limit, unlike Windows,
                // where Enabled pages are dropped once the frame's CacheSize is exceeded.
                if (page.NavigationCacheMode != NavigationCacheMode.Disabled) cache[type] = page;
            }
            page.Frame = this;
            var args = new NavigationEventArgs { Content = page, Parameter = param, NavigationMode = mode, SourcePageType = type };
            if (old != null)
            {
                if (mode == NavigationMode.New) BackStack.Add(new PageStackEntry(old.GetType(), parameter));
                old.OnNavigatedFrom(args);
            }
            parameter = param;
            Content = page;
            // Unlike the real Frame, each page shown is also reported to StandIn.Screen.
            StandIn.Screen.Show("page", type.Name);
            page.OnNavigatedTo(args);
            if (old != null && old != page && !cache.ContainsValue(old))
                foreach (var d in Loader.Walk(old).Where(d => d.Bindings != null).ToList()) foreach (var b in d.Bindings.ToList()) b.Detach();
            Dispatcher.Post(() =>
            {
                if (old != null && old != Content) Loader.RaiseLoaded(old, false);
                if (page == Content && page.IsLive) Loader.RaiseLoaded(page, true);
            });
            return true;
        }
    }
}
