/*
 * Supplies the built-in workout catalogue and the user's custom workouts, normally through the
 * single shared Default instance. CreateWorkout fills in localized text, an icon name, a category
 * and a copy of the matching exercise list from ExerciseFactory. AvailableWorkouts calls
 * CreateWorkout once for each id except Custom and caches the result. Custom workouts live in an
 * observable collection that LoadCustomWorkouts fills from the roaming file "CustomWorkouts", and
 * SaveCustomWorkouts writes that collection back as JSON after an add or a removal. GetStorageId
 * hands out increasing ids kept in roaming settings, and the path helpers build asset paths from
 * an icon name.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Seven.Model;
using Windows.ApplicationModel.Resources;
using Windows.Storage;
using WinRTXamlToolkit.IO.Serialization;

#endregion

namespace Seven.DataSource {
    public class WorkoutFactory {
        #region Private Members

        /// <summary>
        /// Resolves localized strings whose keys are English display text; lookups happen when a
        /// workout is built or a custom workout is added.
        /// </summary>
        private ResourceLoader resourceLoader = new ResourceLoader();
        /// <summary>
        /// Static, so every factory instance shares it; it is filled on the first read of
        /// DefaultUnlockedWorkoutIds.
        /// </summary>
        private static List<WorkoutId> defaultUnlockedWorkoutIds;
        /// <summary>
        /// Null until AvailableWorkouts is first read, then cached for the life of the instance.
        /// </summary>
        private List<Workout> availableWorkouts;
        /// <summary>
        /// Starts empty so CustomWorkouts is usable before LoadCustomWorkouts runs; loading
        /// replaces this instance rather than refilling it.
        /// </summary>
        private ObservableCollection<Workout> customWorkouts = new ObservableCollection<Workout>();

        #endregion

        /// <summary>
        /// Lazily creates one list holding FullBody and RandomAll; every caller gets the same list
        /// object, so a change made through it is seen by all later readers.
        /// </summary>
        public static List<WorkoutId> DefaultUnlockedWorkoutIds {
            get {
                if (defaultUnlockedWorkoutIds == null)
                    defaultUnlockedWorkoutIds = new List<WorkoutId> {
                        WorkoutId.FullBody,
                        WorkoutId.RandomAll
                    };

                return defaultUnlockedWorkoutIds;
            }
        }

        /// <summary>
        /// Backs Default; the constructor stays public, and any other instance keeps its own custom
        /// list and its own cache.
        /// </summary>
        private static readonly WorkoutFactory defaultFactory = new WorkoutFactory();

        public static WorkoutFactory Default {
            get { return defaultFactory; }
        }

        public List<Workout> AvailableWorkouts {
            get {
                // Built only once, so the strings and exercise lists read at the first access stay
                // in the cached workouts.
                if (availableWorkouts == null)
                {
                    // Takes every value declared in WorkoutId, in declaration order, except
                    // Custom.
                    List<WorkoutId> ids = Enum.GetValues(typeof(WorkoutId)).Cast<WorkoutId>().Where(id => id != WorkoutId.Custom).ToList();

                    availableWorkouts = new List<Workout>();

                    foreach (WorkoutId id in ids)
                    {
                        Workout w = CreateWorkout(id);
                        // CreateWorkout never returns null, so this check filters nothing today.
                        if (w != null)
                            availableWorkouts.Add(w);
                    }
                }

                return availableWorkouts;
            }
        }

        public ObservableCollection<Workout> CustomWorkouts {
            get { return customWorkouts; }
        }

        public IEnumerable<Workout> ValidCustomWorkouts {
            // Only custom workouts with exactly 12 exercises count, matching the twelve exercises
            // per circuit that Circuits assumes; a workout with 11 or 13 is left out.
            get { return CustomWorkouts.Where(w => w.Exercises.Count == 12); }
        }

        public async Task LoadCustomWorkouts()
        {
            // Reads the same roaming file name that SaveCustomWorkouts writes, so the two form a
            // round trip.
            string fileContents = await RoamingStorageLayer.GetFileContents("CustomWorkouts");

            // A missing, empty or whitespace-only file yields an empty collection.
            if (string.IsNullOrWhiteSpace(fileContents))
                customWorkouts = new ObservableCollection<Workout>();
            else
            {
                List<SaveableWorkout> saveableWorkouts = JsonSerialization.LoadFromJsonString<List<SaveableWorkout>>(fileContents);
                // Each stored SaveableWorkout is turned back into a Workout; because a new
                // collection replaces the old one, anything still bound to the previous
                // CustomWorkouts object does not see the loaded items.
                customWorkouts = new ObservableCollection<Workout>(saveableWorkouts.Select(w => w.ToWorkout()));
            }
        }

        public async Task AddCustomWorkout(Workout workout)
        {
            // A null workout is ignored and nothing is saved.
            if (workout != null)
            {
                // Each call draws a fresh id from GetStorageId, which also advances the stored
                // counter.
                workout.StorageId = GetStorageId();
                // Custom workouts are grouped under the upper-cased localized "My Own" category
                // rather than General or Special.
                workout.Category = resourceLoader.GetString("My Own").ToUpper();

                // A workout the collection already contains, as judged by its equality check on
                // Workout, is not added again and triggers no save.
                if (CustomWorkouts.Contains(workout))
                    return;

                CustomWorkouts.Add(workout);
                // The whole collection is rewritten to roaming storage after the add.
                await SaveCustomWorkouts();
            }            
        }

        /// <summary>
        /// The counter lives in roaming settings under "LastKnownId", so it persists across
        /// sessions. When no value or 0 is stored, it stores and returns 10; later calls return the
        /// stored value plus one and store that, so 10 becomes 11, then 12.
        /// </summary>
        public int GetStorageId()
        {
            int lastKnownId = 10;
            object id = ApplicationData.Current.RoamingSettings.Values["LastKnownId"];

            if (id == null || (int)id == 0)
            {
                ApplicationData.Current.RoamingSettings.Values["LastKnownId"] = lastKnownId;
                return lastKnownId;
            }
            else
            {
                 lastKnownId = (int)id + 1;
                 ApplicationData.Current.RoamingSettings.Values["LastKnownId"] = lastKnownId;
                 return lastKnownId;
            }
        }

        /// <summary>
        /// Removes a workout only if the collection contains it, then persists the shortened list;
        /// a null or absent workout changes nothing. The method returns void, so callers cannot
        /// await the save.
        /// </summary>
        public async void RemoveCustomWorkout(Workout workout)
        {
            if (workout != null)
            {
                if (CustomWorkouts.Contains(workout))
                {
                    CustomWorkouts.Remove(workout);
                    await SaveCustomWorkouts();
                }
            }
        }

        /// <summary>
        /// Converts each workout to a SaveableWorkout, serializes the list to JSON and overwrites
        /// the "CustomWorkouts" roaming file; an empty collection is still written, as an empty
        /// list.
        /// </summary>
        public async Task SaveCustomWorkouts()
        {
            List<SaveableWorkout> savedWorkouts = new List<SaveableWorkout>();

            foreach (Workout customWorkout in CustomWorkouts)
                savedWorkouts.Add(new SaveableWorkout(customWorkout));

            string fileContents = JsonSerialization.SerializeAsJson(savedWorkouts);
            await RoamingStorageLayer.SaveFile("CustomWorkouts", fileContents);
        }

        /// <summary>
        /// Creates a <see cref="Workout"/> object for the given <see cref="WorkoutId"/>.
        /// </summary>
        /// <param name="workoutId">The identification which the <see cref="Workout"/> object is needed for.</param>
        /// <returns>The <see cref="Workout"/> object for the given <paramref name="workoutId"/>.</returns>
        public Workout CreateWorkout(WorkoutId workoutId)
        {
            // Every result starts with its Id set; an id without a case below, such as Custom,
            // comes back with only the Id set before LoadPrice runs.
            Workout workout = new Workout {
                Id = workoutId
            };

            switch (workoutId)
            {
                case WorkoutId.FullBody:
                    workout.Name = resourceLoader.GetString("Full Body");
                    workout.Description = resourceLoader.GetString("Work out your whole body");
                    workout.IconName = "workout_fullbody";
                    workout.Category = resourceLoader.GetString("General");
                    // Each exercise list is copied into a new ObservableCollection, so editing a
                    // workout's Exercises leaves the ExerciseFactory list unchanged.
                    workout.Exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.FullBodyExercises);
                    break;
                case WorkoutId.UpperBody:
                    workout.Name = resourceLoader.GetString("Upper Body");
                    workout.Description = resourceLoader.GetString("Focus on arms, shoulders & upper back");
                    workout.IconName = "workout_upperbody";
                    workout.Category = resourceLoader.GetString("General");
                    workout.Exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.UpperBodyExercises);
                    break;
                case WorkoutId.Core:
                    workout.Name = resourceLoader.GetString("Core");
                    workout.Description = resourceLoader.GetString("Focus on your stomach and lower back");
                    workout.IconName = "workout_core";
                    workout.Category = resourceLoader.GetString("General");
                    workout.Exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.CoreExercises);
                    break;
                case WorkoutId.LowerBody:
                    workout.Name = resourceLoader.GetString("Lower Body");
                    workout.Description = resourceLoader.GetString("Focus on hips, thighs, butt and calves");
                    workout.IconName = "workout_lowerbody";
                    workout.Category = resourceLoader.GetString("General");
                    workout.Exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.LowerBodyExercises);
                    break;
                case WorkoutId.Cardio:
                    workout.Name = resourceLoader.GetString("Cardio");
                    workout.Description = resourceLoader.GetString("Sweat it out for a stronger heart");
                    workout.IconName = "workout_cardio";
                    workout.Category = resourceLoader.GetString("Special");
                    workout.Exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.CardioExercises);
                    break;
                case WorkoutId.FatBurn:
                    workout.Name = resourceLoader.GetString("Fat Burn");
                    workout.Description = resourceLoader.GetString("Burn calories like never before");
                    workout.IconName = "workout_fatburn";
                    workout.Category = resourceLoader.GetString("Special");
                    workout.Exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.FatBurnExercises);
                    break;
                case WorkoutId.Explosive:
                    workout.Name = resourceLoader.GetString("Explosive");
                    workout.Description = resourceLoader.GetString("Build speed and power like an athlete");
                    workout.IconName = "workout_explosive";
                    workout.Category = resourceLoader.GetString("Special");
                    workout.Exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.ExplosiveExercises);
                    break;
                case WorkoutId.Strength:
                    workout.Name = resourceLoader.GetString("Strength");
                    workout.Description = resourceLoader.GetString("Strengthen muscles in your whole body");
                    workout.IconName = "workout_strength";
                    workout.Category = resourceLoader.GetString("Special");
                    workout.Exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.StrengthExercises);
                    break;
                case WorkoutId.Stretch:
                    workout.Name = resourceLoader.GetString("Stretch");
                    workout.Description = resourceLoader.GetString("Stretch and improve your flexibility");
                    workout.IconName = "workout_stretch";
                    workout.Category = resourceLoader.GetString("Special");
                    workout.Exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.StretchExercises);
                    break;

                // RandomAll swaps in a RandomWorkout and assigns no Exercises here; its
                // description refers to 12 exercises drawn from unlocked workouts.
                case WorkoutId.RandomAll:
                    workout = new RandomWorkout {
                        Id = WorkoutId.RandomAll,
                        Name = resourceLoader.GetString("Random"),
                        Description = resourceLoader.GetString("12 exercises from unlocked workouts"),
                        IconName = "workout_random",
                        Category = resourceLoader.GetString("General")
                    };
                    break;
            }

            // Runs for every branch, including the RandomWorkout replacement, so the price is
            // loaded on whichever object is returned.
            workout.LoadPrice();

            return workout;
        }

        /// <summary>
        /// Gets the path to the icon specified by the icon name.
        /// </summary>
        /// <param name="iconName">The icon name which represents the workout.</param>
        /// <param name="isLocked">Whether the workout is locked.</param>
        /// <returns>The path to the icon.</returns>
        public string GetIconPath(string iconName, bool isLocked)
        {
            // Inserts the icon name into the workout icon folder; for example "workout_core" gives
            // "/Assets/Images/Workout/Workouts/workout_core.png".
            return string.Format("/Assets/Images/Workout/Workouts/{0}.png", iconName);
        }

        public string GetLearnIconPath(string iconName, bool isLocked)
        {
            // Learn-screen variant that adds the _large suffix in the Learn folder.
            return string.Format("/Assets/Images/Learn/{0}_large.png", iconName);
        }

        public string GetLearnLargeIconPath(string iconName, bool isLocked)
        {
            // Same Learn folder, with the @2x high-resolution suffix after _large.
            return string.Format("/Assets/Images/Learn/{0}_large@2x.png", iconName);
        }

        /// <summary>
        /// Gets the path to the icon specified by the icon name.
        /// </summary>
        /// <param name="iconName">The icon name which represents the workout.</param>
        /// <param name="isLocked">Whether the workout is locked.</param>
        /// <returns>The path to the icon.</returns>
        public string GetLargeIconPath(string iconName, bool isLocked)
        {
            // High-resolution counterpart of GetIconPath, adding @2x before the extension.
            return string.Format("/Assets/Images/Workout/Workouts/{0}@2x.png", iconName);
        }

        public string GetLockedWorkoutIconPath()
        {
            // One fixed lock icon for all workouts, independent of any icon name.
            return "/Assets/Images/Learn/icon_locked.png";
        }
    }
}
