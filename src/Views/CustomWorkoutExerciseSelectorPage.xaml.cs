/*
 * Lets the user pick up to 12 exercises for a custom workout, name it and save it through the
 * page's view model. On load, both exercise lists are preselected from the view model's current
 * workout. The reorder toggle snapshots the selection when it is checked and restores it when it
 * is unchecked. The save button copies the selection and name into the current workout, runs
 * SaveCommand, and then navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel.Resources;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Seven.Model;
using Seven.ViewModel;
using Seven.Common;

namespace Seven.Views
{
    public sealed partial class CustomWorkoutExerciseSelectorPage
    {
        private NavigationHelper navigationHelper;
        /// <summary>
        /// Snapshot of lstExercises' selection taken when the reorder button is checked; it stays
        /// null until the first check.
        /// </summary>
        private List<Exercise> lastSelectedItems;
        private ResourceLoader resourceLoader;

        public CustomWorkoutExerciseSelectorPage()
        {
            InitializeComponent();
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.SaveState += this.navigationHelper_SaveState;
            this.navigationHelper.LoadState += this.navigationHelper_LoadState;
            this.resourceLoader = new ResourceLoader();
        }

        /// <summary>
        /// This property can be used to access the view model for this instance of the page.
        /// </summary>
        public CustomWorkoutExerciseSelectorViewModel ViewModel => DataContext as CustomWorkoutExerciseSelectorViewModel;


        #region NavigationHelper registration

        /// <summary>
        /// The methods provided in this section are simply used to allow
        /// NavigationHelper to respond to the page's navigation methods.
        /// 
        /// Page specific logic should be placed in event handlers for the  
        /// <see cref="Common.NavigationHelper.LoadState"/>
        /// and <see cref="Common.NavigationHelper.SaveState"/>.
        /// The navigation parameter is available in the LoadState method 
        /// in addition to page state preserved during an earlier session.
        /// </summary>
        /// <param name="e">Provides data for navigation methods and event
        /// handlers that cannot cancel the navigation request.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            navigationHelper.OnNavigatedFrom(e);
        }

        #endregion

        private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
        }

        private void CustomWorkoutExerciseSelectorPage_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSelectedItems();
        }

        private void LoadSelectedItems()
        {
            // Both lists are cleared first so that items selected earlier do not remain alongside
            // the workout's exercises.
            lstExercises.SelectedItems.Clear();
            lstCompleteWorkoutExercises.SelectedItems.Clear();
            
            // ViewModel is null when DataContext is not a CustomWorkoutExerciseSelectorViewModel,
            // and this access would then throw.
            foreach (var item in ViewModel.CurrentWorkout.Exercises)
            {
                lstExercises.SelectedItems.Add(item);
                lstCompleteWorkoutExercises.SelectedItems.Add(item);
            }
        }

        private void BtnReorder_OnChecked(object sender, RoutedEventArgs e)
        {
            lastSelectedItems = lstExercises.SelectedItems.Cast<Exercise>().ToList();
        }

        private void BtnReorder_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking without a snapshot, or with an empty one, leaves the current selection as
            // it is.
            if (lastSelectedItems == null || !lastSelectedItems.Any())
            {
                return;
            }
            
            lstExercises.SelectedItems.Clear();

            // Walking ViewModel.Exercises rather than the snapshot re-adds the items in the view
            // model's list order, selecting only those found in the snapshot.
            foreach (var item in ViewModel.Exercises)
            {
                if (lastSelectedItems.Contains(item))
                {
                    lstExercises.SelectedItems.Add(item);
                }
            }
        }

        private void BtnReorder_OnClick(object sender, RoutedEventArgs e)
        {
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Cast is lazy, but the ObservableCollection constructor enumerates it at once, so the
            // workout receives the selection as it stands at click time.
            var exercises = lstExercises.SelectedItems.Cast<Exercise>();
            ViewModel.CurrentWorkout.Exercises = new System.Collections.ObjectModel.ObservableCollection<Exercise>(exercises);
            ViewModel.CurrentWorkout.Name = txtName.Text;
            // Exercises and Name are both assigned before the command runs, so the save sees the
            // edited values.
            ViewModel.SaveCommand.Execute(null);
            Frame.GoBack();
        }

        private void LstExercises_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var count = lstExercises.SelectedItems.Count;

            // For example, with 12 exercises selected a 13th tap gives a count of 13, so the newly
            // added item is removed and the method returns before updating the label.
            if (count > 12)
            {
                lstExercises.SelectedItems.Remove(e.AddedItems.Last());
                return;
            }

            lblCount.Text = $"{count}/12";
        }

        private void TxtName_OnKeyUp(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if(e.Key == Windows.System.VirtualKey.Enter)
            {
                // Pressing Enter moves focus from the name box to the exercise list.
                lstExercises.Focus(Windows.UI.Xaml.FocusState.Programmatic);
            }
        }

        private void BtnReorderCompletedWorkout_OnClick(object sender, RoutedEventArgs e)
        {
            // Clicking this button takes the view model out of completed-workout mode.
            ViewModel.IsCompletedWorkoutMode = false;
        }

        private void TxtName_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // The whole name is selected on focus so that typing replaces it instead of appending
            // to it.
            txtName.SelectAll();
        }
    }
}
