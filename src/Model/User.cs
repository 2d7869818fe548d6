/*
 * Holds one user's profile and keeps it as JSON in a roaming storage file: achievement ids, extra
 * hearts, unlocked instructor and workout ids, and the challenge list. The static Default instance
 * is created empty on first access while LoadDefaultUser fills it in the background, and Save
 * writes only after a load has succeeded. Events from each challenge are forwarded through
 * DataUpdated, which the unlock, heart and reset methods also raise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Seven.Achievements;
using Seven.Challenge;
using Seven.Common;
using Seven.DataSource;
using WinRTXamlToolkit.IO.Serialization;

namespace Seven.Model
{
    [DataContract]
    public class User
    {
        #region Constants
        /// <summary>
        /// Storage file name shared by LoadDefaultUser, which reads it, and Save, which writes it.
        /// </summary>
        private const string FileName = "UserProfile";
        public const int DefaultExtraHearts = 3;
        #endregion Constants

        #region Private fields
        /// <summary>
        /// Set while a write is in progress, so a second Save in that window returns without
        /// writing.
        /// </summary>
        private bool saving;
        private static User defaultUser;
        private List<int> unlockedInstructorsIds;
        #endregion Fields
        #region Constructors
        public User()
        {
            
        }
        #endregion Constructors
        /// <summary>
        /// Empty or whitespace content gives a fresh User with its field defaults. Otherwise the
        /// JSON is deserialized and wired up. The result replaces the static instance, so a caller
        /// who took Default before the load finished still holds the earlier placeholder object.
        /// </summary>
        public static async Task LoadDefaultUser()
        {
            try
            {
                string storedUser = await Seven.DataSource.RoamingStorageLayer.GetFileContents(FileName);
                if (string.IsNullOrWhiteSpace(storedUser))
                {
                    defaultUser = new User();
                }
                else
                {
                    defaultUser = JsonSerialization.LoadFromJsonString<User>(storedUser);
                    // Event subscriptions are not in the JSON, so each stored challenge is hooked
                    // up again here to pass its updates on as this user's DataUpdated.
                    defaultUser.LoadListnersForChallenges();

                    // Passing false refreshes the current challenge's progress without persisting
                    // it during the load.
                    await defaultUser.UpdateCurrentChallengeProgressSinceLastRun(false);
                }

                loaded = true;
            }
            catch (Exception ex)
            {
                // While loaded stays false, Save reloads instead of writing, so a failed read does
                // not lead to the stored profile being overwritten by an empty instance.
                loaded = false;
                //currently do nothing: discard.
            }
        }

        private void LoadListnersForChallenges()
        {
            foreach (var item in this.Challenges)
            {
                item.DataUpdated += OnChallengeUpdated;
            }
        }

        private void OnChallengeUpdated(object sender, EventArgs e)
        {
            OnDataUpdated();
        }

        public async Task Save()
        {
            if (!saving)
            {
                // Without a successful load, this call only loads and returns. Changes made on
                // this instance before the call are not written by it.
                if (!loaded)
                {
                    await LoadDefaultUser();
                    return;
                }

                // Set before the first await, so overlapping calls made during SaveFile are
                // skipped rather than queued.
                saving = true;
                try
                {
                    var serializedUser = JsonSerialization.SerializeAsJson(this);
                    await Seven.DataSource.RoamingStorageLayer.SaveFile(FileName, serializedUser);
                }
                finally
                {
                    // Reset in finally, so a failed write does not block every later Save.
                    saving = false;
                }
            }
       }

        #region Properties

        /// <summary>
        /// On first access an empty placeholder is returned at once, and the load runs without
        /// being awaited.
        /// </summary>
        public static User Default
        {
            get
            {
                if (defaultUser == null)
                {
                    defaultUser = new User();
                    LoadDefaultUser(); //continue async
                }

                return defaultUser;
            }
        }

        [DataMember]
        public List<int> Achievements
        {
            get { return this.achievementsIds; }
            set { this.achievementsIds = value; }
        }

        #endregion Properties

        #region Fields

        private List<int> achievementsIds = new List<int>();

        #endregion Fields

        /// <summary>
        /// Maps a workout to its unlock achievement id, for example Cardio to 24. A workout outside
        /// the switch leaves the id at 0, and 0 then goes through the same duplicate check.
        /// </summary>
        private void UpdateUnlockWorkoutAchievements(WorkoutId unlockedWorkoutId)
        {
            var achievementId = 0;
            switch (unlockedWorkoutId)
            {
                case WorkoutId.UpperBody:
                    achievementId = 21;
                    break;
                case WorkoutId.Core:
                    achievementId = 22;
                    break;
                case WorkoutId.LowerBody:
                    achievementId = 23;
                    break;
                case WorkoutId.Cardio:
                    achievementId = 24;
                    break;
                case WorkoutId.FatBurn:
                    achievementId = 25;
                    break;
                case WorkoutId.Explosive:
                    achievementId = 26;
                    break;
                case WorkoutId.Strength:
                    achievementId = 27;
                    break;
                case WorkoutId.Stretch:
                    achievementId = 28;
                    break;
            }

            var achievementsUpdated = false;
            
            // The workout achievement is added only if this id is not already in Achievements.
            if (this.Achievements.All(aId => aId != achievementId))
            {
                var workoutAchievement = new WorkoutUnlockAchievement(achievementId, unlockedWorkoutId);
                Seven.Achievements.Achievement.AddAchievement(workoutAchievement.Id);
                achievementsUpdated = true;
            }
            
            // The collector achievement is checked against the current Achievements list and added
            // once only.
            var collectorAchievement = new WorkoutCollectorAchievement();
            var isCollectorAchievementRewarded = collectorAchievement.IsRewardedOn(this.Achievements); 
            if (isCollectorAchievementRewarded && this.Achievements.All(aId => aId != collectorAchievement.Id))
            {
                Seven.Achievements.Achievement.AddAchievement(collectorAchievement.Id);
                achievementsUpdated = true;
            }

            // Raises one notification even when both achievements were added.
            if (achievementsUpdated) Seven.Achievements.Achievement.OnAchievementsUpdated();
        }

        [DataMember]
        public int ExtraHearts
        {
            get { return extraHearts; }
            set { extraHearts = value; }
        }

        /// <summary>
        /// A profile built with the constructor starts with DefaultExtraHearts, which is 3.
        /// </summary>
        private int extraHearts = DefaultExtraHearts;

        #region UnlockedInstructors
        [DataMember]
        public List<int> UnlockedInstructorsIds
        {
            get
            {
                // While no list is set, the getter falls back to the factory's default unlocked
                // ids.
                if (unlockedInstructorsIds == null)
					unlockedInstructorsIds = Seven.DataSource.InstructorFactory.Default.DefaultUnlockedInstructorIds;
                return unlockedInstructorsIds;
            }
            set
            {
                unlockedInstructorsIds = value;
            }
        }

        [IgnoreDataMember]
        public List<Instructor> UnlockedInstructors
        {
            get
            {
                // Keeps the factory's instructor order. Stored ids that match no instructor are
                // dropped.
                return Seven.DataSource.InstructorFactory.Default.Instructors.Where(i => UnlockedInstructorsIds.Contains(i.Id)).ToList();
            }            
        }
        #endregion

        #region UnlockedWorkouts
        [DataMember]
        public List<WorkoutId> UnlockedWorkoutIds
        {
            get
            {
                return unlockedWorkoutIds;
            }
            set
            {
                unlockedWorkoutIds = value;
            }
        }

        [IgnoreDataMember]
        public List<Workout> UnlockedWorkouts
        {
            get
            {
                // Follows the order of UnlockedWorkoutIds. An id with no matching available
                // workout gives a null entry.
                return UnlockedWorkoutIds.Select(id => WorkoutFactory.Default.AvailableWorkouts.FirstOrDefault(w => w.Id == id)).ToList();
            }
        }

        private List<WorkoutId> unlockedWorkoutIds = WorkoutFactory.DefaultUnlockedWorkoutIds;

        #endregion

        #region Challenges
        [DataMember]
        public List<Seven.Challenge.Challenge> Challenges
        {
            get { return challenges; }
            set { challenges = value; }
        }

        [IgnoreDataMember]
        public Seven.Challenge.Challenge CurrentChallenge
        {
            get
            {
                // The last challenge in the list is the current one. StartNewChallenge leaves
                // exactly one.
                if (challenges.Any())
                    return challenges.Last();
                return null;
            }
        }

        public async Task UpdateCurrentChallengeProgressSinceLastRun(bool persistChanges)
        {
            if (CurrentChallenge != null)
            {
                await CurrentChallenge.UpdateCurrentProgress(persistChanges);
            }
        }

        /// <summary>
        /// Replaces all earlier challenges with one newly started challenge. It neither saves nor
        /// raises DataUpdated.
        /// </summary>
        public Seven.Challenge.Challenge StartNewChallenge(DateTime date)
        {
            var startedChallenge = new Seven.Challenge.Challenge();
            startedChallenge.Start(date);

            // Subscribes so the new challenge's updates reach this user's listeners.
            startedChallenge.DataUpdated += OnChallengeUpdated;

            challenges.Clear();
            challenges.Add(startedChallenge);

            return startedChallenge;
        }

        private List<Seven.Challenge.Challenge> challenges = new List<Seven.Challenge.Challenge>();
        #endregion

        public void AddExtraHearts(int hearts)
        {
            extraHearts += hearts;
            OnDataUpdated();
        }

        /// <summary>
        /// The count is clamped at zero. For example, 2 hearts minus 5 gives -3, which becomes 0.
        /// </summary>
        public void ConsumeExtraHearts(int consumeHearts)
        {
            extraHearts -= consumeHearts;
            extraHearts = extraHearts < 0 ? 0 : extraHearts;
            OnDataUpdated();
        }

        /// <summary>
        /// Clears the challenges in memory only. Nothing is saved here.
        /// </summary>
        public void ResetWorkouts()
        {
            challenges.Clear();
            OnDataUpdated();
        }

        public bool IsInstructorUnlocked(Instructor instructor)
        {
            return IsInstructorUnlocked(instructor.Id);
        }

        public bool IsInstructorUnlocked(int instructorId)
        {
            return UnlockedInstructorsIds.Any(i => i == instructorId);
        }

        /// <summary>
        /// As async void it cannot be awaited by callers. Save completes before DataUpdated fires.
        /// </summary>
        public async void UnlockInstructor(int instructorId)
        {
            if (!UnlockedInstructorsIds.Contains(instructorId))
            {
                UnlockedInstructorsIds.Add(instructorId);
                await Save();
                OnDataUpdated();
            }
        }

        public bool IsWorkoutUnlocked(Workout workout)
        {
            if (workout.IsCustom)
                return true;

            return UnlockedWorkoutIds.Any(id => id == workout.Id);
        }

        /// <summary>
        /// Achievements are updated even for a workout that is already unlocked. The duplicate
        /// checks in UpdateUnlockWorkoutAchievements prevent repeats.
        /// </summary>
        public async void UnlockWorkout(WorkoutId workoutId)
        {
            // Added for achievements
            this.UpdateUnlockWorkoutAchievements(workoutId);

            if (!UnlockedWorkoutIds.Contains(workoutId))
            {
                UnlockedWorkoutIds.Add(workoutId);
                // First throws if no available workout has this id.
                UnlockedWorkouts.First(w => w.Id == workoutId).Refresh();
                await Save();
                OnDataUpdated();
            }
        }

        /// <summary>
        /// Picks min(number, locked count) distinct locked workouts at random. For example, number
        /// 3 with 2 locked unlocks both. Each workout's files download before it is marked
        /// unlocked. Everything is saved once, after the loop.
        /// </summary>
        public async Task UnlockRandomWorkouts(int number)
        {
            var allWorkoutIds = WorkoutFactory.Default.AvailableWorkouts.Select(w => w.Id);
            List<WorkoutId> lockedWorkoutIds = allWorkoutIds.Except(UnlockedWorkoutIds).ToList();

            int workoutsToDownload = Math.Min(number, lockedWorkoutIds.Count);
            for (var i = 0; i < workoutsToDownload; i++)
            {
                var randomUnlockedWorkout = lockedWorkoutIds.ElementAt(randomizer.Next(lockedWorkoutIds.Count));
                // Removing the pick stops it from being chosen again in a later iteration.
                lockedWorkoutIds.Remove(randomUnlockedWorkout);

                await InAppPurchaseManager.Instance.DownloadWorkoutFiles(randomUnlockedWorkout);

                // Added for achievements
                this.UpdateUnlockWorkoutAchievements(randomUnlockedWorkout);

                UnlockedWorkoutIds.Add(randomUnlockedWorkout);
                UnlockedWorkouts.First(w => w.Id == randomUnlockedWorkout).Refresh();
            }

            await Save();
            OnDataUpdated();
        }

        private static bool loaded = false;
        /// <summary>
        /// One shared generator, so repeated calls do not create new Random instances.
        /// </summary>
        private static Random randomizer = new Random();
        /// <summary>
        /// Merges the events of all challenges with Union, which drops duplicates. It keeps
        /// challenge events whose date is the same day as the given date and sums their
        /// CircuitsCount. For example, events with 3 and 2 circuits return 5, and no matching
        /// events return 0.
        /// </summary>
        public int GetCircuits(DateTime date)
        {
            if (!Challenges.Any())
                return 0;

            var allEvents = Challenges
                .Select(c => c.Events.AsEnumerable())
                .Aggregate((e1, e2) => e1.Union(e2));

            var dayEvents = allEvents
                               .Where(e => e.IsChallenge && HelperExtensions.EqualsRegardlessTime(e.Date, date))
                               .ToList();

            if (dayEvents.Any())
                return dayEvents.Select(e=>e.CircuitsCount).Aggregate((c1,c2)=>c1+c2);

            return 0;
        }
        #region OnDataUpdated
        public event EventHandler DataUpdated;

        protected virtual async void OnDataUpdated()
        {
            // Copying the handler to a local first means an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = DataUpdated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        #endregion
    }
}
