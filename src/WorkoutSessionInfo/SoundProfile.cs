/*
 * Builds a per-second table of sound cues for one workout step and answers lookups from it.
 * BuildProfileForExercise and BuildProfileForRestStep each create an empty profile and fill it
 * once, and GetSoundForSecond then maps a second to its cue, giving SoundType.Demo for seconds
 * that have none. For exercise steps, fixed cues (start, switch side) are placed first. Then a few
 * random positions are tried for one long and one short taunt, with an occupied array keeping
 * taunts off the fixed cues and off each other. Countdown cues come last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Windows.UI.ViewManagement;
using Seven.Model;
using GalaSoft.MvvmLight.Threading;

namespace Seven.WorkoutSessionInfo
{
    public class SoundProfile
    {
        /// <summary>
        /// Number of seconds each cue blocks in the occupied array, counted downward from the
        /// second it starts on.
        /// </summary>
        public const int WorkoutStartDuration = 3;
        public const int LongTauntDuration = 6;
        public const int ShortTauntDuration = 3;
        /// <summary>
        /// Random tries per taunt; if every try lands on an occupied or out-of-range second, that
        /// taunt is left out.
        /// </summary>
        public static int MaxAttempts = 5;

        private static Random randomizer = new Random();
        /// <summary>
        /// Keys are the RemainingSeconds values that WorkoutSessionStep passes to
        /// GetSoundForSecond, so a larger key plays earlier in the step.
        /// </summary>
        private Dictionary<int, SoundType> Sounds = new Dictionary<int, SoundType>();

        /// <summary>
        /// Exceptions from Build, such as a repeated key, reach the caller and no profile is
        /// returned.
        /// </summary>
        [SuppressMessage("ReSharper", "ThrowsKeywordInDoc")]
        public static SoundProfile BuildProfileForExercise(Exercise exercise, int duration, bool isWorkoutStart)
        {
            var profile = new SoundProfile();
            profile.Build(exercise, duration, isWorkoutStart);
            return profile;
        }

        public SoundType GetSoundForSecond(int second)
        {
            if (Sounds.ContainsKey(second))
            {
                return Sounds[second];
            }

            return SoundType.Demo;
        }

        /// <summary>
        /// Marks amount slots from start downward, stopping at index 0; start 29 with amount 3
        /// marks 29, 28 and 27. start must be below array.Length.
        /// </summary>
        private void FillArray(int[] array, int start, int amount)
        {
            for (var i = start; i > (start - amount) && i >= 0; i--)
                array[i] = 1;
        }

        /// <summary>
        /// True when every in-range slot from start down to start - amount + 1 is still zero; slots
        /// that would fall below index 0 are not checked, so a span reaching past zero can still be
        /// accepted.
        /// </summary>
        private bool CheckIfAvailable(int[] array, int start, int amount)
        {
            //if taunt should go over the end of workout? retry
            if (start >= array.Length || start < 0)
                return false;

            for (var i = start; i > (start - amount) && i >= 0; i--)
            {
                if (array[i] != 0) return false;
            }

            return true;
        }

        [SuppressMessage("ReSharper", "ThrowsKeywordInDoc")]
        private void Build(Exercise exercise, int duration, bool isWorkoutStart)
        {
            // Build can throw when two cues land on the same second in Sounds.
            try
            {
                // Indexed by remaining-seconds value, so valid seconds run from 0 to duration - 1.
                int[] occupied = new int[duration];

                if (isWorkoutStart)
                {
                    // The start cue fires one second into the step and blocks that second and the
                    // two below it.
                    Sounds.Add(duration - 1, SoundType.WorkoutStart);
                    FillArray(occupied, duration - 1, WorkoutStartDuration);
                }

                if (exercise.IsSwitchSides)
                {
                    // With duration 30 the switch-side cue sits at 15 and the long whistle at 14,
                    // and slots 16 down to 10 are blocked.
                    var switchSidePosition = duration / 2;
                    Sounds.Add(switchSidePosition, SoundType.SwitchSide);
                    Sounds.Add(switchSidePosition - 1, SoundType.WhistleLong);
                    FillArray(occupied, (duration / 2) + 1, LongTauntDuration + 1);
                }

                for (var i = 0; i < MaxAttempts; i++)
                {
                    //lets give it a try
                    var soundPosition = (int)((randomizer.NextDouble() * (duration - 5 - 8))) + 8;

                    //is it not occupied by other taunts or WS video?
                    //if available lets set it
                    if (CheckIfAvailable(occupied, soundPosition, LongTauntDuration))
                    {
                        Sounds.Add(soundPosition, SoundType.LongTaunt);
                        FillArray(occupied, soundPosition, LongTauntDuration);
                        break;
                    }
                }

                for (var i = 0; i < MaxAttempts; i++)
                {
                    //lets give it a try
                    var soundPosition = (int)((randomizer.NextDouble() * (duration - 5 - 6))) + 7;
                    //is it not occupied by other taunts or WS video?
                    //if available lets set it
                    if (CheckIfAvailable(occupied, soundPosition, ShortTauntDuration))
                    {
                        Sounds.Add(soundPosition, SoundType.ShortTaunt);
                        FillArray(occupied, soundPosition, ShortTauntDuration);
                        break;
                    }
                }

                // Countdown keys 1 to 3 are added without checking occupied; for a duration of 13
                // or more both taunt ranges start at 7 or above, clear of them.
                if (exercise.IsCountDown)
                {
                    for (int i = 3; i > 0; i--)
                    {
                        Sounds.Add(i, SoundType.Countdown);
                    }

                    // The extra cue at 10 seconds is added only half the time, and only when the
                    // step is longer than 10 seconds and 10 and 9 are both free.
                    if (duration > 10 && occupied[10] == 0 && occupied[9] == 0 && randomizer.NextDouble() <= 0.5)
                    {
                        // Every earlier cue that could sit on key 10 also marks occupied[10], so
                        // the check above keeps this Add from repeating a key.
                        Sounds.Add(10, SoundType.Countdown);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Counterpart of BuildProfileForExercise for rest steps; of the exercise, only its
        /// IsCountDown flag is used.
        /// </summary>
        public static SoundProfile BuildProfileForRestStep(Exercise exercise, int secondsInterval, bool isInterCircuit)
        {
            var profile = new SoundProfile();
            profile.BuildForRest(exercise, secondsInterval, isInterCircuit);
            return profile;
        }

        /// <summary>
        /// Adds the next-exercise cue one second into the rest and, for countdown exercises,
        /// rotation cues at 3, 2 and 1. In that case secondsInterval must exceed 4, since an equal
        /// key makes Dictionary.Add throw.
        /// </summary>
        private void BuildForRest(Exercise exercise, int secondsInterval, bool isInterCircuit)
        {
            //no more taunts in rest step
            if (isInterCircuit)
            {
                Sounds.Add(secondsInterval - 1, SoundType.NextExercise);
            }
            else
            {
                Sounds.Add(secondsInterval - 1, SoundType.NextExercise);
            }

            if (exercise.IsCountDown)
            {
                for (int i = 3; i > 0; i--)
                {
                    Sounds.Add(i, SoundType.CycleRotation);
                }
            }
        }
    }
}
