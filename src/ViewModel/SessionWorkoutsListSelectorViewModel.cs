/*
 * Backs the session workout picker: it loads the built-in and the valid custom workouts, groups
 * them by category for a jump list, and maps the selection onto Settings.Instance.SelectedWorkout.
 * Choosing a locked workout starts a purchase instead, and the selection is applied only if the
 * workout is unlocked afterwards. Setting the selection broadcasts a Workout
 * PropertyChangedMessage, which this view model also receives; the localUpdate flag makes Refresh
 * skip that self-sent message and reload only for changes made elsewhere.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Seven.Common;
using Seven.DataSource;
using Seven.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Windows.ApplicationModel.Resources;

namespace Seven.ViewModel {

    public class SessionWorkoutsListSelectorViewModel : ViewModelBase {

        #region Properties

        ResourceLoader resourceLoader = new ResourceLoader();

        ObservableCollection<Workout> workouts;
        List<JumpListGroup<Workout>> groupedWorkouts;

        public SessionWorkoutsListSelectorViewModel() {

            LoadWorkouts();

            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.PropertyChangedMessage<Workout>>(this,
                (action) => {
                   Refresh();
                });
        }

        void LoadWorkouts() {
            // Union drops duplicate workouts, and assigning through the property also rebuilds the
            // groups.
            Workouts = new ObservableCollection<Workout>(
                WorkoutFactory.Default.AvailableWorkouts.Union(WorkoutFactory.Default.ValidCustomWorkouts)
            );
        }

        public ObservableCollection<Workout> Workouts {

            get { return workouts; }
            set {
                Set(() => Workouts, ref workouts, value);
                GroupWorkouts();
            }
        }

        public bool CustomWorkoutsAvailable {

            get {
                return WorkoutFactory.Default.ValidCustomWorkouts.Any();
            }
        }

        public List<JumpListGroup<Workout>> GroupedWorkouts {
            get { return groupedWorkouts; }
            set { Set(() => GroupedWorkouts, ref groupedWorkouts, value); }
        }

        public Workout SelectedWorkout {

            get {
                return Settings.Instance.SelectedWorkout;            
            }

            set {

                // A null value skips the lock and purchase checks and clears the stored selection.
                if (value != null) {
                    if (value.IsLocked) {

                        BuyWorkout(value);

                        return;
                    }
                    else if (!value.IsCustom) {
                        InAppPurchaseManager.Instance.CheckAndDownloadUnlockedFeatures();
                    }
                }

                var old = Settings.Instance.SelectedWorkout;
                Settings.Instance.SelectedWorkout = value;

                // The flag is set before broadcasting, so the Refresh triggered by this view
                // model's own message sees it and returns early.
                localUpdate = true;
                RaisePropertyChanged(() => this.SelectedWorkout, old, value, true);
            }
        }

        async void BuyWorkout(Workout workout) {

            await Seven.DataSource.InAppPurchaseManager.Instance.BuyWorkout(workout);

            // Assigning through the setter again now passes the IsLocked check and broadcasts the
            // new selection.
            if (!workout.IsLocked) {
                this.SelectedWorkout = workout;
            }
        }

        #endregion

        #region Methods

        public void Refresh() {

            // The flag is consumed by exactly one call, so the next message from elsewhere reloads
            // normally.
            if (localUpdate) {
                localUpdate = false;
                return;
            }

            RaisePropertyChanged(() => this.CustomWorkoutsAvailable);

            LoadWorkouts();

            RaisePropertyChanged(() => this.SelectedWorkout);
        }

        void GroupWorkouts() {

            if (Workouts == null) {
                GroupedWorkouts = null;
                return;
            }

            // Groups are keyed by category; ordering by the negated IsGeneralCategory of each
            // group's first workout puts general groups first (false sorts before true), and the
            // stable sort keeps the other groups in their order.
            var groupWorkouts = JumpListHelper.ToGroups(Workouts, (Workout w) => w.Category)
                .OrderBy(k => !(k.First() as Workout).IsGeneralCategory).ToList();

            if (CustomWorkoutsAvailable) {
                var customWorkoutsGroupName = resourceLoader.GetString("My Own");
                var rest = groupWorkouts.Where(g => (string)g.Key == customWorkoutsGroupName);
                // Except removes the "My Own" group and Union adds it back at the end, so custom
                // workouts are always listed last.
                GroupedWorkouts = groupWorkouts.Except(rest).Union(rest).ToList();
            }
            else {
                GroupedWorkouts = groupWorkouts;
            }            
        }

        bool localUpdate = false;

        #endregion
    }
}
