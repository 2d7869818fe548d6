/*
 * UI tests that pick workouts, circuit counts, instructors, voice-over languages and learn
 * exercises on the hub, and check that each choice lands in Settings. Several tests run two
 * Sandbox sessions, handing the root returned by the first to the second, so the second launch
 * proves the choice is read back and shown as selected. Every read of a control or view-model item
 * goes through Phone.Run, and UI input goes through Ui or Phone.
 */
using Seven.Model;
using StandIn;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Seven.Tests
{
    public class SelectionTests
    {
        [Fact]
        public void SessionWorkoutPicksOneAndKeepsIt()
        {
            // The first session picks the workout and returns the root that the second session
            // reuses.
            string root = Sandbox.Run(() =>
            {
                Ui.Launch();
                Ui.Click("Full Body");
                Assert.Equal("SessionWorkoutsSelectorPage", Ui.PageName);
                var list = Phone.Find<ListView>("WorkoutsListView");
                // Item finds the Workout by name among the list's items, and clicking it both
                // stores the choice and leaves the selector page.
                Phone.ClickItem(list, Item(list, "Random"));
                Assert.Equal("Random", Phone.Run(() => Settings.Instance.SelectedWorkout.Name));
                Phone.Back();
                Assert.Equal("HubPage", Ui.PageName);
                // After going back, the hub's visible texts show the chosen name, so the hub
                // reflects the new setting.
                Assert.Contains("Random", Ui.Texts());
            });
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Ui.Click("Random");
                // Opening the selector again in a fresh launch must preselect the stored workout.
                Assert.Equal("Random", Phone.Run(() => ((Workout)Phone.Find<ListView>("WorkoutsListView").SelectedItem).Name));
            }, root);
        }

        [Fact]
        public void CircuitsPickThreeAndKeepIt()
        {
            string root = Sandbox.Run(() =>
            {
                Ui.Launch();
                Ui.Click("1 CIRCUIT");
                Assert.Equal("CircuitsSelectorPage", Ui.PageName);
                // The selector already shows the total duration for the current single circuit
                // before anything is picked.
                Assert.Contains("23 minutes 50 seconds", Ui.Texts());
                var list = Phone.FindAll<ListView>().Single();
                // The circuit choices are Circuits items, and the one with Count 3 is picked by
                // value rather than by position.
                Phone.Select(list, Phone.Run(() => list.Items.OfType<Circuits>().Single(c => c.Count == 3)));
                Assert.Equal(3, Phone.Run(() => Settings.Instance.CircuitsCount));
                Phone.Back();
                // The hub label changes from "1 CIRCUIT" to the plural form once three are chosen.
                Assert.Contains("3 CIRCUITS", Ui.Texts());
            });
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Ui.Click("3 CIRCUITS");
                Assert.Equal(3, Phone.Run(() => ((Circuits)Phone.FindAll<ListView>().Single().SelectedItem).Count));
            }, root);
        }

        [Fact]
        public void InstructorPicksAlliAndVoiceOverLanguage()
        {
            string root = Sandbox.Run(() =>
            {
                Ui.Launch();
                Ui.Click("VOICE OVER");
                Assert.Equal("InstructorsPage", Ui.PageName);
                Ui.Click("Alli Simpson");
                Assert.Equal("Alli Simpson", Phone.Run(() => Settings.Instance.Instructor.Name));
                Phone.Back();
                // The hub shows the instructor's name in upper case, and that label is then
                // clicked to reopen the instructor page.
                Assert.Contains("ALLI SIMPSON", Ui.Texts());
                Ui.Click("ALLI SIMPSON");
                Ui.Click("Voice over");
                Assert.Equal("VoiceOverLanguageSelectionPage", Ui.PageName);
                Phone.Select(Phone.Find<ListView>("lstLanguages"), "German");
                Assert.Equal("German", Phone.Run(() => Settings.Instance.VoiceOverLanguage));
                // Changing the language must leave the instructor's Id at 0.
                Assert.Equal(0, Phone.Run(() => Settings.Instance.Instructor.Id));
                // Picking a language also points the page's MediaPlayer at that language's start
                // clip, so the choice can be heard.
                Assert.EndsWith("German/start_de.mp3", Phone.Run(() => Phone.Find<MediaElement>("MediaPlayer").Source.ToString()));
                Phone.Back();
                // Two Backs are needed, from the language page and then from the instructor page,
                // to return to the hub.
                Phone.Back();
                Assert.Contains("VOICE OVER", Ui.Texts());
            });
            Sandbox.Run(() =>
            {
                Ui.Launch();
                Ui.Click("VOICE OVER");
                Ui.Click("Voice over");
                Assert.Equal("German", Phone.Run(() => Phone.Find<ListView>("lstLanguages").SelectedItem));
            }, root);
        }

        [Fact]
        public void LearnOpensExercisesAndDetailsAndAsksStoreForLocked()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                // The learn list is found as the first ListView holding any Workout, not by name.
                var learn = Phone.Run(() => Phone.FindAll<ListView>().First(l => l.Items.OfType<Workout>().Any()));
                Phone.Select(learn, Item(learn, "Full Body"));
                Assert.Equal("LearnWorkoutExercisesListPage", Ui.PageName);
                var grid = Phone.Find<GridView>("ExercisesList");
                // Full Body lists 12 exercises, and the third one (index 2) is opened.
                Assert.Equal(12, Phone.Run(() => grid.Items.Count));
                var exercise = Phone.Run(() => (Exercise)grid.Items[2]);
                Phone.Select(grid, exercise);
                Assert.Equal("LearnWorkoutExercisesDetailsPage", Ui.PageName);
                // The details FlipView opens at the same zero-based index, while the caption
                // counts from one, so index 2 shows "Exercise 3 of 12".
                Assert.Equal(2, Phone.Run(() => Phone.Find<FlipView>("ContentRoot").SelectedIndex));
                var texts = Ui.Texts();
                Assert.Contains(exercise.Name, texts);
                Assert.Contains(exercise.Description, texts);
                Assert.Contains("Exercise 3 of 12", texts);
                Phone.Back();
                Assert.Equal("LearnWorkoutExercisesListPage", Ui.PageName);
                // Reopening the same exercise after Back checks that the list page still responds
                // to selection.
                Phone.Select(Phone.Find<GridView>("ExercisesList"), exercise);
                Assert.Equal("LearnWorkoutExercisesDetailsPage", Ui.PageName);
                Phone.Back();
                Phone.Back();
                Assert.Equal("HubPage", Ui.PageName);
                // The learn list is looked up again after returning to the hub rather than reusing
                // the earlier reference.
                learn = Phone.Run(() => Phone.FindAll<ListView>().First(l => l.Items.OfType<Workout>().Any()));
                var cardio = Item(learn, "Cardio");
                Phone.Select(learn, cardio);
                // Selecting the locked Cardio twice must ask the store twice, each time reporting
                // NotPurchased, without leaving the hub or unlocking the workout.
                Phone.Select(learn, cardio);
                Assert.Equal(new[] { "S_Cardio: NotPurchased", "S_Cardio: NotPurchased" }, Ui.Shown("purchase"));
                Assert.Equal("HubPage", Ui.PageName);
                Assert.True(Phone.Run(() => cardio.IsLocked));
            });
        }

        [Fact]
        public void HubAppBarCommandsNavigate()
        {
            Sandbox.Run(() =>
            {
                Ui.Launch();
                // Each app bar label is paired with the page it should open, and Back must return
                // to the hub before the next one is tried.
                foreach (var (label, page) in new[] { ("Calendar", "ChallengeCalendarPage"), ("settings", "SettingsPage"), ("about", "AboutPage"), ("support", "SupportPage") })
                {
                    Phone.Click(Phone.Run(() => Phone.FindAll<AppBarButton>().First(b => b.Label == label)));
                    Assert.Equal(page, Ui.PageName);
                    Phone.Back();
                    Assert.Equal("HubPage", Ui.PageName);
                }
            });
        }

        /// <summary>
        /// Returns the first Workout in the list with an exactly matching name, and throws if none
        /// matches, because First is used.
        /// </summary>
        private static Workout Item(ListViewBase list, string name)
        {
            return Phone.Run(() => list.Items.OfType<Workout>().First(w => w.Name == name));
        }
    }
}
