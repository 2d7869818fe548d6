// Stand-in for WinRTXamlToolkit's charting controls (only what ChallengeTrackPanel and the chart data
// use): plain data holders, nothing is drawn.
using System.Collections;
using System.Collections.ObjectModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;

namespace WinRTXamlToolkit.Controls.DataVisualization.Charting
{
    public enum AxisOrientation { Y }

    [ContentProperty(Name = "Series")]
    public class Chart : Control
    {
        public Chart()
        {
            // The series are not in the stand-in's element tree, so they get the chart's data context here.
            Loaded += (s, e) => { foreach (var series in Series) series.DataContext = DataContext; };
        }

        public Collection<Control> Series { get; } = new Collection<Control>();
    }

    public class LineSeries : Control
    {
        public IEnumerable ItemsSource { get; set; }
        public string IndependentValuePath { get; set; }
        public string DependentValuePath { get; set; }
        public LinearAxis DependentRangeAxis { get; set; }
    }

    public class LinearAxis : Control
    {
        public double? Minimum { get; set; }
        public double? Maximum { get; set; }
        public double? Interval { get; set; }
        public AxisOrientation Orientation { get; set; }
        public bool ShowGridLines { get; set; }
    }

    public class DataPoint : Control
    {
    }
}
