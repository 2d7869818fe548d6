using System;
using Seven.DataSource;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Seven.Common;
using Seven.Challenge;

namespace Seven.Achievements
{
    [DataContract]
    public class CircuitsPerDayAchievement : Achievement
    {
        public int Circuits { get; private set; }

        public int TargetCircuits { get; private set;}

        public DateTime Day { get; private set; }

        public CircuitsPerDayAchievement(int id, int targetCircuits)
            : base(id)
        {
            TargetCircuits = targetCircuits;
        }

        /// <summary>
        /// Circuits adds up over the calls on the same instance for one day, so the target can be
        /// reached across several workouts of that day; a workout on another day starts a new total.
        /// </summary>
        public bool IsRewardedOnWorkout(DateTime workoutStartDate, int circuitsDone)
        {
            if (!HelperExtensions.EqualsRegardlessTime(Day, workoutStartDate))
            {
                Day = workoutStartDate;
                Circuits = 0;
            }
            Circuits += circuitsDone;
            IsRewarded = (Circuits >= TargetCircuits);
            return IsRewarded;
        }
    }
}
