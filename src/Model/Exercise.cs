using Seven.DataSource;

namespace Seven.Model
{
    /// <summary>
    /// One exercise; instances are shared between workouts, so equality is by reference.
    /// </summary>
    public class Exercise
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsCountDown { get; set; }

        public bool IsSwitchSides { get; set; }

        public string ThumbnailPath { get { return ExerciseFactory.Default.GetThumbnailPath(Id); } }

        public string IllustrationPath { get { return ExerciseFactory.Default.GetIllustrationPath(Id); } }
    }
}
