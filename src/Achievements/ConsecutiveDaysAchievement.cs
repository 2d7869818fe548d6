/*
 * Checks workout streaks in a challenge, measured in days or in months depending on which target
 * is zero. IsRewardedOn walks day by day from the challenge's start date and asks the challenge
 * whether each date has workouts.
 */
using System;
using Seven.DataSource;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Seven.Challenge;
using Seven.Common;
using Windows.Storage;

namespace Seven.Achievements
{
    [DataContract]
    public class ConsecutiveDaysAchievement : Achievement
    {
        public int TargetDays { get; private set; }

        public int TargetMonths { get; private set; }

        public ConsecutiveDaysAchievement(int id, int targetDays, int targetMonths)
            : base(id)
        {
            TargetDays = targetDays;
            TargetMonths = targetMonths;
        }

        public override bool IsRewardedOn(Seven.Challenge.Challenge challenge)
        {
            if (!challenge.HasStarted)
                return false;

            DateTime date = challenge.StartDate.GetValueOrDefault();

            // Day mode counts a run of days with workouts, up to today, and a day without workouts
            // resets the run. For example, TargetDays 3 with workouts on days 1, 2, 4, 5 and 6
            // gives counts 1, 2, 0, 1, 2, 3, and the award is set on day 6.
            if (TargetMonths == 0)
            {
                DateTime current = DateTime.Today.WithoutTime();

                int challengeDays = 0;

                while (date <= current)
                {
                    if (challenge.HasWorkoutsOnDate(date))
                    {
                        challengeDays++;

                        if (challengeDays >= TargetDays)
                        {
                            IsRewarded = true;
                            break;
                        }
                    }
                    else
                        challengeDays = 0;

                    date = date.AddDays(1);
                }
                // If the target is not reached, IsRewarded keeps its earlier value.
                return IsRewarded;
            }
            else if (TargetDays == 0)
            {
                bool challengeContinued = true;
                // Month mode needs a window of TargetMonths with no missed day. Each missed day
                // restarts the window at that day, and the award fails once a window would end
                // after LastKnownActivityDate.
                DateTime end = date.AddMonths(TargetMonths);

                if (end > challenge.LastKnownActivityDate)
                    challengeContinued = false;
                else
                {
                    while (date <= end && challengeContinued)
                    {
                        if (!challenge.HasWorkoutsOnDate(date))
                        {
                            end = date.AddMonths(TargetMonths);
                            if (end > challenge.LastKnownActivityDate)
                                challengeContinued = false;
                        }

                        date = date.AddDays(1);
                    }
                }

                IsRewarded = challengeContinued;
                return IsRewarded;
            }
            // When both targets are non-zero, neither mode runs and the earlier IsRewarded is
            // returned.
            return IsRewarded;
        }
    }
}
