/*
 * Builds the achievement catalogue once and hands out the same AchievementInfo objects from then
 * on. Default creates the single factory on first use. AvailableAchievementsInfo builds the list
 * on its first read, and GetAchievementInfoById searches that same list. Names, descriptions and
 * category names are read from the string resources through ResourceLoader while the list is
 * built, and they are not read again afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.ApplicationModel.Resources;
using Seven.Achievements;

namespace Seven.DataSource
{
    /// <summary>
    /// The catalogue of achievements the app awards. The infos are built once, so IsAwarded set
    /// through one read shows through every later read.
    /// </summary>
    public class AchievementFactory
    {
        /// <summary>
        /// Created on the first read of Default and kept from then on.
        /// </summary>
        private static AchievementFactory defaultFactory;

        /// <summary>
        /// Null until the first read of AvailableAchievementsInfo, which fills it through
        /// LoadAchievementsInfo.
        /// </summary>
        private List<AchievementInfo> availableAchievementsInfo;

        /// <summary>
        /// A field initializer, so the loader exists before Create first uses it.
        /// </summary>
        private ResourceLoader resourceLoader = new ResourceLoader();

        public static AchievementFactory Default
        {
            get { return defaultFactory ?? (defaultFactory = new AchievementFactory()); }
        }

        public IEnumerable<AchievementInfo> AvailableAchievementsInfo
        {
            get { return availableAchievementsInfo ?? (availableAchievementsInfo = LoadAchievementsInfo()); }
        }

        /// <summary>
        /// Returns null when no info has the id. The ids have gaps: for example,
        /// GetAchievementInfoById(6) and GetAchievementInfoById(14) both give null.
        /// </summary>
        public AchievementInfo GetAchievementInfoById(int id)
        {
            return AvailableAchievementsInfo.FirstOrDefault(a => a.Id == id);
        }

        /// <summary>
        /// Builds an app-relative image path without checking that the file exists. For example,
        /// "days_7" gives "/Assets/Images/Achievements/days_7.png".
        /// </summary>
        public static string GetIconPath(string iconName)
        {
            return string.Format("/Assets/Images/Achievements/{0}.png", iconName);
        }

        /// <summary>
        /// Listed by category; the rules live in Challenge.UpdateWorkoutAchievements (2-20),
        /// Challenge.RefillHearts (1) and User.UpdateUnlockWorkoutAchievements (21-29).
        /// </summary>
        private List<AchievementInfo> LoadAchievementsInfo()
        {
            // Callers see entries in this order. Ids must stay unique, since
            // GetAchievementInfoById returns only the first match.
            return new List<AchievementInfo>
            {
                Create(1, "HeartsRefillAchievement", "hearts_refill", AchievementCategoryId.Challenge),
                Create(2, "SevenDaysInARowAchievement", "days_7", AchievementCategoryId.Challenge),
                Create(3, "ThirtyDaysInARowAchievement", "days_30", AchievementCategoryId.Challenge),
                Create(4, "ThreeMonthsInARowAchievement", "months_3", AchievementCategoryId.Challenge),
                Create(5, "SevenMonthsChallengeAchievement", "months_7", AchievementCategoryId.Challenge),
                Create(11, "ThreeCircuitsPerDayAchievement", "circuits_3", AchievementCategoryId.Workouts),
                Create(12, "FiveCircuitsPerDayAchievement", "circuits_5", AchievementCategoryId.Workouts),
                Create(13, "TenCircuitsPerDayAchievement", "circuits_10", AchievementCategoryId.Workouts),
                Create(16, "MorningWorkoutAchievement", "morning", AchievementCategoryId.Workouts),
                Create(17, "EarlyMorningWorkoutAchievement", "early_morning", AchievementCategoryId.Workouts),
                Create(18, "EveningWorkoutAchievement", "evening", AchievementCategoryId.Workouts),
                Create(19, "NightWorkoutAchievement", "night", AchievementCategoryId.Workouts),
                Create(20, "DayAndNightAchievement", "day_and_night", AchievementCategoryId.Workouts),
                Create(21, "UpperBodyUnlockedAchievement", "workout_upperbody", AchievementCategoryId.Collection),
                Create(22, "CoreUnlockedAchievement", "workout_core", AchievementCategoryId.Collection),
                Create(23, "LowerBodyUnlockedAchievement", "workout_lowerbody", AchievementCategoryId.Collection),
                Create(24, "CardioUnlockedAchievement", "workout_cardio", AchievementCategoryId.Collection),
                Create(25, "FatBurnUnlockedAchievement", "workout_fatburn", AchievementCategoryId.Collection),
                Create(26, "ExplosiveUnlockedAchievement", "workout_explosive", AchievementCategoryId.Collection),
                Create(27, "StrengthUnlockedAchievement", "workout_strength", AchievementCategoryId.Collection),
                Create(28, "StretchUnlockedAchievement", "workout_stretch", AchievementCategoryId.Collection),
                Create(29, "WorkoutCollectorAchievement", "collector", AchievementCategoryId.Collection)
            };
        }

        /// <summary>
        /// Name key, its description under nameKey + "Description", its category name under
        /// "AchievementCategory" + categoryId.
        /// </summary>
        private AchievementInfo Create(int id, string nameKey, string iconName, AchievementCategoryId categoryId)
        {
            // Concatenating the enum uses its member name. For example,
            // "MorningWorkoutAchievement" with Workouts reads the keys
            // "MorningWorkoutAchievement", "MorningWorkoutAchievementDescription" and
            // "AchievementCategoryWorkouts".
            return new AchievementInfo(id, resourceLoader.GetString(nameKey), resourceLoader.GetString(nameKey + "Description"),
                iconName, resourceLoader.GetString("AchievementCategory" + categoryId), categoryId);
        }
    }
}
