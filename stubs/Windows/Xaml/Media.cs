// Stand-in for the Windows Runtime XAML: Windows.UI.Xaml.Media (brushes, fonts, images, path geometry),
// .Media.Animation (a storyboard sets each animation's end value and completes), .Shapes, and the
// font types of Windows.UI.Text. Plain data: nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Text
{
    public enum FontStretch { Normal }
}

namespace Windows.UI.Xaml.Media
{
    public enum SweepDirection { Counterclockwise, Clockwise }

    // The element tree (headless, the logical tree stands for the visual one).
    internal static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference) { return reference.LogicalParent; }
        public static int GetChildrenCount(DependencyObject reference) { return Kids(reference).Count; }
        public static DependencyObject GetChild(DependencyObject reference, int childIndex) { return Kids(reference)[childIndex]; }
        /// <summary>
        /// Children here are only the element's logical children that are UIElements, so parts that
        /// a control template would create never appear, unlike Windows, where VisualTreeHelper
        /// walks the rendered visual tree.
        /// </summary>
        private static List<DependencyObject> Kids(DependencyObject d) { return d.LogicalChildren().OfType<UIElement>().Cast<DependencyObject>().ToList(); }
    }

    public class Brush : DependencyObject { }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; }
    }

    public class ImageSource : DependencyObject { }

    public class Geometry : DependencyObject { }

    [ContentProperty(Name = "Figures")]
    public sealed class PathGeometry : Geometry
    {
        public IList<PathFigure> Figures { get; } = new List<PathFigure>();
    }

    [ContentProperty(Name = "Segments")]
    public sealed class PathFigure : DependencyObject
    {
        public Point StartPoint { get; set; }
        public IList<PathSegment> Segments { get; } = new List<PathSegment>();
        public bool IsClosed { get; set; }
    }

    public class PathSegment : DependencyObject { }

    public sealed class LineSegment : PathSegment
    {
        public Point Point { get; set; }
    }

    public sealed class ArcSegment : PathSegment
    {
        public Point Point { get; set; }
        public Size Size { get; set; }
        public bool IsLargeArc { get; set; }
        public SweepDirection SweepDirection { get; set; }
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    public sealed class BitmapImage : ImageSource
    {
        public BitmapImage() { }
        public BitmapImage(global::System.Uri uriSource) { UriSource = uriSource; }
        public global::System.Uri UriSource { get; set; }
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public enum ClockState { Active, Filling, Stopped }

    public class EasingFunctionBase : DependencyObject { }
    public sealed class ExponentialEase : EasingFunctionBase { }
    public sealed class SineEase : EasingFunctionBase { }

    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        public event global::System.EventHandler<object> Completed;
        internal void RaiseCompleted() { Completed?.Invoke(this, null); }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        public bool EnableDependentAnimation { get; set; }
    }

    [ContentProperty(Name = "Children")]
    public sealed class Storyboard : Timeline
    {
        private ClockState state = ClockState.Stopped;
        private int run;

        public IList<Timeline> Children { get; } = new List<Timeline>();

        public static void SetTargetName(Timeline element, string name) { element.S(name, null, "Storyboard.TargetName"); }
        public static string GetTargetName(Timeline element) { return element.G<string>(null, "Storyboard.TargetName"); }
        public static void SetTargetProperty(Timeline element, string path) { element.S(path, name: "Storyboard.TargetProperty"); }
        public static string GetTargetProperty(Timeline element) { return element.G<string>(null, "Storyboard.TargetProperty"); }

        /// <summary>
        /// Unlike the real Storyboard, nothing runs over Duration: each DoubleAnimation target
        /// jumps at once to To, or to From when To is null, where Windows would animate from From
        /// back to the base value, and Completed fires on the next dispatcher turn.
        /// </summary>
        public void Begin()
        {
            foreach (var a in Children.OfType<DoubleAnimation>())
            {
                var target = FindNamed(GetTargetName(a) ?? "") as DependencyObject;
                string path = (GetTargetProperty(a) ?? "").Replace("(", "").Replace(")", "");
                string prop = path.Substring(path.LastIndexOf('.') + 1);
                double? value = a.To ?? a.From;
                if (target != null && value != null && target.GetType().GetProperty(prop) != null) Loader.SetMember(target, prop, value.Value);
            }
            state = ClockState.Active;
            int mine = ++run;
            Dispatcher.Post(() =>
            {
                if (run != mine || state != ClockState.Active) return;
                state = ClockState.Filling;
                foreach (var c in Children) c.RaiseCompleted();
                RaiseCompleted();
            });
        }

        /// <summary>
        /// Stop here only marks the storyboard stopped and cancels the pending Completed, and
        /// unlike Windows it leaves animated properties at their set values.
        /// </summary>
        public void Stop() { state = ClockState.Stopped; run++; }

        public ClockState GetCurrentState() { return state; }
    }
}

namespace Windows.UI.Xaml.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; } = 1;
    }

    public sealed class Ellipse : Shape { }

    public sealed class Line : Shape
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }

    public class Path : Shape
    {
        public Geometry Data { get; set; }
    }
}
