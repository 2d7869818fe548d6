/*
 * Holds a session's settings and estimates its total length in seconds. Circuits, Instructor and
 * Randomize can be changed after construction, while the rest and exercise intervals are fixed by
 * the constructor. Default is one shared instance, so a change made through it is seen by every
 * caller of Default.
 */
using System.Diagnostics.CodeAnalysis;
using Seven.Model;
using Seven.DataSource;
using System.Linq;

namespace Seven.WorkoutSessionInfo
{
    [SuppressMessage("ReSharper", "AccessToStaticMemberViaDerivedType")]
    [SuppressMessage("ReSharper", "CompareNonConstrainedGenericWithNull")]
    public class WorkoutSessionConfig
    {
        public const int DefaultRestInterval = 10;
        public const int DefaultExerciseInterval = 30;
        public const int DefaultExercisesCount = 12;

        private int circuits;
        private Instructor instructor;
        /// <summary>
        /// One circuit, not randomized, with the default intervals.
        /// </summary>
        private static WorkoutSessionConfig defaultConfig = new WorkoutSessionConfig(1, InstructorFactory.Default.AlliSimpson, false, DefaultRestInterval,DefaultExerciseInterval);

        public WorkoutSessionConfig(int circuits, Instructor instructor, bool randomize, int restInterval = DefaultRestInterval, int exerciseInterval = DefaultExerciseInterval)
        {
            this.circuits = circuits;
            Instructor = instructor;
            RestInterval = restInterval;
            ExerciseInterval = exerciseInterval;
            Randomize = randomize;
        }

        public static WorkoutSessionConfig Default
        {
            get { return defaultConfig; }
        }

        public bool Randomize { get; set; }

        public int Circuits
        {
            get { return circuits; }
            set { circuits = value; }
        }

        public Instructor Instructor
        {
            get { return instructor; }
            set { instructor = value; }
        }

        public int RestInterval { get; private set; }
        public int ExerciseInterval { get; private set; }
        /// <summary>
        /// With 12 exercises, 30 s of work and 10 s of rest, a circuit takes 12 * 30 + 11 * 10 =
        /// 470 s, and 2 circuits take 2 * 470 + 10 = 950 s. A workout with no exercises is counted
        /// as 12, and a null workout gives 0.
        /// </summary>
        public int GetCalculatedWorkoutSessionTime(Workout workout)
        {
            if (workout == null)
                return 0;

            var excercisesCount = workout.Exercises.Count();
            if (excercisesCount == 0)
                excercisesCount = DefaultExercisesCount;

            var secondsPerCircuit = excercisesCount * ExerciseInterval + (excercisesCount - 1) * RestInterval;
            var time = circuits * secondsPerCircuit + (circuits - 1) * RestInterval;

            return time;
        }
    }
}
