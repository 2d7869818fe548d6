/*
 * Fixed id 29, earned when the list of earned achievement ids holds all eight of ids 21 through
 * 28.
 */
using System.Collections.Generic;
using Seven.Model;
using System.Runtime.Serialization;

namespace Seven.Achievements
{
    [DataContract]
    public class WorkoutCollectorAchievement : Achievement
    {
        public WorkoutCollectorAchievement()
            : base(29)
        { 
        }

        public override bool IsRewardedOn(List<int> achievementsIds)
        {
            //CollectYourFavorites

            int heroesAchieved = 0;

            // Each occurrence in the list is counted, not each distinct id. The check needs
            // exactly eight hits, so the result relies on the list holding each id once.
            foreach (var achievementId in achievementsIds)
            {
                switch (achievementId)
                {
                    case 21: //MilitaryCombatWorkout
                    case 22: //UFCWorkout
                    case 23: //BikerWorkout
                    case 24: //FightNightWorkout
                    case 25: //GymWorkout
                    case 26: //PreppyWorkout
                    case 27: //RockChickWorkout
                    case 28: //RockStarWorkout
                        heroesAchieved++;
                        break;
                }
            }

            // Other ids are ignored. A list missing any one of the eight gives at most seven and
            // clears IsRewarded.
            IsRewarded = (heroesAchieved == 8);

            return IsRewarded;
        }
    }
}
