/*
 * A Workout whose exercise list is drawn at random from ExerciseFactory. The list is created on
 * first read and kept until GenerateNewRandomExercisesSet replaces it.
 */
using Seven.DataSource;
using System.Collections.ObjectModel;

namespace Seven.Model
{
    public class RandomWorkout : Workout
    {
        public override ObservableCollection<Exercise> Exercises
        {
            get
            {
                if (exercises == null)
                {
                    exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.GetRandomExercises());
                }
                return exercises;
            }
        }

        private ObservableCollection<Exercise> exercises;


        public RandomWorkout()
            : base()
        {
        }

        public void GenerateNewRandomExercisesSet()
        {
            // Replaces the cached collection with a new draw, which readers get on their next
            // Exercises access.
            exercises = new ObservableCollection<Exercise>(ExerciseFactory.Default.GetRandomExercises());            
        }
    }
}
