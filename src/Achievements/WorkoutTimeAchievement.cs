/*
 * Earned when a workout starts within an hour window of the day. Every call overwrites IsRewarded
 * with the result for that start time.
 */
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
    public class WorkoutTimeAchievement : Achievement
    {
        public int StartHour { get; private set; }

        public int EndHour { get; private set; }
        
        public WorkoutTimeAchievement(int id, int startHour, int endHour)
            : base(id)
        {
            StartHour = startHour;
            EndHour = endHour;
        }

        public bool IsRewardedOn(DateTime workoutStartDate, int circuitsDone)
        {
            var hours = workoutStartDate.Hour;

            // The window runs from StartHour:00 through EndHour:00:00 inclusive. With 5 and 7, a
            // start at 6:59:59 or 7:00:00 qualifies, but 7:00:01 does not.
            IsRewarded = (hours >= StartHour && 
                (hours < EndHour ||
                (hours == EndHour && workoutStartDate.Minute == 0 && workoutStartDate.Second == 0)));

            return IsRewarded;
        }
    }
}
