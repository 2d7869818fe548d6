namespace Seven.Challenge
{
    /// <summary>
    /// Persisted inside the challenge events: keep the values.
    /// </summary>
    public enum EventType
    {
        Workout = 0
    }
}
