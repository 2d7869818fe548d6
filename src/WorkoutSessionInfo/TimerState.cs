namespace Seven.WorkoutSessionInfo
{
    /// <summary>
    /// Stopped must be 0: a new step reads as not started.
    /// </summary>
    public enum TimerState
    {
        Stopped = 0,
        Started,
        Paused,
        Timeout
    }
}
