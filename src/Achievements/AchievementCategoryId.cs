/*
 * Achievement groups; each member's name also ends the resource key for that group's display name.
 */
namespace Seven.Achievements
{
    public enum AchievementCategoryId
    {
        Challenge,
        Workouts,
        Collection
    }
}
