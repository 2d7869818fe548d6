using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Seven.Achievements;
using Seven.Common;
using Seven.Model;

namespace Seven.Challenge
{
    /// <summary>
    /// The 7-month challenge: every day that ends without a workout costs a heart (taken on the
    /// next day), and with no hearts left the challenge has failed until it is revived. Dates are
    /// kept at midnight.
    /// </summary>
    [DataContract]
    public class Challenge
    {
        public const int HeartsForPayment = 3;
        private const int ChallengeMonths = 7;

        public event EventHandler DataUpdated;

        public Challenge()
        {
            Events = new List<ChallengeEvent>();
        }

        #region Persisted state
        [DataMember]
        public DateTime? StartDate { get; private set; }

        /// <summary>
        /// The last day the challenge has been accounted for: the latest workout day, or the day
        /// before the last progress update. Days after it have not cost hearts yet.
        /// </summary>
        [DataMember]
        public DateTime LastKnownActivityDate { get; private set; }

        /// <summary>
        /// Hearts left; keeps going down after a failure, so a revive needs 1 - RealAvailableHearts.
        /// </summary>
        [DataMember]
        public int RealAvailableHearts { get; private set; }

        [DataMember]
        public bool HasFailed { get; private set; }

        [DataMember]
        public List<ChallengeEvent> Events { get; private set; }
        #endregion

        #region Derived state
        public bool HasStarted { get { return StartDate.HasValue; } }

        public bool IsActive { get { return HasStarted && !HasFailed; } }

        public int Hearts { get { return Math.Max(0, RealAvailableHearts); } }

        public int NeededHearts { get { return HeartsForPayment - Hearts; } }

        /// <summary>
        /// Day number of today in the challenge, 1 on its first day.
        /// </summary>
        public int ProgressDays
        {
            get { return HasStarted ? (DateTime.Today - StartDate.Value).Days + 1 : 0; }
        }

        /// <summary>
        /// Percent (0-100) of the seven months passed.
        /// </summary>
        public double Progress
        {
            get
            {
                if (!HasStarted)
                    return 0;
                var totalDays = (StartDate.Value.AddMonths(ChallengeMonths) - StartDate.Value).TotalDays;
                return Math.Min(100.0, ProgressDays * 100.0 / totalDays);
            }
        }
        #endregion

        public void Start(DateTime date)
        {
            StartDate = date.WithoutTime();
            LastKnownActivityDate = date.WithoutTime();
            RealAvailableHearts = HeartsForPayment;
            HasFailed = false;
            Events = new List<ChallengeEvent>();
        }

        public void AddEvent(EventType type, DateTime date, int circuitsCount)
        {
            TakeHeartsForMissedDays(date);
            Events.Add(new ChallengeEvent { Type = type, Date = date, CircuitsCount = circuitsCount });
            if (date.WithoutTime() > LastKnownActivityDate)
                LastKnownActivityDate = date.WithoutTime();
            OnDataUpdated();
        }

        public bool HasWorkoutsOnDate(DateTime date)
        {
            return Events.Any(e => e.Type == EventType.Workout && HelperExtensions.EqualsRegardlessTime(e.Date, date));
        }

        public int GetCircuits(DateTime date)
        {
            return Events.Where(e => HelperExtensions.EqualsRegardlessTime(e.Date, date)).Sum(e => e.CircuitsCount);
        }

        /// <summary>
        /// Catch-up at launch: takes the hearts of the days passed without workouts.
        /// </summary>
        public async Task UpdateCurrentProgress(bool persistChanges)
        {
            TakeHeartsForMissedDays(DateTime.Today);
            OnDataUpdated();
            if (persistChanges)
                await User.Default.Save();
        }

        /// <summary>
        /// Takes one heart for each day after LastKnownActivityDate and before the given day that
        /// has no workout; the challenge fails when none is left.
        /// </summary>
        private void TakeHeartsForMissedDays(DateTime today)
        {
            var yesterday = today.WithoutTime().AddDays(-1);
            for (var day = LastKnownActivityDate.AddDays(1); day <= yesterday; day = day.AddDays(1))
            {
                if (!HasWorkoutsOnDate(day))
                    RealAvailableHearts--;
            }

            if (RealAvailableHearts <= 0)
                HasFailed = true;
            if (yesterday > LastKnownActivityDate)
                LastKnownActivityDate = yesterday;
        }

        public void RefillHearts()
        {
            var refillAchievement = new HeartsRefillAchievement();
            if (refillAchievement.IsRewardedOn(NeededHearts) && Achievement.AddAchievement(refillAchievement.Id))
                Achievement.OnAchievementsUpdated();

            RealAvailableHearts = HeartsForPayment;
            OnDataUpdated();
        }

        public void ReviveChallenge()
        {
            HasFailed = false;
            OnDataUpdated();
        }

        public void AddHeartsForRevive(int hearts)
        {
            RealAvailableHearts += hearts;
            OnDataUpdated();
        }

        /// <summary>
        /// Awards the workout achievements (ids in AchievementFactory) that this workout newly
        /// earns; the day-and-night one is judged after the time-of-day ones.
        /// </summary>
        public void UpdateWorkoutAchievements(DateTime workoutStartDate)
        {
            var circuits = GetCircuits(workoutStartDate);
            var rewardedIds = new List<int>();

            foreach (var achievement in new[] { new CircuitsPerDayAchievement(11, 3), new CircuitsPerDayAchievement(12, 5), new CircuitsPerDayAchievement(13, 10) })
            {
                if (achievement.IsRewardedOnWorkout(workoutStartDate, circuits))
                    rewardedIds.Add(achievement.Id);
            }

            foreach (var achievement in new[] { new WorkoutTimeAchievement(16, 5, 9), new WorkoutTimeAchievement(17, 0, 7), new WorkoutTimeAchievement(18, 17, 20), new WorkoutTimeAchievement(19, 20, 24) })
            {
                if (achievement.IsRewardedOn(workoutStartDate, circuits))
                    rewardedIds.Add(achievement.Id);
            }

            foreach (var achievement in new Achievement[] { new ConsecutiveDaysAchievement(2, 7, 0), new ConsecutiveDaysAchievement(3, 30, 0), new ConsecutiveDaysAchievement(4, 0, 3), new SevenMonthsChallengeAchievement(5, ChallengeMonths) })
            {
                if (achievement.IsRewardedOn(this))
                    rewardedIds.Add(achievement.Id);
            }

            var added = false;
            foreach (var id in rewardedIds)
            {
                if (Achievement.AddAchievement(id))
                    added = true;
            }

            var dayAndNightAchievement = new WorkoutDayAndNightAchievement(20);
            if (dayAndNightAchievement.IsRewardedOn(User.Default.Achievements) && Achievement.AddAchievement(dayAndNightAchievement.Id))
                added = true;

            if (added)
                Achievement.OnAchievementsUpdated();
        }

        private void OnDataUpdated()
        {
            var handler = DataUpdated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
