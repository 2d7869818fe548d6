/*
 * Page for choosing circuits. It sets its header from the localized "Circuits" string, hands
 * navigation events to a NavigationHelper, and loads the view model from its Loaded handler.
 */
using Seven.Common;
using Seven.ViewModel;
using Windows.ApplicationModel.Resources;
using Windows.UI.Xaml;

namespace Seven.Views
{
    public sealed partial class CircuitsSelectorPage
    {
        private readonly NavigationHelper navigationHelper;

        public CircuitsSelectorPage()
        {
            InitializeComponent();
            navigationHelper = new NavigationHelper(this);
            navigationHelper.LoadState += navigationHelper_LoadState;
            navigationHelper.SaveState += navigationHelper_SaveState;
            CircuitHeader.Text = new ResourceLoader().GetString("Circuits");
        }

        private void CircuitsSelectorPage_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.Load();
        }

        private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
        }

        protected override void OnNavigatedTo(Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedTo(e);
        }

        public CircuitsSelectorViewModel ViewModel
        {
            // The cast uses as, so this is null when DataContext holds another type or nothing.
            // The Load call in the Loaded handler therefore depends on the view model being
            // assigned first.
            get { return this.DataContext as CircuitsSelectorViewModel; }
        }


        protected override void OnNavigatedFrom(Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedFrom(e);
        }
    }
}
