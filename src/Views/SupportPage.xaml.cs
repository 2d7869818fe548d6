/*
 * Code-behind for the support list page. It forwards navigation to a NavigationHelper and loads
 * the view model's questions only on a fresh forward navigation.
 */
using Seven.Common;
using Seven.ViewModel;
using Windows.UI.Xaml.Navigation;

namespace Seven.Views
{
    public sealed partial class SupportPage
    {
        private NavigationHelper navigationHelper;

        public SupportPage()
        {
            InitializeComponent();
            navigationHelper = new NavigationHelper(this);
        }

        /// <summary>
        /// Must return a SupportViewModel by the first forward navigation, because OnNavigatedTo
        /// calls LoadData on it.
        /// </summary>
        public SupportViewModel ViewModel => DataContext as SupportViewModel;

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            navigationHelper.OnNavigatedTo(e);
            // Nothing else loads the questions; coming back from the details keeps the loaded list.
            if (e.NavigationMode == NavigationMode.New)
            {
                ViewModel.LoadData();
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            navigationHelper.OnNavigatedFrom(e);
        }
    }
}
