/*
 * Supplies the achievements page with three things: the full achievement list, the same list
 * grouped by category, and the share of achievements earned. Loading first marks each achievement
 * the user holds as awarded. Assigning the new collection then regroups it, and the percentage
 * setter also announces its formatted text. The view model reloads whenever the static
 * achievements-updated event fires.
 */
using GalaSoft.MvvmLight;
using Seven.Achievements;
using Seven.Common;
using Seven.DataSource;
using Seven.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Seven.ViewModel
{
    public class AchievementsViewModel : ViewModelBase
    {
        #region members

        private ObservableCollection<AchievementInfo> achievements;
        private double achievementsPercentage;

        /// <summary>
        /// Groups keyed by category. The list is rebuilt from Achievements each time that property
        /// is set.
        /// </summary>
        private List<JumpListGroup<AchievementInfo>> groupedAchievements;
        public List<JumpListGroup<AchievementInfo>> GroupedAchievements
        {
            get
            {
                return groupedAchievements;
            }
            set
            {
                Set<List<JumpListGroup<AchievementInfo>>>(ref groupedAchievements, value);
            }
        }

        #endregion

        public AchievementsViewModel()
        {
            LoadData();
       
            // Subscribes to a static event, so the event keeps this instance reachable and reloads
            // it on every update.
            Achievement.AchievementsUpdated += Achievement_AchievementsUpdated;
        }

        private void Achievement_AchievementsUpdated(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Gets or sets the achievements.
        /// </summary>
        /// <value>
        /// The achievements.
        /// </value>
        public ObservableCollection<AchievementInfo> Achievements
        {
            get
            {
                return achievements;
            }
            set
            {
                Set<ObservableCollection<AchievementInfo>>(ref achievements, value);
                // Regrouping here keeps GroupedAchievements in step with each newly assigned list.
                GroupAchievements();
            }
        }

        public double AchievementsPercentage
        {
            get
            {
                return achievementsPercentage;
            }
            set
            {
                Set<double>(ref achievementsPercentage, value);
                // The formatted text depends on this value, so its change is announced too.
                RaisePropertyChanged(() => FormattedAchievementPercentage);
            }
        }

        public string FormattedAchievementPercentage
        {
            get
            {
                // The cast truncates toward zero: 66.67 becomes "66 %".
                return ((int)AchievementsPercentage).ToString() + " %";
            }
        }

        private void GroupAchievements()
        {
            if (Achievements == null)
            {
                GroupedAchievements = null;
                return;
            }

            // Groups are first keyed by CategoryId.
            var groups = Achievements.ToGroups((w) =>
            {
                return w.CategoryId;
            });

            foreach (var group in groups)
            {
                // The key is then replaced with the Category object of the group's first item.
                group.Key = (group.First() as AchievementInfo).Category;
            }

            GroupedAchievements = groups;            
        }


        public void LoadData()
        {
            // mark every achievement the user has been awarded
            User.Default.Achievements.SkipWhile(aId =>
            {
                // The predicate always returns true, so SkipWhile visits every id and ToList
                // forces that pass; the loop exists only to set flags. Ids with no matching
                // achievement are ignored, and this pass only sets flags, never clears them.
                var achievement = AchievementFactory.Default.AvailableAchievementsInfo.FirstOrDefault(ac => ac.Id == aId);               
                if (achievement != null)
                {
                    achievement.IsAwarded = true;
                }
                return true;
            }).ToList();
            

            // parse all available achievements and create achievement info object based on it
            this.Achievements = new ObservableCollection<AchievementInfo>(AchievementFactory.Default.AvailableAchievementsInfo);

            // set current awarded achievement / total achievement percentage
            int totalAchievement = this.Achievements.Count;
            int totalAwarded = this.Achievements.Count(a => a.IsAwarded);
            // Example: 3 awarded out of 12 gives 3 / 12 * 100 = 25.0.
            AchievementsPercentage = ((double)totalAwarded / (double)totalAchievement) * 100.0;
        }

    }
}
