/*
 * Code-behind for the instructor details page. It forwards navigation to a NavigationHelper so the
 * back key works while the page is shown, and exposes its DataContext typed as
 * InstructorDetailsViewModel.
 */
using Seven.Common;
using Seven.ViewModel;
using Windows.UI.Xaml.Navigation;

namespace Seven.Views
{
    public sealed partial class InstructorDetailsPage
    {
        private readonly NavigationHelper navigationHelper;

        public InstructorDetailsPage()
        {
            InitializeComponent();
            navigationHelper = new NavigationHelper(this);
        }

        public InstructorDetailsViewModel ViewModel
        {
            // Null when DataContext is unset or of another type.
            get { return this.DataContext as InstructorDetailsViewModel; }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedFrom(e);
        }
    }
}
