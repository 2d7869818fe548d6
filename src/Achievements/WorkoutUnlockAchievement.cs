/*
 * Earned when the given workout id equals the one passed to the constructor.
 */
using Seven.DataSource;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Seven.Common;
using Seven.Challenge;
using Seven.Model;

namespace Seven.Achievements
{
    [DataContract]
    public class WorkoutUnlockAchievement : Achievement
    {
        public WorkoutId WorkoutId { get; private set; }

        public WorkoutUnlockAchievement(int id, WorkoutId workoutId)
            : base(id)
        {
            this.WorkoutId = workoutId;
        }

        public override bool IsRewardedOn(WorkoutId workoutId)
        {
            // Overwritten on every call, so checking a different workout afterwards clears an
            // earlier match.
            IsRewarded = (this.WorkoutId == workoutId);

            return IsRewarded;
        }
    }
}
