/*
 * Earned once an active challenge's last known activity reaches TargetMonths past its start date.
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
    public class SevenMonthsChallengeAchievement : Achievement
    {
        public int TargetMonths { get; private set; }

        public SevenMonthsChallengeAchievement(int id, int targetMonths)
            : base(id)
        { 
            TargetMonths = targetMonths;
        }

        public override bool IsRewardedOn(Seven.Challenge.Challenge currentChallenge)
        {
            // A null or inactive challenge leaves IsRewarded as it was. An active challenge must
            // have a StartDate, since Value is read.
            if (currentChallenge != null && currentChallenge.IsActive)
            {
                DateTime target = currentChallenge.StartDate.Value.AddMonths(TargetMonths);
                // With TargetMonths 7, a start on the 10th of a month needs activity on or after
                // the 10th seven months later.
                IsRewarded = currentChallenge.LastKnownActivityDate >= target;
            }

            return IsRewarded;
        }
    }
}
