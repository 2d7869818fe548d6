/*
 * Shows the custom workouts kept by WorkoutFactory and lets the user delete or edit the selected
 * one. Delete removes the workout from the shared collection, saves, picks a fallback workout if
 * needed and broadcasts the change. Edit loads the workout into the exercise selector and
 * navigates to its page. Any Workout property-change message refreshes the list unless localUpdate
 * marks it to be skipped.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using Seven.DataSource;
using System.Collections.ObjectModel;
using Seven.Model;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Seven.Views;

namespace Seven.ViewModel
{
    public class CustomWorkoutsListViewModel : ViewModelBase
    {
        bool localUpdate;
        ICommand deleteCommand;
        ICommand editCommand;

        public CustomWorkoutsListViewModel()
        {
            // The exercise selector's save sends this message type after a custom workout is
            // stored.
            Messenger.Default.Register<PropertyChangedMessage<Workout>>(this, (m) =>
            {
                Refresh();
            });
        }

        void Refresh()
        {
            // DeleteAction sets this flag just before its own broadcast, so the next message
            // received is skipped once and the flag is cleared.
            if (localUpdate)
            {
                localUpdate = false;
                return;
            }

            RaisePropertyChanged(() => Workouts);
        }

        public bool NoWorkouts { get { return Workouts == null || !Workouts.Any(); } }

        public Workout SelectedWorkout { get; set; }

        /// <summary>
        /// Returns the factory's own collection, so the removal in DeleteAction changes it for
        /// every reader.
        /// </summary>
        public ObservableCollection<Workout> Workouts { get { return WorkoutFactory.Default.CustomWorkouts; } }

        public ICommand DeleteCommand
        {
            get
            {
                if (deleteCommand == null)
                {
                    deleteCommand = new RelayCommand(DeleteAction);
                }

                return deleteCommand;
            }
        }

        async void DeleteAction()
        {
            Workouts.Remove(SelectedWorkout);
            await WorkoutFactory.Default.SaveCustomWorkouts();

            // If no workout is selected after the delete, the first available one becomes selected
            // and the main view is refreshed.
            if (Settings.Instance.SelectedWorkout == null)
            {
                Settings.Instance.SelectedWorkout = WorkoutFactory.Default.AvailableWorkouts.First();
                App.Locator.MainViewModel.RefreshUI();
            }

            // Update empty placeholder or workout picker here
            RaisePropertyChanged(() => NoWorkouts);

            localUpdate = true; // Don't send the update back to WorkoutSelector's custom list
            RaisePropertyChanged(() => SelectedWorkout, null, SelectedWorkout, true); // Notify Session List selector so it refreshes too
        }

        public ICommand EditCommand
        {
            get
            {
                if (editCommand == null)
                {
                    editCommand = new RelayCommand(EditAction);
                }

                return editCommand;
            }
        }

        void EditAction()
        {
            // LoadWorkout runs before navigating so the page opens in edit mode; a null selection
            // leaves it in new-workout mode.
            App.Locator.CustomWorkoutExerciseSelectorViewModel.LoadWorkout(SelectedWorkout);
            (Window.Current.Content as Frame).Navigate(typeof(CustomWorkoutExerciseSelectorPage));
        }
    }
}
