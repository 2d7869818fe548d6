/*
 * Code-behind for the support details page. It forwards navigation to a NavigationHelper for the
 * back key, reads its DataContext as SupportViewModel, and resets that view model on every
 * navigation away.
 */
using Seven.Common;
using Seven.ViewModel;
using Windows.UI.Xaml.Navigation;

namespace Seven.Views
{
    public sealed partial class SupportDetailsPage
    {
        private NavigationHelper navigationHelper;

        public SupportDetailsPage()
        {
            InitializeComponent();
            navigationHelper = new NavigationHelper(this);
        }

        /// <summary>
        /// Null if DataContext is not a SupportViewModel. It must be one before the page is left,
        /// since OnNavigatedFrom calls Cleanup on it.
        /// </summary>
        public SupportViewModel ViewModel => DataContext as SupportViewModel;

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            navigationHelper.OnNavigatedFrom(e);
            // Clears the selection and the details flag, so the same question can be opened again.
            ViewModel.Cleanup();
        }
    }
}
