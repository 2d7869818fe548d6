/*
 * A page that hands its navigation events to a NavigationHelper with empty load and save handlers,
 * and exposes its DataContext typed as LearnWorkoutExercisesViewModel. It holds no state of its
 * own beyond the helper, which is created once in the constructor and never replaced.
 */
using Seven.Model;
using Seven.Common;
using Seven.ViewModel;
using Windows.ApplicationModel.Resources;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Seven.Views
{
    public sealed partial class LearnWorkoutExercisesDetailsPage : Page
    {
        private readonly NavigationHelper navigationHelper;
        
        public LearnWorkoutExercisesDetailsPage()
        {
            this.InitializeComponent();
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += this.NavigationHelper_LoadState;
            this.navigationHelper.SaveState += this.NavigationHelper_SaveState;
        }

        /// <summary>
        /// NavigationHelper is used on each page to aid in navigation and 
        /// process lifetime management
        /// </summary>
        public NavigationHelper NavigationHelper
        {
            get { return this.navigationHelper; }
        }

        /// <summary>
        /// Left empty, so nothing is restored when the page loads, even though the method is marked
        /// async.
        /// </summary>
        private async void NavigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
        }

        private void NavigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Because of the "as" cast, this is null when DataContext is unset or of another type.
        /// DataContext is read again on every access.
        /// </summary>
        public LearnWorkoutExercisesViewModel ViewModel { get { return this.DataContext as LearnWorkoutExercisesViewModel; } }
    }
}
