using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
using Seven.Model;
using Seven.ViewModel;
using Seven.Common;

namespace Seven.Views
{
    public sealed partial class CustomWorkoutsListPage
    {
        private NavigationHelper navigationHelper;

        public CustomWorkoutsListPage()
        {
            InitializeComponent();
            
            // The helper is created after InitializeComponent, and the empty SaveState and
            // LoadState handlers are subscribed before any navigation can reach it.
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.SaveState += this.navigationHelper_SaveState;
            this.navigationHelper.LoadState += this.navigationHelper_LoadState;
        }

        /// <summary>
        /// This property can be used to access the view model for this instance of the page.
        /// </summary>
        public CustomWorkoutsListViewModel ViewModel => DataContext as CustomWorkoutsListViewModel;

        private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
        }

        #region NavigationHelper registration

        /// The methods provided in this section are simply used to allow
        /// NavigationHelper to respond to the page's navigation methods.
        /// 
        /// Page specific logic should be placed in event handlers for the  
        /// <see cref="Common.NavigationHelper.LoadState"/>
        /// and <see cref="Common.NavigationHelper.SaveState"/>.
        /// The navigation parameter is available in the LoadState method 
        /// in addition to page state preserved during an earlier session.
        /// <param name="e">Provides data for navigation methods and event
        /// handlers that cannot cancel the navigation request.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The base page handles the navigation first, then the helper is told about it.
            base.OnNavigatedTo(e);
            navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            navigationHelper.OnNavigatedFrom(e);
        }        

        #endregion

        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            // The shared selector view model comes from the locator, so Cleanup(true) runs before
            // navigating. This keeps a new workout from starting with state left over from an
            // earlier edit.
            App.Locator.CustomWorkoutExerciseSelectorViewModel.Cleanup(true);
            Frame.Navigate(typeof(CustomWorkoutExerciseSelectorPage));
        }

        private void ListViewBase_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // SelectedWorkout is set before EditCommand runs so the command sees the tapped
            // workout. A clicked item that is not a Workout sets it to null.
            ViewModel.SelectedWorkout = e.ClickedItem as Workout;
            ViewModel.EditCommand.Execute(e.ClickedItem);
        }

        private void ListViewItem_Holding(object sender, HoldingRoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            // The held element's DataContext is the workout it shows. Setting it as selected lets
            // the menu's commands act on that item. The flyout is the one attached to the element
            // in XAML.
            ViewModel.SelectedWorkout = fe.DataContext as Workout;
            var flyoutBase = FlyoutBase.GetAttachedFlyout(fe);
            flyoutBase.ShowAt(fe);
        }
    }
}
