namespace Seven.Model
{
    /// <summary>
    /// Demo..Selected index SoundPackageLoader's file prefixes; 0 means no cue.
    /// </summary>
    public enum SoundType
    {
        Demo = 0,
        WorkoutStart = 1,
        WorkoutComplete = 2,
        Countdown = 3,
        SwitchSide = 4,
        NextExercise = 5,
        LongTaunt = 6,
        ShortTaunt = 7,
        Selected = 8,
        CycleRotation = 9,
        WhistleLong = 10,
        WhistleShort = 11
    }
}
