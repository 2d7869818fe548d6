/*
 * Drives the app through the sandbox to check the seven month challenge. It covers hearts lost on
 * skipped days and failure at zero hearts, outside workouts, spending extra hearts, achievements
 * and the weekly circuit chart. Tests that span several days keep one data root, returned by the
 * first Sandbox.Run and passed to later runs. Between those runs ShiftDays moves every date in the
 * saved profile back, so the next launch sees the days as passed. FinishWorkout and FinishSession
 * end a session at once by jumping its view model to the last step. State and Chart read the
 * challenge through Phone.Run and turn it into short strings the assertions compare.
 */
using System.IO.Compression;
using System.Text.RegularExpressions;
using Seven.Model;
using Seven.Views.UIComponents;
using StandIn;
using Windows.UI.Notifications;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Seven.Tests
{
    public class ChallengeTests
    {
        [Fact]
        public void WorkoutDaysKeepHeartsSkippedDaysCostThemAndThreeFailTheChallenge()
        {
            // The first run gets no root and returns the data root it used, so the later runs
            // reopen the same saved profile.
            var root = Sandbox.Run(() =>
            {
                Ui.Launch();
                // Before any workout there is no challenge; finishing the first workout is what
                // creates one.
                Assert.Null(Phone.Run(() => User.Default.CurrentChallenge));
                FinishWorkout(DateTime.Now);
                // A new challenge starts with three hearts on day 1.
                Assert.Equal("3 hearts, day 1", State());
                Assert.Contains("1 DAY", Ui.Texts());
            });
            // One day later the challenge is on day 2, and yesterday had a workout, so no heart is
            // lost.
            ShiftDays(root, 1);
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Assert.Equal("3 hearts, day 2", State());
                FinishWorkout(DateTime.Now);
                // A second workout on a day that already has one changes neither the hearts nor
                // the day.
                Assert.Equal("3 hearts, day 2", State());
            }, root);
            // Two more days put today on day 4 with day 3 skipped, which costs one heart: 3 - 1 =
            // 2.
            ShiftDays(root, 2);
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Assert.Equal("2 hearts, day 4", State());
                Assert.Contains("4 DAYS", Ui.Texts());
            }, root);
            // Two more days put today on day 6 with days 4 and 5 skipped, so two more hearts go: 2
            // - 2 = 0, which marks the challenge failed.
            ShiftDays(root, 2);
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Assert.Equal("0 hearts, day 6, failed", State());
                // On a failed challenge the start button shows the dialog instead of a session;
                // choosing Workout opens the session page, and finishing it starts a fresh
                // challenge at three hearts, day 1.
                Phone.Click(StartButton());
                Assert.Equal("7 MONTH CHALLENGE | You ran out of hearts and your challenge has failed." + Environment.NewLine
                    + "Revive it with extra hearts, or start a workout to begin a new challenge. | [HEARTS] [WORKOUT]", Ui.Shown("dialog").Last());
                Phone.Answer("Workout");
                Assert.Equal("WorkoutSessionPage", Ui.PageName);
                FinishSession(DateTime.Now);
                Assert.Equal("3 hearts, day 1", State());
            }, root);
        }

        [Fact]
        public void OutsideWorkoutNeedsAChallengeAndSavesTodayAsAWorkoutDay()
        {
            // Recording an outside workout needs a running challenge, so the first run only gets
            // the refusal dialog and then starts one with a seven minute workout.
            var root = Sandbox.Run(() =>
            {
                Ui.Launch();
                Phone.Click(Phone.Find<AppBarButton>("btnRecordWorkout"));
                Assert.Equal("7 MONTH CHALLENGE | You need to start the challenge with a 7 minute workout before recording other workouts | [Close]", Ui.Shown("dialog").Last());
                Phone.Answer("Close");
                // Closing the refusal must not create a challenge as a side effect.
                Assert.Null(Phone.Run(() => User.Default.CurrentChallenge));
                FinishWorkout(DateTime.Now);
            });
            // Two days later is day 3 with day 2 skipped, so one heart is gone.
            ShiftDays(root, 2);
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Assert.Equal("2 hearts, day 3", State());
                Phone.Click(Phone.Find<AppBarButton>("btnRecordWorkout"));
                // With a challenge running, the record button confirms instead of refusing.
                Assert.Equal("7 MONTH CHALLENGE | You won't lose a heart today | [OK]", Ui.Shown("dialog").Last());
                Phone.Answer("Ok");
                Phone.Run(() =>
                {
                    // The recorded outside workout is stored as today's event with zero circuits.
                    var last = User.Default.CurrentChallenge.Events.Last();
                    Assert.Equal((DateTime.Today, 0), (last.Date.Date, last.CircuitsCount));
                    Assert.Equal("2 hearts, day 3", State());
                    var toasts = ToastNotificationManager.CreateToastNotifier().GetScheduledToastNotifications();
                    // Recording today reschedules the reminder toasts; their ids are compared in
                    // order as one string, and the first is due tomorrow.
                    Assert.Equal("SevenWMLazyRmd2 SevenWMLazyRmd3 SevenLAHrtRmd2 SevenLAHrtRmd3", string.Join(" ", toasts.Select(t => t.Id)));
                    Assert.Equal(DateTime.Today.AddDays(1), toasts[0].DeliveryTime.Date);
                });
            }, root);
            ShiftDays(root, 1);
            Sandbox.Run(() =>
            {
                Ui.Launch();
                // A day later the challenge is on day 4 and still has two hearts, because the
                // outside workout counted as day 3's workout.
                Assert.Equal("2 hearts, day 4", State());
            }, root);
        }

        [Fact]
        public void HeartsScreenRefillsAndRevivesWithExtraHeartsOnlyWhenThereAreEnough()
        {
            // With full hearts, refilling is refused with a dialog even before any extra hearts
            // are bought.
            var root = Sandbox.Run(() =>
            {
                Ui.Launch();
                FinishWorkout(DateTime.Now);
                Phone.Tap(Phone.Find<HeartsHealthPanel>("HeartsPanel"));
                Phone.Click(Phone.Find<Button>("btnReviveRefill"));
                Assert.Equal("EXTRA HEARTS | Your hearts are already full. | [Close]", Ui.Shown("dialog").Last());
            });
            // Two days later, one skipped day has cost a heart, so the refill page asks for
            // exactly one extra heart.
            ShiftDays(root, 2);
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Phone.Tap(Phone.Find<HeartsHealthPanel>("HeartsPanel"));
                Assert.Equal("HeartsRefillPage", Ui.PageName);
                Assert.Contains("You need 1 extra heart to refill your challenge.", Ui.Texts());
                // Buying the three-heart pack sends a purchase request for S_3heart and shows
                // three extra hearts.
                Phone.Click(Phone.Find<Button>("btnBuyThreeHearts"));
                Assert.Contains("S_3heart", Ui.Shown("purchase").Last());
                Assert.Equal("x 3", Phone.Find<TextBlock>("lblExtraHearts").Text);
                Phone.Click(Phone.Find<Button>("btnReviveRefill"));
                // The confirmation names how many extra hearts the refill will take.
                Assert.Equal("EXTRA HEARTS | 1 extra hearts will be used to refill your challenge. Do you want to continue? | [CANCEL] [OK]", Ui.Shown("dialog").Last());
                Phone.Answer("Ok");
                // After confirming, the hearts are back at three, one extra heart is spent (3 - 1
                // = 2), achievement 1 is awarded and a Heart Refill toast is shown.
                Assert.Equal("3 hearts, day 3", State());
                Assert.Equal("x 2", Phone.Find<TextBlock>("lblExtraHearts").Text);
                Assert.Contains(1, Phone.Run(() => User.Default.Achievements));
                Assert.Contains("Heart Refill", Ui.Shown("toast").Last());
            }, root);
            // Three more days with no workout (days 3, 4 and 5) take all three hearts, so the
            // challenge is failed on day 6.
            ShiftDays(root, 3);
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Assert.Equal("0 hearts, day 6, failed", State());
                Phone.Click(StartButton());
                // The Hearts answer on the failed-challenge dialog opens the page in revive mode.
                Phone.Answer("Hearts");
                Assert.Contains("You need 1 extra heart to revive your challenge.", Ui.Texts());
                Phone.Click(Phone.Find<Button>("btnReviveRefill"));
                Phone.Answer("Ok");
                // Reviving with one extra heart brings the challenge back with one heart on the
                // same day, leaving one extra heart.
                Assert.Equal("1 hearts, day 6", State());
                Assert.Equal("x 1", Phone.Find<TextBlock>("lblExtraHearts").Text);
            }, root);
            // Five days later (days 6 to 10 skipped) the challenge has failed again and the revive
            // now needs 5 extra hearts.
            ShiftDays(root, 5);
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Assert.Equal("0 hearts, day 11, failed", State());
                Phone.Tap(Phone.Find<HeartsHealthPanel>("HeartsPanel"));
                Phone.Click(Phone.Find<Button>("btnReviveRefill"));
                // With only one extra heart held, the dialog just reports what is needed and
                // offers Close, so nothing changes.
                Assert.Equal("EXTRA HEARTS | You need 5 extra hearts to revive your challenge. | [Close]", Ui.Shown("dialog").Last());
                Phone.Answer("Close");
                Assert.Equal("0 hearts, day 11, failed", State());
                Assert.Equal("x 1", Phone.Find<TextBlock>("lblExtraHearts").Text);
            }, root);
        }

        [Fact]
        public void TimeAndUnlockAchievementsAreAwardedWithToastsAndShownGrouped()
        {
            Sandbox.Run(() =>
            {
                // The bucket folder sits under the sandbox data root and holds a Cardio.zip with
                // one empty cardio.png entry under seven_windows.
                var bucket = Path.Combine(Environment.GetEnvironmentVariable("SEVEN_DATA_ROOT"), "bucket");
                Directory.CreateDirectory(Path.Combine(bucket, "seven_windows"));
                using (var zip = ZipFile.Open(Path.Combine(bucket, "seven_windows", "Cardio.zip"), ZipArchiveMode.Create))
                    zip.CreateEntry("cardio.png");
                var server = new BucketServer();
                // Start returns the local endpoint, and the environment variable sends the app's
                // S3 downloads there.
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", server.Start(bucket));
                Ui.Launch();
                // A workout at 6:30 earns both the morning and the early bird awards, in that
                // toast order.
                FinishWorkout(DateTime.Today.AddHours(6.5));
                Assert.Equal(new[] { "Morning Workout", "Early Bird" }, Ui.Shown("toast"));
                Store.MarkPurchased("S_Cardio");
                // The hub list is found by its items source, so selecting Cardio there goes
                // through the same path as a user tapping it on the hub.
                var list = Phone.Run(() => Phone.FindAll<ListView>().First(l => l.ItemsSource == App.Locator.MainViewModel.Workouts));
                Phone.Select(list, Phone.Run(() => App.Locator.MainViewModel.Workouts.First(w => w.Id == WorkoutId.Cardio)));
                // The download and unlock run on their own, so the test waits until the third
                // toast has appeared.
                Ui.Until(() => Ui.Shown("toast").Count == 3);
                server.Stop();
                // Clearing the variable keeps later code in this process from reaching the stopped
                // server.
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", null);
                Assert.Equal("Cardio Unlocked", Ui.Shown("toast").Last());
                Assert.Equal(new[] { 16, 17, 24 }, Phone.Run(() => User.Default.Achievements.ToArray()));
                Assert.Contains("13 %", Ui.Texts());
                Assert.Equal(3, Ui.Texts().Count(t => t == "awarded"));
                // Counts the awarded achievements in each group, in the order the achievements
                // view model groups them.
                var groups = Phone.Run(() => App.Locator.AchievementsViewModel.GroupedAchievements.Select(g => g.Key + ":" + g.Cast<Seven.Achievements.AchievementInfo>().Count(a => a.IsAwarded)).ToArray());
                Assert.Equal(new[] { "Challenge:0", "Workouts:2", "Collection:1" }, groups);
            });
        }

        [Fact]
        public void WorkoutAchievementsFollowTheDaysCircuitsAndHoursAndAreAwardedOnce()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                // 6:30 and 18:00 give a morning and an evening workout, 21:00 is the third workout
                // of the day, and 6:45 adds only the morning-and-evening award, because the
                // morning awards were already given.
                foreach (var hour in new[] { 6.5, 18, 21, 6.75 })
                    FinishWorkout(DateTime.Today.AddHours(hour));
                Assert.Equal(new[] { "Morning Workout", "Early Bird", "Evening Workout", "3 Circuits", "Night Owl", "Day and Night" }, Ui.Shown("toast"));
                // The achievement ids are listed in award order, and each appears once.
                Assert.Equal(new[] { 16, 17, 18, 11, 19, 20 }, Phone.Run(() => User.Default.Achievements.ToArray()));
            });
        }

        [Fact]
        public void AWorkoutAfterSkippedDaysTakesTheirHeartsOnlyOnce()
        {
            var root = Sandbox.Run(() =>
            {
                Ui.Launch();
                // A workout dated three days ago starts the challenge on that day, so today is day
                // 4, and no hearts are taken yet.
                FinishWorkout(DateTime.Now.AddDays(-3));
                Assert.Equal("3 hearts, day 4", State());
                // Today's workout charges skipped days 2 and 3 at once: 3 - 2 = 1 heart.
                FinishWorkout(DateTime.Now);
                Assert.Equal("1 hearts, day 4", State());
            });
            Sandbox.Run(() =>
            {
                Ui.Launch();
                // On the next launch the same days are not charged again, and the profile still
                // shows one heart.
                Assert.Equal("1 hearts, day 4", State());
            }, root);
        }

        [Fact]
        public void ChartShowsEachDaysCircuits()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                // One workout yesterday and two today give the last two values of the seven-day
                // chart, oldest day first.
                FinishWorkout(DateTime.Now.AddDays(-1));
                FinishWorkout(DateTime.Now);
                FinishWorkout(DateTime.Now);
                Assert.Equal("0 0 0 0 0 1 2", Chart());
            });
        }

        private static string State()
        {
            // Needs a current challenge; with none, c is null and reading Hearts throws. Example
            // output: "0 hearts, day 6, failed".
            return Phone.Run(() =>
            {
                var c = User.Default.CurrentChallenge;
                return c.Hearts + " hearts, day " + c.ProgressDays + (c.HasFailed ? ", failed" : "");
            });
        }


        private static string Chart()
        {
            // One circuit count per day of the last week, joined with spaces, for example "0 0 0 0
            // 0 1 2".
            return Phone.Run(() => string.Join(" ", App.Locator.TrackPanelViewModel.WorkoutCircuitsForLastWeek.Select(p => p.Value)));
        }

        private static Button StartButton()
        {
            // The hub's start button is the first button whose content is an Image.
            return Phone.Run(() => Phone.FindAll<Button>().First(b => b.Content is Image));
        }

        // Starts a session from the hub and finishes it as the page does when its last step ends.
        private static void FinishWorkout(DateTime start)
        {
            Phone.Click(StartButton());
            FinishSession(start);
        }

        private static void FinishSession(DateTime start)
        {
            // The page shows the countdown once its delayed start work is done.
            Ui.Until(() => Phone.FindAll<SimpleCountDownTimer>().Count > 0);
            // Setting the start date before ending the session gives the recorded workout that
            // time. Moving to the second-to-last step and then one step on enters the last step,
            // the same way a running session ends.
            Phone.Run(() =>
            {
                var vm = App.Locator.WorkoutSessionViewModel;
                vm.WorkoutStartDate = start;
                vm.MoveToStep(vm.CurrentSession.WorkoutSteps.Count - 2, false);
                vm.MoveToNextStep(false);
            });
            // Going back leaves the finished session page, so the next call starts from the hub
            // again.
            Phone.Back();
        }

        // Moves every date of the saved profile back, as if the days had passed.
        private static void ShiftDays(string root, int days)
        {
            // Every file named UserProfile under the root is changed, in both the local and the
            // roaming folder. Each "Date(" number is in milliseconds, so one day is 86400000; with
            // days = 2, Date(172800000 becomes Date(0.
            foreach (var f in Directory.GetFiles(root, "UserProfile", SearchOption.AllDirectories))
                File.WriteAllText(f, Regex.Replace(File.ReadAllText(f), @"Date\((-?\d+)", m => "Date(" + (long.Parse(m.Groups[1].Value) - days * 86400000L)));
        }
    }
}
