/*
 * Plays the instructor's three demo sounds in turn from one play button. Each click loads the next
 * sound into MediaPlayer and shows only the matching marker. A counter holds which demo comes next
 * and cycles 0, 1, 2. The instructor comes from the control's DataContext.
 */
#region

using System.CodeDom.Compiler;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Seven.Common;
using Seven.Model;

#endregion

namespace Seven.Views.UIComponents
{
    public sealed partial class InstructorDemoPlayerPanel : IComponentConnector
    {
        public InstructorDemoPlayerPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Index of the demo the next click plays; it stays in 0 to 2 because of the modulo step
        /// below.
        /// </summary>
        private int counter = 0;

        private void BtnPlay_OnClick( object sender, RoutedEventArgs e )
        {
            switch( counter )
            {
                case 0:
                    this.MediaPlayer.LoadFromFile( Instructor.Demo1SoundPath );
                    this.Marker1.Visibility= Visibility.Visible;
                    this.Marker2.Visibility = Visibility.Collapsed;
                    this.Marker3.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    this.MediaPlayer.LoadFromFile( Instructor.Demo2SoundPath );
                    this.Marker1.Visibility = Visibility.Collapsed;
                    this.Marker2.Visibility = Visibility.Visible;
                    this.Marker3.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    this.MediaPlayer.LoadFromFile( Instructor.Demo3SoundPath );
                    this.Marker1.Visibility = Visibility.Collapsed;
                    this.Marker2.Visibility = Visibility.Collapsed;
                    this.Marker3.Visibility = Visibility.Visible;
                    break;
            }

            // Advances and wraps, so the fourth click plays demo 1 again.
            counter = ( counter + 1 ) % 3;
        }

        public Instructor Instructor
        {
            // Returns null when the DataContext is not an Instructor.
            get { return this.DataContext as Instructor; }
        }
    }
}
