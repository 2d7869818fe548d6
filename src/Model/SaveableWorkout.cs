/*
 * Serializable snapshot of a workout that stores its name, category, storage id and exercise ids.
 * ToWorkout rebuilds a custom Workout by resolving those ids against
 * ExerciseFactory.Default.AllExercises.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Seven.DataSource;

namespace Seven.Model
{
	[DataContract]
	public class SaveableWorkout
	{
		public SaveableWorkout(Workout workout)
		{
			this.Name = workout.Name;
			this.Category = workout.Category;
			this.Id = workout.StorageId;
			this.ExerciseIds = workout.Exercises.Select(e => e.Id).ToList();
		}

		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string Category { get; set; }

		[DataMember]
		public List<int> ExerciseIds { get; set; }

		[IgnoreDataMember]
		public List<Exercise> Exercises
		{
			get
			{
				if (ExerciseIds == null)
				{
					return null;
				}

				// The order and duplicates of the ids are kept, and an id with no matching
				// exercise becomes a null entry in the list.
				var result = ExerciseIds.Select(e => ExerciseFactory.Default.AllExercises.FirstOrDefault(ex => ex.Id == e)).ToList();
				return result;
			}
		}

		public Workout ToWorkout()
		{
			Workout workout = new Workout(WorkoutId.Custom, Name, string.Empty, "workout_custom", Exercises) { StorageId = Id, Category = Category };
			return workout;
		}
	}
}
