/*
 * Holds the exercises of one workout and the position of the exercise being shown, for a list page
 * and a details page. Load, or setting CurrentWorkout, copies the workout's exercises into
 * Exercises. Setting CurrentExercise or CurrentExerciseIndex then raises change notices and, while
 * the list page is the frame's content, navigates to the details page. The details title reads
 * position and count from that same index and collection, and Cleanup puts the index back to 0 and
 * clears the workout.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Seven.Model;
using System;
using System.Linq;
using Seven.Views;
using Windows.Graphics.Display;
using Windows.ApplicationModel.Resources;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Seven.ViewModel
{
    public class LearnWorkoutExercisesViewModel : ViewModelBase
    { 

       private ResourceLoader loader;
        
        public LearnWorkoutExercisesViewModel()
        {
            this.loader = new ResourceLoader();

            // Orientation is read on demand rather than stored, so a display change only has to
            // raise the notice for bindings to read IsPortraitMode again.
            DisplayInformation.DisplayContentsInvalidated += (s, r) =>
                {
                    this.RaisePropertyChanged(() => this.IsPortraitMode);
                };
        }

        private Workout currentWorkout;
        public Workout CurrentWorkout {
            get { return this.currentWorkout; }
            set { 
                // The exercise index is left unchanged when the workout changes; only Cleanup puts
                // it back to 0.
                Set<Workout>(ref this.currentWorkout, value, false, "CurrentWorkout");

                if (this.currentWorkout != null
                    && this.currentWorkout.Exercises != null)
                {
                    // Exercises is a new collection holding the workout's items, so adding or
                    // removing items here leaves the workout's own list as it was; a null workout
                    // or null list gives an empty collection, not null.
                    this.Exercises = new ObservableCollection<Exercise>(this.currentWorkout.Exercises);
                }
                else
                    this.Exercises = new ObservableCollection<Exercise>(); 
            }
        }

     
        private ObservableCollection<Exercise> exercises;
        public ObservableCollection<Exercise> Exercises {
            get { return exercises; }
            set { Set<ObservableCollection<Exercise>>(ref this.exercises, value, false, "Exercises"); }
        }

        /// <summary>
        /// Test is orientation for current view is portrait
        /// </summary>
        public bool IsPortraitMode
        {
            get
            {
                DisplayOrientations orientation = DisplayInformation.GetForCurrentView().CurrentOrientation;
                bool isPortrait = (orientation == DisplayOrientations.Portrait || orientation == DisplayOrientations.PortraitFlipped);

                return isPortrait;
            }
        }

        #region ExerciseMode Properties

      private int currentExerciseIndex = 0;

        /// <summary>
        /// Computes the index in exercises list for the current exercise.
        /// Must be a valid positive int, otherwise all should be null.
        /// </summary>
        public int CurrentExerciseIndex {


            get { return this.currentExerciseIndex; }
            set {

              // An unchanged index returns at once, so choosing the exercise that is already
              // current neither raises notices nor navigates again.
              if (this.currentExerciseIndex != value)
                {
                    this.currentExerciseIndex = value;
                    RaisePropertyChanged(() => this.CurrentExercise);

                    // -1 means no exercise, and no title notice is raised for it; the title would
                    // read position -1 + 1 = 0.
                    if (this.currentExerciseIndex != -1)
                    {
                        RaisePropertyChanged(() => this.FormattedTitleForDetailledView);
                    }

                    // Only when the list page is showing does a new index open the details page;
                    // on the details page the index changes in place, and -1 opens nothing.
                    if (this.currentExerciseIndex != -1 && (Window.Current.Content as Frame).Content is LearnWorkoutExercisesListPage)
                    {
                        this.ShowExerciseDetailsModeAction();
                    }
                     
                }
            }
        }

        /// <summary>
        /// Stores the currently displayed exercise
        /// </summary>
        public Exercise CurrentExercise {
            get {
                // Returns null rather than throwing for -1, for a missing workout or collection,
                // or for an index at or past the end: index 5 with 5 exercises gives null.
                if(this.CurrentExerciseIndex == -1
                    || this.CurrentWorkout == null
                    || this.Exercises == null
                    || Exercises.Count() <= this.CurrentExerciseIndex)
                {
                    return null;
                }

                return this.Exercises.ElementAt(this.CurrentExerciseIndex);
            }
            set 
            {
                if (this.Exercises == null)
                {
                    this.CurrentExerciseIndex = 0;
                }
                else
                {
                    // IndexOf gives -1 for an exercise that is not in the collection, and the
                    // index setter treats that as no selection.
                    this.CurrentExerciseIndex = this.Exercises.IndexOf(value); 
                }
            }
        }

        public string FormattedTitleForDetailledView
        {
            // Index 2 with 7 exercises puts 3 into %1$d and 7 into %2$d of the XofY string, after
            // the Exercise label. Exercises must be non-null, since Count() is called on it.
            get { return loader.GetString("Exercise") + " " +
                        loader.GetString("XofY").Replace("%1$d", (this.CurrentExerciseIndex + 1).ToString()).Replace("%2$d", this.Exercises.Count().ToString()); }
        }

        #endregion

       

        #region METHODS

        /// <summary>
        /// Initialize the view model with a given workout
        /// </summary>
        /// <param name="workout"></param>
        public void Load(Workout workout)
        {
            this.CurrentWorkout = workout;
        }


         public override void Cleanup()
        {
            base.Cleanup();

            // The field is written directly, so the reset raises no notices and cannot navigate;
            // setting CurrentWorkout to null then swaps in an empty Exercises collection.
            this.currentExerciseIndex = 0;
            this.CurrentWorkout = null;
        }

     
        #endregion

        public void ShowExerciseDetailsModeAction()
        {
            (Window.Current.Content as Frame).Navigate(typeof(LearnWorkoutExercisesDetailsPage));
        }
    }
}
