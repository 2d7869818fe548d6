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

        public CircuitsPerDayAchievement(int id, int targetCircuits)
            : base(id)
        {
            TargetCircuits = targetCircuits;
        }

        /// <summary>
        /// Circuits adds up over every call on the same instance, so the target can be reached
        /// across several workouts. The date is not used, so nothing resets the total per day.
        /// </summary>
        public bool IsRewardedOnWorkout(DateTime workoutStartDate, int circuitsDone)
        {
            Circuits += circuitsDone;
            IsRewarded = (Circuits >= TargetCircuits);
            return IsRewarded;
        }
    }
}
