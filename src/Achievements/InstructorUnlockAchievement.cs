/*
 * Ties an achievement id to an instructor id. It overrides no check, so every IsRewardedOn call
 * returns the base false.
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
    public class InstructorUnlockAchievement : Achievement
    {
        public int InstructorId { get; private set; }

        public InstructorUnlockAchievement(int id, int instructorId)
            : base(id)
        { 
            this.InstructorId = instructorId;
        }
    }
}
