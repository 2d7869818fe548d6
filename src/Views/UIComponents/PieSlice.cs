/*
 * Draws a pie slice as a Path. Any change to Radius or Angle rebuilds Data as one closed figure:
 * from the centre up to 12 o'clock, then along a clockwise arc of Radius to the point at Angle,
 * then back to the centre.
 */
using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace Seven.Views.UIComponents
{
    /// <summary>
    /// A pie slice centred at (Radius, Radius), Angle degrees clockwise from 12 o'clock.
    /// </summary>
    public class PieSlice : Path
    {
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double), typeof(PieSlice), new PropertyMetadata(0.0, OnShapeChanged));

        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(PieSlice), new PropertyMetadata(0.0, OnShapeChanged));

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// Runs only when a value actually changes, so while both properties keep their default 0,
        /// no geometry is ever built.
        /// </summary>
        private static void OnShapeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            ((PieSlice)dependencyObject).UpdateGeometry();
        }

        private void UpdateGeometry()
        {
            // Worked example: with Radius 50 and Angle 90, the arc ends at (50 + 1×50, 50 − 0×50)
            // = (100, 50), the 3 o'clock point. With Angle 180 it ends at (50, 100).
            var radians = Angle * Math.PI / 180;
            var figure = new PathFigure { StartPoint = new Point(Radius, Radius), IsClosed = true };
            figure.Segments.Add(new LineSegment { Point = new Point(Radius, 0) });
            figure.Segments.Add(new ArcSegment
            {
                Point = new Point(Radius + Math.Sin(radians) * Radius, Radius - Math.Cos(radians) * Radius),
                Size = new Size(Radius, Radius),
                IsLargeArc = Angle > 180,
                SweepDirection = SweepDirection.Clockwise
            });
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            Data = geometry;
        }
    }
}
