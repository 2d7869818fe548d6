/*
 * Earned when the list of achievement ids holds all four time-of-day ids, 16 through 19. Every
 * call overwrites IsRewarded.
 */
using Seven.DataSource;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Seven.Common;
using Seven.Challenge;

namespace Seven.Achievements
{
    [DataContract]
    public class WorkoutDayAndNightAchievement : Achievement
    {
        public WorkoutDayAndNightAchievement(int id)
            : base(id)
        { 
        }

        public override bool IsRewardedOn(List<int> achievements)
        {
            //DayAndNight
            int timeOfDayAchieved = 0;

            // Each listed id is counted per occurrence and other ids are skipped. For example,
            // [16, 17, 18, 19, 5] gives four hits and awards, while [16, 18, 19] gives three and
            // clears it.
            foreach (var achievement in achievements)
            {
                switch (achievement)
                {
                    case 16: //MorningWorkout
                    case 17: //MorningWorkout730
                    case 18: //EveningWorkout
                    case 19: //EveningWorkout20
                        timeOfDayAchieved++;
                        break;
                }
            }

            IsRewarded = (timeOfDayAchieved == 4);

            return IsRewarded;
        }
    }
}
