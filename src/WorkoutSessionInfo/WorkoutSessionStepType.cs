/*
 * Kinds of step in a workout session: exercise, rest, or the finished state.
 */
namespace Seven.WorkoutSessionInfo
{
    public enum WorkoutSessionStepType
    {
        Exercise,
        Rest,
        Completed
    }
}
