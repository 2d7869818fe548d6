/*
 * Fixed id 1, earned when fewer than three hearts were refilled. Every call overwrites IsRewarded,
 * so a later call with three or more clears it.
 */
using Seven.DataSource;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Seven.Common;
using Seven.Challenge;

namespace Seven.Achievements
{
    [DataContract]
    public class HeartsRefillAchievement : Achievement
    {
        public HeartsRefillAchievement()
            : base(1)
        { 
        
        }

        public bool IsRewardedOn(int heartsRefilled)
        {
            IsRewarded = heartsRefilled < 3;
            return IsRewarded;
        }
    }
}
