/*
 * Builds a new custom workout or edits an existing one by choosing exercises from those in the
 * user's unlocked workouts. The constructor and Cleanup start from an empty custom workout, and
 * LoadWorkout switches to edit mode on a given workout and rebuilds the exercise list around it.
 * SaveAction names and stores the workout and broadcasts the change so other lists refresh. It
 * then resets everything to the new-workout state. The reorder and completed flags together decide
 * IsSelectionMode.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using Seven.Model;
using Seven.DataSource;
using System.Linq;
using Windows.ApplicationModel.Resources;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using Windows.UI.Xaml.Controls;
using Seven.Views;

namespace Seven.ViewModel
{
    public class CustomWorkoutExerciseSelectorViewModel : ViewModelBase
    {
        bool isReorderMode;
        bool isCompletedWorkoutMode;
        ICommand saveCommand;
        ResourceLoader resourceLoader = new ResourceLoader();

        public CustomWorkoutExerciseSelectorViewModel()
        {
            LoadDefaultWorkout();
            LoadExercises();
        }

        void LoadExercises()
        {
            // Each unlocked workout's list is unioned into a distinct set ordered by Name; with a
            // single unlocked workout Aggregate returns its list unsorted, and with none it
            // throws.
            var exercises = User.Default.UnlockedWorkouts.Select(w => w.Exercises.AsEnumerable())
                .Aggregate((l1, l2) => l1.Union(l2).ToList().OrderBy(e => e.Name));

            if (IsEditMode)
            {
                // Puts the workout's own exercises first in their stored order, then the rest of
                // the pool: workout [C, A] with pool [A, B, C] gives [C, A, B].
                exercises = exercises.Except(CurrentWorkout.Exercises);
                exercises = CurrentWorkout.Exercises.Union(exercises);
            }

            Exercises = new ObservableCollection<Exercise>(exercises);            
        }

        void LoadDefaultWorkout()
        {
            CurrentWorkout = new Workout(WorkoutId.Custom, String.Empty, String.Empty, "workout_custom", new List<Exercise>());
        }

        public bool IsReorderMode
        {
            set
            {
                Set(ref isReorderMode, value);
                // IsSelectionMode is derived from both flags, so its bindings must be told each
                // time either flag changes.
                RaisePropertyChanged(() => IsSelectionMode);
            }
            get { return isReorderMode; }
        }

        public bool IsCompletedWorkoutMode
        {
            set
            {
                Set(ref isCompletedWorkoutMode, value);
                RaisePropertyChanged(() => IsSelectionMode);
            }
            get { return isCompletedWorkoutMode; }
        }

        public ObservableCollection<Exercise> Exercises { get; set; }

        /// <summary>
        /// True whenever the pooled list's count differs from the factory's total exercise count.
        /// </summary>
        public bool NeedMoreExercises { get { return !(Exercises.Count == ExerciseFactory.Default.AllExercises.Count); } }

        public bool IsSelectionMode
        {
            get
            {
                return !IsCompletedWorkoutMode && !IsReorderMode;
            }
        }

        public bool IsEditMode { get; private set; }

        public Workout CurrentWorkout { get; private set; }

        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand(SaveAction);
                }

                return saveCommand;
            }
        }

        async void SaveAction()
        {

            var customWorkoutName = CurrentWorkout.Name;
            if (String.IsNullOrWhiteSpace(customWorkoutName))
            {
                // A blank name gets the localized default, which is also written back to the
                // workout.
                customWorkoutName = resourceLoader.GetString("New Workout Name");
                CurrentWorkout.Name = customWorkoutName;
            }

            // In edit mode only the stored set is written again, while a new workout is added to
            // the factory.
            if (IsEditMode)
            {
                await WorkoutFactory.Default.SaveCustomWorkouts();
            }
            else
            {
                await WorkoutFactory.Default.AddCustomWorkout(CurrentWorkout);
            }

            // Uses the same count of 12 that LoadWorkout treats as complete; if the selected
            // workout has fewer, FullBody replaces it in both the session selector and the
            // settings.
            if (CurrentWorkout.Exercises.Count < 12 && Settings.Instance.SelectedWorkout == CurrentWorkout)
            {
                var defaultSelectedWorkout = WorkoutFactory.Default.AvailableWorkouts.First(w => w.Id == WorkoutId.FullBody);
                App.Locator.SessionWorkoutsListSelectorViewModel.SelectedWorkout = defaultSelectedWorkout;
                Settings.Instance.SelectedWorkout = defaultSelectedWorkout;
            }

            // With broadcast set, a PropertyChangedMessage<Workout> goes out on the default
            // messenger.
            RaisePropertyChanged(() => CurrentWorkout, null, CurrentWorkout, true); // Notify Custom Workouts list to refresh
            Cleanup(true); // Full clean up
        }

        public void Cleanup(bool reloadExercises = false)
        {
            // The base Cleanup unregisters this instance from the messenger; resetting the flags
            // also raises their notifications.
            base.Cleanup();

            IsEditMode = false;
            IsReorderMode = false;
            IsCompletedWorkoutMode = false;

            LoadDefaultWorkout();

            // LoadWorkout passes false and reloads only after setting edit mode, because
            // LoadExercises reads IsEditMode and CurrentWorkout.
            if (reloadExercises)
            {
                LoadExercises();
            }
        }

        public void LoadWorkout(Workout workout)
        {
            Cleanup();

            // A null workout leaves the new-workout state without reloading the exercise list.
            if (workout != null)
            {
                IsEditMode = true;
                CurrentWorkout = workout;
                // Exactly 12 exercises starts in completed mode, which turns off selection.
                IsCompletedWorkoutMode = (workout.Exercises.Count == 12);
                LoadExercises();
            }
        }
    }
}
