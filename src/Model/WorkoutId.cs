namespace Seven.Model
{
    /// <summary>
    /// Values are persisted and FullBody..RandomAll (0..9) share one lookup with custom storage ids
    /// (10 and up); member names are the store product ids (S_{Id}).
    /// </summary>
    public enum WorkoutId
    {
        FullBody = 0,
        UpperBody = 1,
        Core = 2,
        LowerBody = 3,
        Cardio = 4,
        FatBurn = 5,
        Explosive = 6,
        Strength = 7,
        Stretch = 8,
        RandomAll = 9,
        Custom = 10
    }
}
