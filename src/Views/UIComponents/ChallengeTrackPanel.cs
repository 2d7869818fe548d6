/*
 * Sets up the challenge panel's line chart when it loads and handles taps on its parts. On load it
 * builds a Y axis from last week's highest circuit count and puts the line series above the other
 * chart elements. Taps open a localized description dialog or navigate the window's frame to the
 * calendar or hearts-refill page. A static flag marks whether calendar navigation came from the
 * graph.
 */
#region

using System;
using System.CodeDom.Compiler;
using System.Linq;
using Windows.ApplicationModel.Resources;
using Windows.UI.Popups;
using Windows.UI.Text;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Seven.Common;
using Seven.Model;
using Seven.Model.Charting;
using WinRTXamlToolkit.Controls.DataVisualization.Charting;

#endregion

namespace Seven.Views.UIComponents
{
	public sealed partial class ChallengeTrackPanel : IComponentConnector
	{
		public static bool NavigatedToCalendarFromGraphClick { get; private set; }

		public ChallengeTrackPanel()
		{
			this.InitializeComponent();
			resourceLoader = new ResourceLoader();
		}

		private void OnLoaded( object sender, RoutedEventArgs routedEventArgs )
		{
			// The collection needs at least one entry, because Max on an empty sequence throws.
			int maxCircuits = App.Locator.TrackPanelViewModel.WorkoutCircuitsForLastWeek.Select( w => w.Value ).Max();

			// Do this so that the line is vertically aligned with the slices as far as possible.
			int interval = 2;
			// Below 7 the axis is fixed at 0 to 7 with step 2; for example, a max of 10 gives
			// ceil(3.33) = 4, so the axis runs 0 to 12 in steps of 4.
			if( maxCircuits < 7 )
			{
				maxCircuits = 7;
			}
			else
			{
				double rem = maxCircuits/3d;// 3 sections
				interval = (int) Math.Ceiling( rem );
				maxCircuits = 3*interval;
			}

			LinearAxis axis = new LinearAxis
				{
					Minimum = 0,
					Maximum = maxCircuits,
					Interval = interval,
					IsHitTestVisible = false,
					FontStretch = FontStretch.Normal,
					FontFamily = (FontFamily)Application.Current.Resources[ "ApplicationFontFamily" ],
					Orientation = AxisOrientation.Y,
					ShowGridLines = true
				};

			LineSeries chartLineSeries = LineChart.Series[ 0 ] as LineSeries;
			chartLineSeries.DependentRangeAxis = axis;

			// A high Z index draws the line over the other chart elements.
			Canvas.SetZIndex( chartLineSeries, 100 );
		}

		private void UIElement_OnTapped( object sender, Windows.UI.Xaml.Input.TappedRoutedEventArgs e )
		{
			string body = resourceLoader.GetString( "7 Month Challenge Description" );
			// The resource text stores line breaks as a literal backslash-n, which is swapped for
			// real newlines.
			body = body.Replace( "\\n", Environment.NewLine );
			string title = resourceLoader.GetString( "7 Month Challenge" );
			var dialog = new MessageDialog( body, title );
			dialog.ShowAsync();
		}

		private void LineChart_OnTapped( object sender, Windows.UI.Xaml.Input.TappedRoutedEventArgs e )
		{
			// The flag is true only while the synchronous Navigate call runs, so only code run
			// during that navigation sees it set.
			NavigatedToCalendarFromGraphClick = true;
			( Windows.UI.Xaml.Window.Current.Content as Frame ).Navigate( typeof (ChallengeCalendarPage) );
			NavigatedToCalendarFromGraphClick = false;
		}

		private ResourceLoader resourceLoader;

		private void HeartsPanel_OnTapped( object sender, Windows.UI.Xaml.Input.TappedRoutedEventArgs e )
		{
			( Windows.UI.Xaml.Window.Current.Content as Frame ).Navigate( typeof( HeartsRefillPage ) );
		}
	}
}
