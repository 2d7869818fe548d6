// Stand-in for the Windows Runtime XAML: Windows.UI.Xaml.Controls (and .Primitives) as plain classes,
// headless: no layout or rendering; values are stored and the user's events are raised.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.UI.Text;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Controls
{
    // A child list that adopts what is added into the logical tree.
    internal sealed class Kids<T> : Collection<T>
    {
        private readonly DependencyObject owner;
        internal global::System.Action Changed;
        internal Kids(DependencyObject owner) { this.owner = owner; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); owner?.Adopt(item); Changed?.Invoke(); }
        protected override void SetItem(int index, T item) { owner?.Orphan(this[index]); base.SetItem(index, item); owner?.Adopt(item); Changed?.Invoke(); }
        protected override void RemoveItem(int index) { owner?.Orphan(this[index]); base.RemoveItem(index); Changed?.Invoke(); }
        protected override void ClearItems() { foreach (var i in this.ToList()) owner?.Orphan(i); base.ClearItems(); Changed?.Invoke(); }
    }

    public enum Orientation { Vertical, Horizontal }
    public enum MediaElementState { Closed, Opening, Buffering, Playing, Paused, Stopped }
    public enum ContentDialogResult { None, Primary, Secondary }

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; } = 15;
        public FontFamily FontFamily { get; set; }
        public FontStretch FontStretch { get; set; }
        public HorizontalAlignment HorizontalContentAlignment { get; set; }
        public bool IsEnabled { get { return G(true); } set { S(value, true); } }

        /// <summary>
        /// This always succeeds and ignores value. The real Control returns false when it can't
        /// take focus, for example when it is disabled.
        /// </summary>
        public bool Focus(FocusState value)
        {
            RaiseFocus(true);
            return true;
        }
    }

    [ContentProperty(Name = "Content")]
    public class ContentControl : Control
    {
        private object content;
        private FrameworkElement built;

        public object Content
        {
            get { return content; }
            set { Orphan(content); content = value; Adopt(value); Rebuild(); }
        }

        public DataTemplate ContentTemplate { get { return G<DataTemplate>(); } set { S(value); Rebuild(); } }

        private void Rebuild()
        {
            Orphan(built);
            built = ContentTemplate != null && !(content is UIElement) ? ContentTemplate.Build() : null;
            if (built != null) built.DataContext = content;
            Adopt(built);
        }

        internal override IEnumerable<DependencyObject> LogicalChildren()
        {
            foreach (var c in base.LogicalChildren()) yield return c;
            if (content is DependencyObject) yield return (DependencyObject)content;
            if (built != null) yield return built;
        }
    }

    [ContentProperty(Name = "Content")]
    public class UserControl : Control
    {
        private UIElement content;
        public UIElement Content { get { return content; } set { Orphan(content); content = value; Adopt(value); } }

        internal override IEnumerable<DependencyObject> LogicalChildren()
        {
            foreach (var c in base.LogicalChildren()) yield return c;
            if (content != null) yield return content;
        }
    }

    [ContentProperty(Name = "Children")]
    public class Panel : FrameworkElement
    {
        public Panel() { Children = new Kids<UIElement>(this); }
        public IList<UIElement> Children { get; }
        public Brush Background { get; set; }

        internal override IEnumerable<DependencyObject> LogicalChildren() { return base.LogicalChildren().Concat(Children); }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        public GridLength Width { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public class Grid : Panel
    {
        public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public static void SetRow(FrameworkElement element, int value) { element.S(value, name: "Grid.Row"); }
        public static void SetColumn(FrameworkElement element, int value) { element.S(value, name: "Grid.Column"); }
        public static void SetRowSpan(FrameworkElement element, int value) { element.S(value, name: "Grid.RowSpan"); }
        public static void SetColumnSpan(FrameworkElement element, int value) { element.S(value, name: "Grid.ColumnSpan"); }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Canvas : Panel
    {
        public static void SetZIndex(UIElement element, int value) { element.S(value, name: "Canvas.ZIndex"); }
    }

    [ContentProperty(Name = "Child")]
    public class Border : FrameworkElement
    {
        private UIElement child;
        public UIElement Child { get { return child; } set { Orphan(child); child = value; Adopt(value); } }
        public Brush Background { get; set; }

        internal override IEnumerable<DependencyObject> LogicalChildren()
        {
            foreach (var c in base.LogicalChildren()) yield return c;
            if (child != null) yield return child;
        }
    }

    public sealed class ScrollViewerView
    {
        public double HorizontalOffset { get; internal set; }
        public double VerticalOffset { get; internal set; }
    }

    public sealed class ScrollViewerViewChangingEventArgs
    {
        public ScrollViewerView NextView { get; internal set; }
        public ScrollViewerView FinalView { get; internal set; }
    }

    public sealed class ScrollViewer : ContentControl
    {
        public SnapPointsAlignment HorizontalSnapPointsAlignment { get; set; }
        public SnapPointsType HorizontalSnapPointsType { get; set; }
        public bool IsScrollInertiaEnabled { get; set; } = true;
        public double HorizontalOffset { get; private set; }
        public double VerticalOffset { get; private set; }
        public double ViewportWidth { get { return ActualWidth; } }
        public double ExtentHeight { get { return (Content as FrameworkElement)?.ActualHeight ?? 0; } }
        public event global::System.EventHandler<ScrollViewerViewChangingEventArgs> ViewChanging;

        public void ScrollToVerticalOffset(double offset) { Scroll(HorizontalOffset, offset); }
        public void ScrollToHorizontalOffset(double offset) { Scroll(offset, VerticalOffset); }

        /// <summary>
        /// Offsets are stored exactly as given. The real ScrollViewer clamps them to the scrollable
        /// range, so a negative or too-large offset differs here.
        /// </summary>
        private void Scroll(double h, double v)
        {
            HorizontalOffset = h;
            VerticalOffset = v;
            var view = new ScrollViewerView { HorizontalOffset = h, VerticalOffset = v };
            ViewChanging?.Invoke(this, new ScrollViewerViewChangingEventArgs { NextView = view, FinalView = view });
        }
    }

    [ContentProperty(Name = "Text")]
    public class TextBlock : FrameworkElement
    {
        public string Text { get { return G(""); } set { S(value ?? "", ""); } }
        public double FontSize { get; set; } = 15;
        public FontFamily FontFamily { get; set; }
        public Brush Foreground { get; set; }
        public TextWrapping TextWrapping { get; set; } = TextWrapping.NoWrap;
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Left;
    }

    public class TextBox : Control
    {
        public string Text { get { return G(""); } set { S(value ?? "", ""); } }
        public string PlaceholderText { get; set; }
        /// <summary>
        /// This is empty, so no text is selected. The real TextBox selects its whole text.
        /// </summary>
        public void SelectAll() { }
    }

    public class Button : ButtonBase { }

    public interface ICommandBarElement { }

    public class AppBarButton : Button, ICommandBarElement
    {
        public string Label { get; set; }
        public string Icon { get; set; }
    }

    public class AppBarToggleButton : ToggleButton, ICommandBarElement
    {
        public string Label { get; set; }
        public string Icon { get; set; }
    }

    public class AppBar : ContentControl { }

    [ContentProperty(Name = "PrimaryCommands")]
    public class CommandBar : AppBar
    {
        public CommandBar()
        {
            PrimaryCommands = new Kids<ICommandBarElement>(this);
            SecondaryCommands = new Kids<ICommandBarElement>(this);
        }

        public IList<ICommandBarElement> PrimaryCommands { get; }
        public IList<ICommandBarElement> SecondaryCommands { get; }

        internal override IEnumerable<DependencyObject> LogicalChildren()
        {
            return base.LogicalChildren().Concat(PrimaryCommands.Concat(SecondaryCommands).OfType<DependencyObject>());
        }
    }

    public class ToggleSwitch : Control
    {
        public bool IsOn { get { return G(false); } set { if (S(value)) Toggled?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); } }
        public object Header { get; set; }
        public event RoutedEventHandler Toggled;
    }

    public class Slider : RangeBase
    {
        public double StepFrequency { get; set; } = 1;
    }

    public sealed class TimePickerValueChangedEventArgs
    {
        public global::System.TimeSpan OldTime { get; internal set; }
        public global::System.TimeSpan NewTime { get; internal set; }
    }

    public class TimePicker : Control
    {
        public global::System.TimeSpan Time
        {
            get { return G(global::System.TimeSpan.Zero); }
            set
            {
                var old = Time;
                if (S(value)) TimeChanged?.Invoke(this, new TimePickerValueChangedEventArgs { OldTime = old, NewTime = value });
            }
        }

        public event global::System.EventHandler<TimePickerValueChangedEventArgs> TimeChanged;
    }

    public sealed class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public sealed class ProgressRing : Control
    {
        public bool IsActive { get; set; }
    }

    public sealed class MediaElement : FrameworkElement
    {
        private global::System.Uri source;

        public global::System.Uri Source
        {
            get { return source; }
            set
            {
                source = value;
                CurrentState = value == null ? MediaElementState.Closed : MediaElementState.Opening;
                bool play = AutoPlay;
                // Any non-null Source opens on the next dispatcher turn without reading anything,
                // so a missing file still raises MediaOpened where the real element raises
                // MediaFailed.
                if (value != null) Dispatcher.Post(() =>
                {
                    if (source != value) return;
                    play |= CurrentState == MediaElementState.Buffering;
                    CurrentState = MediaElementState.Stopped;
                    MediaOpened?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
                    if (play) Play();
                });
            }
        }

        public bool AutoPlay { get; set; } = true;
        public double Volume { get; set; } = 0.5;
        public MediaElementState CurrentState { get; private set; }
        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler MediaEnded;

        public void Play()
        {
            if (source == null || CurrentState == MediaElementState.Playing) return;
            if (CurrentState == MediaElementState.Opening || CurrentState == MediaElementState.Buffering) { CurrentState = MediaElementState.Buffering; return; }
            CurrentState = MediaElementState.Playing;
            var playing = source;
            // Playback ends on the next dispatcher turn, raising MediaEnded with no playing time,
            // whereas the real element plays the whole media first.
            Dispatcher.Post(() =>
            {
                if (CurrentState != MediaElementState.Playing || source != playing) return;
                CurrentState = MediaElementState.Stopped;
                MediaEnded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            });
        }

        public void Stop()
        {
            if (source != null) CurrentState = MediaElementState.Stopped;
        }
    }

    public class ContentDialog : ContentControl
    {
        public object Title { get; set; }
        public string PrimaryButtonText { get; set; }
        public string SecondaryButtonText { get; set; }

        public Task<ContentDialogResult> ShowAsync()
        {
            var done = new TaskCompletionSource<ContentDialogResult>();
            var results = new List<ContentDialogResult>();
            var labels = new List<string>();
            if (!string.IsNullOrEmpty(PrimaryButtonText)) { labels.Add(PrimaryButtonText); results.Add(ContentDialogResult.Primary); }
            if (!string.IsNullOrEmpty(SecondaryButtonText)) { labels.Add(SecondaryButtonText); results.Add(ContentDialogResult.Secondary); }
            labels.Add("(close)");
            results.Add(ContentDialogResult.None);
            var text = string.Join(" ", Loader.Walk(this).OfType<TextBlock>().Select(t => t.Text)
                .Concat(Loader.Walk(this).OfType<TextBox>().Select(t => "[" + t.Text + "]")));
            Window.Current.Dialogs.Add(this);
            StandIn.Screen.ShowDialog(new StandIn.Screen.Dialog
            {
                Title = Title?.ToString(),
                Text = Content is string ? (string)Content : text,
                Labels = labels,
                Choose = i => { Window.Current.Dialogs.Remove(this); done.SetResult(results[i]); }
            });
            return done.Task;
        }
    }

    public sealed class SectionsInViewChangedEventArgs { }

    public delegate void SectionsInViewChangedEventHandler(object sender, SectionsInViewChangedEventArgs e);

    [ContentProperty(Name = "Sections")]
    public class Hub : Control
    {
        public Hub() { Sections = new Kids<HubSection>(this); }
        public IList<HubSection> Sections { get; }
        public event SectionsInViewChangedEventHandler SectionsInViewChanged;

        // The hub pans to the section: the screen shows which one.
        public void ScrollToSection(HubSection section)
        {
            StandIn.Screen.Show("section", section.Name);
            SectionsInViewChanged?.Invoke(this, new SectionsInViewChangedEventArgs());
        }

        internal override IEnumerable<DependencyObject> LogicalChildren() { return base.LogicalChildren().Concat(Sections); }
    }

    [ContentProperty(Name = "ContentTemplate")]
    public class HubSection : Control
    {
        private FrameworkElement built;
        public object Header { get; set; }

        public DataTemplate ContentTemplate
        {
            get { return G<DataTemplate>(); }
            set
            {
                S(value);
                Orphan(built);
                built = value?.Build();
                Adopt(built);
            }
        }

        internal override IEnumerable<DependencyObject> LogicalChildren()
        {
            foreach (var c in base.LogicalChildren()) yield return c;
            if (built != null) yield return built;
        }
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public enum SnapPointsAlignment { Near, Center, Far }
    public enum SnapPointsType { None, Optional, Mandatory, OptionalSingle, MandatorySingle }

    public class ButtonBase : ContentControl
    {
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public event RoutedEventHandler Click;

        internal virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            if (Command != null && Command.CanExecute(CommandParameter)) Command.Execute(CommandParameter);
        }
    }

    public class ToggleButton : ButtonBase
    {
        public bool? IsChecked
        {
            get { return G<bool?>(false); }
            // A null value raises Unchecked here. The real ToggleButton raises its Indeterminate
            // event for null.
            set { if (S(value, false)) (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
        }

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        internal override void OnClick()
        {
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }

    public sealed class RangeBaseValueChangedEventArgs : RoutedEventArgs
    {
        public double OldValue { get; internal set; }
        public double NewValue { get; internal set; }
    }

    public delegate void RangeBaseValueChangedEventHandler(object sender, RangeBaseValueChangedEventArgs e);

    public class RangeBase : Control
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;

        public double Value
        {
            get { return G(0.0); }
            set
            {
                var old = Value;
                // Value is stored without coercion, so it may fall outside Minimum and Maximum.
                // The real RangeBase keeps it within that range.
                if (S(value)) ValueChanged?.Invoke(this, new RangeBaseValueChangedEventArgs { OriginalSource = this, OldValue = old, NewValue = value });
            }
        }

        public new event RangeBaseValueChangedEventHandler ValueChanged;
    }

    public class FlyoutBase : DependencyObject
    {
        public static void SetAttachedFlyout(FrameworkElement element, FlyoutBase value)
        {
            element.Orphan(element.AttachedFlyout);
            element.AttachedFlyout = value;
            element.Adopt(value);
        }

        public static FlyoutBase GetAttachedFlyout(FrameworkElement element) { return element.AttachedFlyout; }

        public void ShowAt(FrameworkElement placementTarget)
        {
            var menu = this as MenuFlyout;
            StandIn.Screen.Show("flyout", menu == null ? "" : "[" + string.Join("] [", menu.Items.OfType<MenuFlyoutItem>().Select(i => i.Text)) + "]");
        }
    }

    [ContentProperty(Name = "Child")]
    public sealed class Popup : FrameworkElement
    {
        private UIElement child;
        public UIElement Child { get { return child; } set { Orphan(child); child = value; Adopt(value); } }
        /// <summary>
        /// IsOpen is only stored, so opening a Popup puts nothing on the host's screen, unlike the
        /// real control.
        /// </summary>
        public bool IsOpen { get { return G(false); } set { S(value); } }

        internal override IEnumerable<DependencyObject> LogicalChildren()
        {
            foreach (var c in base.LogicalChildren()) yield return c;
            if (child != null) yield return child;
        }
    }

    public class Selector : ItemsControl
    {
        private bool selecting;

        public object SelectedItem { get { return G<object>(); } set { Select(value, Items.IndexOf(value)); } }
        public int SelectedIndex { get { return G(-1); } set { Select(value >= 0 && value < Items.Count ? Items[value] : null, value); } }
        public event SelectionChangedEventHandler SelectionChanged;

        internal void Select(object item, int index)
        {
            if (selecting) return;
            var old = SelectedItem;
            if (index < 0) item = null;
            selecting = true;
            try
            {
                bool a = S(item, null, "SelectedItem"), b = S(item == null ? -1 : index, -1, "SelectedIndex");
                if (a || b) RaiseSelectionChanged(item == null ? new object[0] : new[] { item }, old == null || Equals(old, item) ? new object[0] : new[] { old });
            }
            finally { selecting = false; }
        }

        internal void RaiseSelectionChanged(IList<object> added, IList<object> removed)
        {
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(removed, added) { OriginalSource = this });
        }

        // New items keep the bound selection; what the items force is not pushed back to the source.
        internal override void ItemsChanged()
        {
            base.ItemsChanged();
            Quiet = true;
            try
            {
                if (SelectedItem != null && !Items.Contains(SelectedItem)) Select(null, -1);
                else if (SelectedItem != null) S(Items.IndexOf(SelectedItem), -1, "SelectedIndex");
                if (Bindings != null) foreach (var b in Bindings.Where(b => b.Property == "SelectedItem" || b.Property == "SelectedIndex").ToList()) b.Refresh();
            }
            finally { Quiet = false; }
        }

        // The ScrollViewer of the control's template.
        private readonly ScrollViewer scroller = new ScrollViewer();
        public Selector() { Adopt(scroller); }
        internal override IEnumerable<DependencyObject> LogicalChildren() { return new[] { scroller }.Concat(base.LogicalChildren()); }
    }
}
