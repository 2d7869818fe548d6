/*
 * Walks through the secondary screens. The custom workout editor is covered: its twelve-exercise
 * limit, which workouts the picker offers, and how the selected workout follows edits and deletes.
 * The challenge calendar is covered, and so are settings for intervals, sounds and reminders, with
 * their effect on sessions and on scheduled toasts and tiles. The about and support pages are
 * covered too. NewWorkout fills and saves the editor, and Interval sets one interval through its
 * slider dialog. Toast and Toasts format scheduled toasts alike so lists compare as strings, and
 * Lists names the exercise lists on screen.
 */
using Seven.DataSource;
using Seven.Model;
using StandIn;
using Windows.Storage;
using Windows.UI.Notifications;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Seven.Tests
{
    public class ScreensTests
    {
        [Fact]
        public void CustomWorkoutIsSavedListedOfferedEditedAndDeleted()
        {
            string root = Sandbox.Run(() =>
            {
                Ui.Launch();
                Ui.Click("Full Body");
                Ui.Click("my own");
                Assert.Equal("CustomWorkoutsListPage", Ui.PageName);
                Assert.Contains("No custom workouts yet", Ui.Texts());
                // Legs gets a full twelve exercises; the next workout gets only five and a blank
                // name.
                NewWorkout("Legs", 12);
                Assert.DoesNotContain("No custom workouts yet", Ui.Texts());
                NewWorkout("  ", 5);
                // The blank name is saved as "New Workout Name", and both workouts reach the
                // CustomWorkouts file.
                string file = File.ReadAllText(Path.Combine(Phone.Run(() => ApplicationData.Current.LocalFolder.Path), "CustomWorkouts"));
                Assert.Contains("Legs", file);
                Assert.Contains("New Workout Name", file);
                Assert.Contains("Legs", Ui.Texts());
                Assert.Contains("New Workout Name", Ui.Texts());
                Phone.Back();
                Func<List<string>> offered = () => Phone.Run(() => Phone.Find<ListView>("WorkoutsListView").Items.Cast<Workout>().Where(w => w.Category == "My Own").Select(w => w.Name).ToList());
                // The picker's My Own category offers only complete workouts, so the five-exercise
                // one is left out.
                Assert.Equal(new[] { "Legs" }, offered());
                // Edit the incomplete one: rename it and add 7 exercises.
                Ui.Click("my own");
                // Index 1 is the incomplete workout; editing it adds seven more exercises (5 + 7 =
                // 12) and renames it.
                Phone.ClickItem(Phone.Find<ListView>("lstWorkouts"), Phone.Run(() => WorkoutFactory.Default.CustomWorkouts[1]));
                NewWorkout("Arms", 7, false);
                Assert.Contains("Arms", Ui.Texts());
                Phone.Back();
                Assert.Equal(new[] { "Legs", "Arms" }, offered());
                var list = Phone.Find<ListView>("WorkoutsListView");
                var legs = Phone.Run(() => list.Items.Cast<Workout>().First(w => w.Name == "Legs"));
                Phone.ClickItem(list, legs);
                // Choosing Legs in the picker makes it the selected workout.
                Assert.Equal("Legs", Phone.Run(() => Settings.Instance.SelectedWorkout.Name));
                // Delete the selected one: Full Body is selected instead.
                Ui.Click("my own");
                // Holding the item's panel opens its context menu, where Delete is chosen.
                Phone.Hold(Phone.FindAll<StackPanel>().First(p => ReferenceEquals(p.DataContext, legs)));
                Phone.Click(Phone.FindAll<MenuFlyoutItem>().First(i => i.Text == "Delete"));
                Assert.DoesNotContain("Legs", Ui.Texts());
                Assert.Equal("Full Body", Phone.Run(() => Settings.Instance.SelectedWorkout.Name));
                Phone.Back();
                Assert.Equal(new[] { "Arms" }, offered());
                Phone.ClickItem(list, Phone.Run(() => list.Items.Cast<Workout>().First(w => w.Name == "Arms")));
            });
            Sandbox.Run(() =>
            {
                Ui.Launch();
                // After the next launch only Arms is saved, with all twelve exercises, and the hub
                // shows it as the selected workout.
                Assert.Equal(new[] { "Arms:12" }, Phone.Run(() => WorkoutFactory.Default.CustomWorkouts.Select(w => w.Name + ":" + w.Exercises.Count).ToList()));
                Assert.Contains("Arms", Ui.Texts());
            }, root);
        }

        [Fact]
        public void CustomWorkoutKeepsTwelveAndSelectionFollowsEditAndDelete()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Ui.Click("Full Body");
                Ui.Click("my own");
                NewWorkout("Other", 12);
                Phone.Click(Phone.Find<AppBarButton>("btnAdd"));
                // A new workout shows only the exercise picker, and it has no Change exercises
                // button.
                Assert.Equal("lstExercises", Lists());
                Assert.Throws<InvalidOperationException>(() => Ui.Button("Change exercises"));
                var exercises = Phone.Find<ListView>("lstExercises");
                // Selecting thirteen exercises leaves twelve selected, because the editor refuses
                // the thirteenth.
                foreach (var e in Phone.Run(() => exercises.Items.Take(13).ToList()))
                    Phone.Select(exercises, e);
                Assert.Equal(12, Phone.Run(() => exercises.SelectedItems.Count));
                Assert.Equal("12/12", Phone.Find<TextBlock>("lblCount").Text);
                // The count 0 adds no exercises; it only names and saves the twelve already
                // picked.
                NewWorkout("Twelve", 0, false);
                Phone.Back();
                var twelve = Phone.Run(() => WorkoutFactory.Default.CustomWorkouts.Single(w => w.Name == "Twelve"));
                Phone.ClickItem(Phone.Find<ListView>("WorkoutsListView"), twelve);
                // Deleting another workout keeps the selection.
                Ui.Click("my own");
                Phone.Hold(Phone.FindAll<StackPanel>().First(p => p.DataContext is Workout && ((Workout)p.DataContext).Name == "Other"));
                Phone.Click(Phone.FindAll<MenuFlyoutItem>().First(i => i.Text == "Delete"));
                Assert.Equal("Twelve", Phone.Run(() => Settings.Instance.SelectedWorkout.Name));
                // Editing the selected workout down to 11 exercises selects Full Body.
                Phone.ClickItem(Phone.Find<ListView>("lstWorkouts"), twelve);
                // Opening a saved workout first shows its complete twelve-exercise list, not the
                // picker.
                Assert.Equal("lstCompleteWorkoutExercises", Lists());
                Assert.Equal(12, Phone.Run(() => Phone.Find<ListView>("lstCompleteWorkoutExercises").Items.Count));
                Ui.Click("Change exercises");
                Assert.Equal("lstExercises", Lists());
                Phone.Click(Phone.Find<AppBarToggleButton>("btnReorder"));
                Assert.Equal("lstReorderExercises", Lists());
                // The reorder toggle swaps the picker for a list with reordering enabled, and
                // toggling again brings the picker back.
                Assert.Equal(ListViewReorderMode.Enabled, Phone.Find<ListView>("lstReorderExercises").ReorderMode);
                Phone.Click(Phone.Find<AppBarToggleButton>("btnReorder"));
                exercises = Phone.Find<ListView>("lstExercises");
                // Selecting an already selected item clears it, so eleven exercises remain.
                Phone.Select(exercises, Phone.Run(() => exercises.SelectedItems[0]));
                Phone.Click(Phone.Find<AppBarButton>("btnSave"));
                Assert.Equal("Full Body", Phone.Run(() => Settings.Instance.SelectedWorkout.Name));
                // Saving the selected workout with fewer than twelve exercises makes it invalid,
                // and Full Body is selected instead.
                Assert.DoesNotContain(twelve, Phone.Run(() => WorkoutFactory.Default.ValidCustomWorkouts.ToList()));
            });
        }

        [Fact]
        public void CalendarShowsChallengeMonthsAndCircuitsOfTheDay()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Phone.Click(Phone.Find<AppBarButton>("btnShowCalendar"));
                Ui.Until(() => Phone.FindAll<WPControls.Calendar>().Count > 0);
                // With no challenge, the calendar shows this month and the next one.
                Assert.Equal(new[] { DateTime.Today.Month, DateTime.Today.AddMonths(1).Month }, Phone.FindAll<WPControls.Calendar>().Select(c => c.SelectedMonth));
                Phone.Back();
                // A challenge started two months ago, with a two-circuit workout now, makes the
                // calendar cover three months.
                Phone.Run(() => User.Default.StartNewChallenge(DateTime.Today.AddMonths(-2)).AddEvent(Seven.Challenge.EventType.Workout, DateTime.Now, 2));
                Phone.Click(Phone.Find<AppBarButton>("btnRecordWorkout"));
                // With a challenge running, recording an outside workout only asks for
                // confirmation.
                Phone.Answer("OK");
                Phone.Click(Phone.Find<AppBarButton>("btnShowCalendar"));
                Assert.Equal("ChallengeCalendarPage", Ui.PageName);
                Ui.Until(() => Phone.FindAll<WPControls.Calendar>().Count > 0);
                var calendars = Phone.FindAll<WPControls.Calendar>();
                Assert.Equal(3, calendars.Count);
                Assert.Equal(DateTime.Today.Month, calendars.Last().SelectedMonth);
                Phone.Run(() => calendars.Last().SelectedDate = DateTime.Today);
                // The calendar's last month is the current month; selecting today still reads 2
                // CIRCUITS after the zero-circuit outside workout is recorded.
                Assert.Equal("2 CIRCUITS", Phone.Find<TextBlock>("lblCircuitsCount").Text);
                Ui.Click("Info");
                Assert.StartsWith("Calendar | The calendar shows the days you worked out.", Ui.Shown("dialog").Last());
            });
        }

        [Fact]
        public void SettingsStoreSwitchesIntervalsAndSound()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Ui.Click("1 CIRCUIT");
                Phone.Back();
                Phone.Click(Phone.Find<AppBarButton>("btnShowSettings"));
                Phone.Toggle(Phone.Find<ToggleSwitch>("btnRandomize"), true);
                Phone.Toggle(Phone.Find<ToggleSwitch>("btnVibrate"), false);
                Assert.True(Phone.Run(() => Settings.Instance.Randomize));
                Assert.False(Phone.Run(() => Settings.Instance.Vibrate));
                Phone.Click(Phone.Find<Button>("btnIntervals"));
                Interval("btnExerciseTime", 45);
                Interval("btnRestTime", 15);
                // The interval dialogs store their values in Settings as soon as DONE is pressed.
                Assert.Equal(new[] { 45, 15 }, Phone.Run(() => new[] { Settings.Instance.ExerciseInterval, Settings.Instance.RestInterval }));
                Assert.Contains("45 Sec.", Ui.Texts());
                Phone.Back();
                Phone.Back();
                Ui.Click("1 CIRCUIT");
                Assert.Contains("11 minutes 45 seconds", Ui.Texts()); // 12 x 45 s + 11 x 15 s
                Phone.Back();
                Phone.Click(Phone.Find<AppBarButton>("btnShowSettings"));
                Phone.Click(Phone.Find<Button>("btnIntervals"));
                Ui.Click("Reset");
                // Reset brings the defaults back: 30 seconds of exercise and 10 of rest.
                Assert.Equal(new[] { 30, 10 }, Phone.Run(() => new[] { Settings.Instance.ExerciseInterval, Settings.Instance.RestInterval }));
                Phone.Back();
                Phone.Click(Phone.Find<Button>("btnSounds"));
                Phone.Toggle(Phone.Find<ToggleSwitch>("btnInstructorSound"), false);
                Assert.False(Phone.Run(() => Settings.Instance.InstructorSound));
                Phone.Back();
                Phone.Back();
                Phone.Click(Phone.FindAll<Button>().First(b => b.Content is Windows.UI.Xaml.Controls.Image));
                Assert.Equal("WorkoutSessionPage", Ui.PageName);
                Ui.Until(() => App.Locator.WorkoutSessionViewModel.IsStarting);
                // Advancing 40 seconds takes the session past its first step.
                Phone.Advance(TimeSpan.FromSeconds(40));
                var session = App.Locator.WorkoutSessionViewModel;
                Assert.True(Phone.Run(() => session.Started && session.CurrentStep != session.SessionSteps[0]));
                // With the instructor sound off, the session plays no sound.
                Assert.Null(Phone.Run(() => session.CurrentSoundSource));
            });
        }

        [Fact]
        public void IntervalCancelKeepsValueAndInstructorSoundRequestsCue()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Phone.Click(Phone.Find<AppBarButton>("btnShowSettings"));
                Phone.Click(Phone.Find<Button>("btnIntervals"));
                Phone.Click(Phone.Find<Button>("btnExerciseTime"));
                Phone.Run(() => Phone.FindAll<Slider>().Single().Value = 60);
                // Cancelling the dialog drops the slider's 60 and keeps the stored 30.
                Phone.Answer("CANCEL");
                Assert.Equal(30, Phone.Run(() => Settings.Instance.ExerciseInterval));
                Assert.Contains("30 Sec.", Ui.Texts());
                Phone.Back();
                Phone.Back();
                Phone.Click(Phone.FindAll<Button>().First(b => b.Content is Windows.UI.Xaml.Controls.Image));
                Ui.Until(() => App.Locator.WorkoutSessionViewModel.IsStarting);
                Phone.Advance(TimeSpan.FromSeconds(10));
                // Instructor sound is on by default, so ten seconds into the start a cue from the
                // app's audio assets is requested.
                Assert.StartsWith("Assets/Audio/", Phone.Run(() => App.Locator.WorkoutSessionViewModel.CurrentSoundSource));
            });
        }

        private static void Interval(string button, int seconds)
        {
            Phone.Click(Phone.Find<Button>(button));
            // The interval dialog holds a single Slider, whose value becomes the interval when
            // DONE is pressed.
            Phone.Run(() => Phone.FindAll<Slider>().Single().Value = seconds);
            Phone.Answer("DONE");
        }

        [Fact]
        public void EverydayReminderSchedulesOneToastPerHeartAndLostAHeartToastsAndTiles()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                // Started two days ago without a workout yesterday: one heart lost, two left, day 3.
                Phone.Run(() => { User.Default.StartNewChallenge(DateTime.Today.AddDays(-2)).UpdateCurrentProgress(false); });
                Phone.Click(Phone.Find<AppBarButton>("btnShowSettings"));
                Phone.Click(Phone.Find<Button>("btnRemindersSettings"));
                Phone.Run(() => Phone.Find<TimePicker>("everydayReminderTimePicker").Time = TimeSpan.FromHours(8));
                Phone.Toggle(Phone.Find<ToggleSwitch>("btnEveydayReminder"), true);
                Phone.Back();
                string text = Phone.Run(() => Settings.Instance.EverydayReminderText);
                // Two hearts left give two everyday reminders at 8:00, tomorrow and the day after,
                // both with the settings' reminder text.
                Assert.Equal(new[] { Toast(1, 8, text), Toast(2, 8, text) }, Toasts("SevenEdayRmd"));
                // Lost-a-heart toasts are scheduled at 10:00 for the days the next two hearts
                // would go.
                Assert.Equal(new[] { Toast(2, 10, "You lost another heart. Work out today, only one is left!"), Toast(3, 10, "You lost your last heart. Revive your challenge and get moving!") }, Toasts("SevenLAHrtRmd"));
                var tiles = Phone.Run(() => new TileUpdater().GetScheduledTileNotifications().Select(t => t.Id + "@" + (t.DeliveryTime.Date - DateTime.Today).Days + ": "
                    + t.Content.GetElementsByTagName("binding")[0].InnerText).ToList());
                // Tiles are compared by id, days from today and binding text, sorted ordinally so
                // their scheduling order does not matter.
                Assert.Equal(new[] { "CHD12@1: 4", "CHD1@1: 4", "CHD22@2: 5", "CHD2@2: 5", "LSH2Tile2@2: 5DayYou lost another heart. Work out today, only one is left!",
                    "LSH2Tile2@2: You lost another heart. Work out today, only one is left!", "LSH2Tile3@3: 6DayYou lost your last heart. Revive your challenge and get moving!",
                    "LSH2Tile3@3: You lost your last heart. Revive your challenge and get moving!" }, tiles.OrderBy(t => t, StringComparer.Ordinal));
                // Both lost-a-heart tiles of a day expire at the end of that day.
                Assert.All(Phone.Run(() => new TileUpdater().GetScheduledTileNotifications().Where(t => t.Id.StartsWith("LSH")).ToList()),
                    t => Assert.Equal(t.DeliveryTime.Date + new TimeSpan(23, 59, 59), t.ExpirationTime.Value.DateTime));
                Phone.Click(Phone.Find<Button>("btnRemindersSettings"));
                Phone.Toggle(Phone.Find<ToggleSwitch>("btnEveydayReminder"), false);
                Phone.Back();
                // Turning the everyday reminder off removes only its toasts; the two lost-a-heart
                // toasts remain.
                Assert.Empty(Toasts("SevenEdayRmd"));
                Assert.Equal(2, Toasts("SevenLAHrtRmd").Count);
            });
        }

        [Fact]
        public void AboutSharesAndLaunchesItsLinks()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Phone.Click(Phone.FindAll<AppBarButton>().First(b => b.Label == "about"));
                foreach (var label in new[] { "Share", "Rate us", "Like us on Facebook", "Follow us on Twitter" })
                    Ui.Click(label);
                // Share composes one email with an empty recipient and subject whose body carries
                // the app's page address; the other three labels open URIs in click order.
                Assert.Equal(new[] { " |  | " + Environment.NewLine + "http://www.sample-studio.example/seven.php" }, Ui.Shown("email"));
                Assert.Equal(new[] { "ms-windows-store:reviewapp?appid=00000000-0000-0000-0000-000000000000", "https://www.facebook.com/SampleStudio", "https://twitter.com/SampleStudio" }, Ui.Shown("uri"));
            });
        }

        [Fact]
        public void SupportShowsFaqMailsAndResetsTheChallenge()
        {
            string root = Sandbox.Run(() =>
            {
                Ui.Launch();
                Phone.Run(() => { User.Default.StartNewChallenge(DateTime.Today); User.Default.Save(); });
                Phone.Click(Phone.FindAll<AppBarButton>().First(b => b.Label == "support"));
                var list = Phone.Find<ListView>("lstSupportItems");
                Ui.Until(() => list.Items.Count > 0);
                var questions = Phone.Run(() => list.Items.Cast<SupportItem>().Select(q => q.Question).ToList());
                // The support list loads on its own, so the wait comes first; it holds five
                // questions in a fixed order.
                Assert.Equal(5, questions.Count);
                Assert.Equal("How do I start a workout?", questions[0]);
                Assert.Contains("Can I make my own workout?", Ui.Texts());
                Phone.Select(list, Phone.Run(() => list.Items[0]));
                Assert.Equal("SupportDetailsPage", Ui.PageName);
                var texts = Ui.Texts();
                Assert.Equal("1 of 5", texts[0]);
                // The details page shows the item's place as "1 of 5", and its answer text keeps
                // blank lines between paragraphs.
                Assert.StartsWith("On the main screen pick a workout", texts[2]);
                Assert.Contains(Environment.NewLine + Environment.NewLine + "Each circuit is", texts[2]);
                Phone.Back();
                Ui.Click("Request help");
                Ui.Click("Suggestions");
                string body = "Seven for Windows Phone" + Environment.NewLine + "Version " + Phone.Run(() => Settings.Instance.Version);
                // Each button mails its own support address with its subject; both bodies give the
                // app name and the version from Settings.
                Assert.Equal(new[] { "support+7m_h@support.example | I need help | " + body, "support+7m_s@support.example | Suggestions | " + body }, Ui.Shown("email"));
                Ui.Click("Reset all workouts");
                Assert.Equal("RESET ALL WORKOUTS | All your workouts and challenge progress will be deleted. Do you want to continue? | [CANCEL] [RESET]", Ui.Shown("dialog").Last());
                // Cancelling the reset keeps the challenge, while RESET deletes it, and the next
                // launch still has none.
                Phone.Answer("CANCEL");
                Assert.NotNull(Phone.Run(() => User.Default.CurrentChallenge));
                Ui.Click("Reset all workouts");
                Phone.Answer("RESET");
                Assert.Null(Phone.Run(() => User.Default.CurrentChallenge));
            });
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Assert.Null(Phone.Run(() => User.Default.CurrentChallenge));
            }, root);
        }

        private static string Toast(int days, int hour, string text)
        {
            // Built with the default DateTime formatting, the same formatting Toasts uses, so the
            // two compare as plain strings.
            return DateTime.Today.AddDays(days).AddHours(hour) + " " + text;
        }

        private static List<string> Toasts(string id)
        {
            // Keeps the scheduled toasts whose id starts with the prefix, ordered by id, as
            // "delivery time text" with the first text element of each.
            return Phone.Run(() => new ToastNotifier().GetScheduledToastNotifications().Where(t => t.Id.StartsWith(id)).OrderBy(t => t.Id)
                .Select(t => t.DeliveryTime.DateTime + " " + t.Content.GetElementsByTagName("text")[0].InnerText).ToList());
        }

        // The exercise lists the editor shows.
        private static string Lists()
        {
            // The editor's mode shows in which exercise lists exist, for example "lstExercises"
            // while picking or "lstReorderExercises" while reordering.
            return string.Join(" ", Phone.FindAll<ListView>().Select(l => l.Name));
        }

        private static void NewWorkout(string name, int count, bool add = true)
        {
            if (add) Phone.Click(Phone.Find<AppBarButton>("btnAdd"));
            var exercises = Phone.Find<ListView>("lstExercises");
            // Only exercises not yet selected are taken, so editing adds count new ones to the
            // current selection; add is false when the editor is already open.
            foreach (var e in Phone.Run(() => exercises.Items.Except(exercises.SelectedItems).Take(count).ToList()))
                Phone.Select(exercises, e);
            Phone.Type(Phone.Find<TextBox>("txtName"), name);
            Phone.Click(Phone.Find<AppBarButton>("btnSave"));
        }
    }
}
