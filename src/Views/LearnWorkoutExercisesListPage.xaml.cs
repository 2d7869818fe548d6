/*
 * Shows the workout exercise list page, with its bound data coming from the page's DataContext.
 * The constructor creates a NavigationHelper and hooks its load and save state events, though both
 * handlers are empty. On each arrival, navigation is passed to the helper and the view model's
 * current exercise is cleared.
 */
using Windows.ApplicationModel.Resources;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Seven.ViewModel;
using Seven.Challenge;
using Seven.Common;
using Seven.Model;

namespace Seven.Views
{
    public partial class LearnWorkoutExercisesListPage : Page
    {
        private readonly NavigationHelper navigationHelper;

        public LearnWorkoutExercisesListPage()
        {
            this.InitializeComponent();
            // The helper is created before its LoadState and SaveState events are subscribed,
            // since the subscriptions need the instance.
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += this.NavigationHelper_LoadState;
            this.navigationHelper.SaveState += this.NavigationHelper_SaveState;
        }

        /// <summary>
        /// Gets the <see cref="NavigationHelper"/> associated with this <see cref="Page"/>.
        /// </summary>
        public NavigationHelper NavigationHelper
        {
            get { return this.navigationHelper; }
        }

        private async void NavigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
            //nothing to do here
        }

        private void NavigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedTo(e);
            // Every navigation to this page, including going back to it, resets the current
            // exercise to none. The DataContext must already hold a LearnWorkoutExercisesViewModel
            // here, because ViewModel is used without a null check.
            this.ViewModel.CurrentExercise = null;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedFrom(e);
        }

        public LearnWorkoutExercisesViewModel ViewModel
        {
            // The "as" cast yields null when DataContext is unset or holds another type, instead
            // of throwing.
            get { return this.DataContext as LearnWorkoutExercisesViewModel; }
        }
    }
}
