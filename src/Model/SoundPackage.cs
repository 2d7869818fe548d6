/*
 * Holds an instructor's sound ids grouped by SoundType and picks one at random for playback. The
 * constructor maps each of its nine arrays to its type. GetNextRandomIndex draws from the array
 * for the requested type, using one Random shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seven.Model
{
    public class SoundPackage
    {
        public const int SoundCountDownIndex1 = 0;
        public const int SoundCountDownIndex2 = 1;
        public const int SoundCountDownIndex3 = 2;
        public const int SoundCountDownIndex4 = 3;
        public const int SoundCountDownIndex5 = 4;
        public const int SoundCountDownIndex10 = 5;
        public const int SoundExternal = -1;
        public const int SoundMissing = 0;
        /// <summary>
        /// Arrays may be null, and lookups treat a null or empty array the same as a missing type.
        /// </summary>
        public Dictionary<SoundType, int[]> Sounds { get; private set; }

        static Random randomizer = new Random();

        public SoundPackage(int[] demoIds, int[] workoutStartIds, int[] workoutCompleteIds, int[] timeIds, int[] switchSideIds, int[] nextExerciseIds, int[] longTauntIds, int[] shortTauntIds, int[] selectedIds)
        {
            Sounds = new Dictionary<SoundType, int[]>();
            Sounds.Add(SoundType.Demo, demoIds);
            Sounds.Add(SoundType.WorkoutStart, workoutStartIds);
            Sounds.Add(SoundType.WorkoutComplete, workoutCompleteIds);
            Sounds.Add(SoundType.Countdown, timeIds);
            Sounds.Add(SoundType.SwitchSide, switchSideIds);
            Sounds.Add(SoundType.NextExercise, nextExerciseIds);
            Sounds.Add(SoundType.LongTaunt, longTauntIds);
            Sounds.Add(SoundType.ShortTaunt, shortTauntIds);
            Sounds.Add(SoundType.Selected, selectedIds);
        }

        public int GetNextRandomIndex(SoundType soundType) {
            if (!Sounds.ContainsKey(soundType)){
                return -1;
            }
            var list = Sounds[soundType];
            if (list == null || !list.Any())
            {
                return -1;
            }
            // Next's upper bound is exclusive, so with ids {7, 9, 12} the index is 0 to 2. The
            // result is one of the stored ids, not the index itself, and -1 means there is nothing
            // to play.
            int index = randomizer.Next(0, list.Length);
            return list[index];
        }
    }
}
