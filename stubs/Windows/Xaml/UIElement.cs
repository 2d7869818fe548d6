// Stand-in for the Windows Runtime XAML: Windows.UI.Xaml elements (UIElement, FrameworkElement),
// their value types, resources, styles, templates and input events (Windows.UI.Xaml.Input).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Windows.Foundation;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Markup;

namespace Windows.UI.Xaml
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextAlignment { Center, Left, Right, Justify }
    public enum TextWrapping { NoWrap = 1, Wrap = 2 }
    public enum ElementTheme { Default, Light, Dark }
    public enum FocusState { Unfocused, Pointer, Keyboard, Programmatic }
    public enum GridUnitType { Auto, Pixel, Star }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel) { }
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public static GridLength Auto { get { return new GridLength(1, GridUnitType.Auto); } }
    }

    public struct Duration
    {
        public Duration(global::System.TimeSpan timeSpan) { TimeSpan = timeSpan; }
        public global::System.TimeSpan TimeSpan { get; }
    }

    public sealed class PropertyPath
    {
        public PropertyPath(string path) { Path = path; }
        public string Path { get; }
    }

    public class RoutedEventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public sealed class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; internal set; }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            // A missing key gives null here, unlike the Windows ResourceDictionary, whose indexer
            // throws.
            get { object v; return TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }
    }

    [ContentProperty(Name = "Setters")]
    public sealed class Style : DependencyObject
    {
        public global::System.Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public sealed class Setter : DependencyObject
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    // Kept as markup; built per item by the loader with the item as DataContext.
    public class DataTemplate : DependencyObject
    {
        internal XElement Markup;
        internal Loader.Scope Scope;

        internal FrameworkElement Build()
        {
            return Markup == null ? null : Loader.BuildTemplate(this) as FrameworkElement;
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get { return G(Visibility.Visible); } set { S(value); } }
        public double Opacity { get { return G(1.0); } set { S(value, 1.0); } }
        public bool IsHitTestVisible { get; set; } = true;

        public event TappedEventHandler Tapped;
        public event HoldingEventHandler Holding;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;

        internal void RaiseTapped(TappedRoutedEventArgs e) { Tapped?.Invoke(this, e); }
        internal void RaiseHolding(HoldingRoutedEventArgs e) { Holding?.Invoke(this, e); }
        internal void RaiseKeyUp(KeyRoutedEventArgs e) { KeyUp?.Invoke(this, e); }
        internal void RaiseFocus(bool got) { (got ? GotFocus : LostFocus)?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
    }

    public class FrameworkElement : UIElement
    {
        private object dataContext;
        private bool hasDataContext;
        private ResourceDictionary resources;
        private Style style;
        internal FlyoutBase AttachedFlyout;

        public string Name { get; set; }
        public double Width { get { return G(double.NaN); } set { if (S(value, double.NaN)) Resized(); } }
        public double Height { get { return G(double.NaN); } set { if (S(value, double.NaN)) Resized(); } }
        /// <summary>
        /// With no layout pass, the actual size is just the set Width or Height, or 0 when unset,
        /// whereas Windows measures it during layout.
        /// </summary>
        public double ActualWidth { get { return double.IsNaN(Width) ? 0 : Width; } }
        public double ActualHeight { get { return double.IsNaN(Height) ? 0 : Height; } }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
        public ElementTheme RequestedTheme { get; set; }
        public global::System.Uri BaseUri { get; internal set; } = new global::System.Uri("ms-appx:///");

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        public Style Style
        {
            get { return style; }
            set
            {
                style = value;
                // Setters are copied onto the element when the style is assigned and overwrite
                // local values, whereas in Windows local values take precedence over style
                // setters.
                if (value != null) foreach (var s in value.Setters) Loader.SetMember(this, s.Property, s.Value);
            }
        }

        public object DataContext
        {
            get { return hasDataContext ? dataContext : LogicalParent?.InheritedContext; }
            set
            {
                if (hasDataContext && ReferenceEquals(dataContext, value)) return;
                dataContext = value;
                hasDataContext = true;
                ContextChanged();
            }
        }

        internal override object InheritedContext { get { return DataContext; } }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event SizeChangedEventHandler SizeChanged;

        private bool isLoaded;

        internal void RaiseLoaded(bool loaded)
        {
            if (isLoaded == loaded) return;
            isLoaded = loaded;
            (loaded ? Loaded : Unloaded)?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }

        /// <summary>
        /// Raised synchronously from the Width and Height setters when the stored value changes,
        /// not after a layout pass as in Windows.
        /// </summary>
        private void Resized()
        {
            SizeChanged?.Invoke(this, new SizeChangedEventArgs { OriginalSource = this, NewSize = new Size(ActualWidth, ActualHeight) });
        }

        public object FindName(string name) { return FindNamed(name); }

        public void SetBinding(DependencyProperty dp, BindingBase binding)
        {
            new BindingExpression(this, GetType().GetProperty(dp.Name), (Binding)binding);
        }

        internal override IEnumerable<DependencyObject> LogicalChildren()
        {
            if (resources != null) foreach (var d in resources.Values.OfType<DependencyObject>()) yield return d;
            if (AttachedFlyout != null) yield return AttachedFlyout;
        }
    }
}

namespace Windows.UI.Xaml.Markup
{
    public interface IComponentConnector
    {
        void Connect(int connectionId, object target);
    }

    [global::System.AttributeUsage(global::System.AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : global::System.Attribute
    {
        public string Name;
    }
}

namespace Windows.UI.Xaml.Input
{
    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);
    public delegate void HoldingEventHandler(object sender, HoldingRoutedEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyRoutedEventArgs e);

    public sealed class TappedRoutedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public sealed class HoldingRoutedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public sealed class KeyRoutedEventArgs : RoutedEventArgs
    {
        public global::Windows.System.VirtualKey Key { get; internal set; }
        public bool Handled { get; set; }
    }
}
