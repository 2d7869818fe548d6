/*
 * Shows three heart images, each filled or empty, driven by the HeartsCount dependency property,
 * which defaults to 2. The constructor and every property change call UpdateUI. UpdateUI fills
 * slots 1 to HeartsCount and empties the slots above. SetImage builds a fresh BitmapImage resolved
 * against the control's BaseUri and assigns it to the matching slot.
 */
using System;
using Windows.ApplicationModel.Resources;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;

namespace Seven.Views.UIComponents
{
    public sealed partial class HeartsHealthPanel : UserControl
    {
      
        private const string FilledHeartPath = "/Assets/Images/Track/heart_on@2x.png";
        private const string EmptyHearthPath = "/Assets/Images/Track/heart_off@2x.png";
      

        public HeartsHealthPanel()
        {
            this.InitializeComponent();
            // The change callback does not fire for the default value, so the initial hearts are
            // drawn here.
            UpdateUI();
        }

        public static DependencyProperty HeartsCountProperty = DependencyProperty.Register
        (
            "HeartsCount",
            typeof(int),
            typeof(HeartsHealthPanel),
            new PropertyMetadata( 2, PropertyChangedCallback )
        );


        private static void PropertyChangedCallback( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
        {
            var panel = dependencyObject as HeartsHealthPanel;
            panel.UpdateUI();

        }

        public int HeartsCount
        {
            get { return (int) GetValue( HeartsCountProperty ); }
            set { SetValue( HeartsCountProperty, value ); }
        }


        private void UpdateUI()
        {
            // With HeartsCount 2 this fills slots 2 and 1; a count above 3 asks for slots beyond
            // 3, which SetImage ignores.
            for( int i = HeartsCount; i > 0; i-- )
            {
                SetImage(i,true);
            }

            int remainingEmpty = 3 - HeartsCount;

            if( remainingEmpty > 0 )
            {
                // Walks down from slot 3 to just above the count, so a count of 2 empties only
                // slot 3.
                for( int i = 3; i > HeartsCount; i-- )
                {
                    SetImage( i, false );
                }
            }
        }

        private void SetImage( int index, bool isFilled )
        {
            BitmapImage heartImage = new BitmapImage();
            heartImage.UriSource = new Uri( this.BaseUri, new Uri( isFilled ? FilledHeartPath : EmptyHearthPath, UriKind.Relative ) );

            // Indexes outside 1 to 3 match no case and leave every image unchanged.
            switch( index )
            {
                case 1:
                    imgHealthOne.Source = heartImage;
                    break;
                case 2:
                    imgHealthTwo.Source = heartImage;
                    break;
                case 3:
                    imgHealthThree.Source = heartImage;
                    break;
            }
        }


    }
}
