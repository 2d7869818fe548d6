/*
 * Drives whole workout sessions through the UI on a controllable clock and checks the timing, the
 * sounds, the vibrations, the navigation and what is recorded when a session ends or is left.
 * Start sets the settings, opens the session page and subscribes to the view model so that each
 * requested sound path is appended to the shared sounds list. RunUntil then moves time forward,
 * jumping the clock over countdowns and running steps but sleeping in real time when nothing is
 * counting down. SkipTo uses taps and the Next button to reach a chosen step. With an 11 s
 * exercise and a 5 s rest, one circuit of 12 exercises is 23 steps (indices 0 to 22), index 23 is
 * the rest between circuits, and a second circuit runs from 24 to 46.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Seven.Challenge;
using Seven.Model;
using Seven.ViewModel;
using Seven.Views.UIComponents;
using Seven.WorkoutSessionInfo;
using StandIn;
using Windows.Storage;
using Windows.UI.Notifications;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Seven.Tests
{
    public class SessionTests
    {
        /// <summary>
        /// Holds every CurrentSoundSource value in the order it was set. Start replaces it with a
        /// new list, so each test sees only its own session.
        /// </summary>
        private static List<string> sounds;

        // Hub -> start (Full Body, short intervals, Vibrate on); records the sound paths the session asks for.
        private static WorkoutSessionViewModel Start(int circuits, bool randomize = false, bool sound = true)
        {
            Ui.Launch();
            Phone.Run(() =>
            {
                var s = Settings.Instance;
                // These values give the 11 s exercise steps and 5 s rest steps that the assertions
                // below count on.
                s.ExerciseInterval = 11; s.RestInterval = 5; s.CircuitsCount = circuits; s.Randomize = randomize; s.Vibrate = true; s.InstructorSound = sound;
            });
            // The start control is found as the first Button whose content is an Image.
            Phone.Click(Phone.Run(() => Phone.FindAll<Button>().First(b => b.Content is Image)));
            Assert.Equal("WorkoutSessionPage", Ui.PageName);
            var vm = Phone.Run(() => App.Locator.WorkoutSessionViewModel);
            sounds = new List<string>();
            // The handler is attached before the countdown runs, so the first sound of the session
            // is captured.
            Phone.Run(() => vm.PropertyChanged += (o, e) => { if (e.PropertyName == "CurrentSoundSource") sounds.Add(vm.CurrentSoundSource); });
            // Returns once the countdown has begun, leaving its pace to the caller.
            RunUntil(vm, () => vm.IsStarting);
            return vm;
        }

        // Advances the clock while the countdown or a step runs; waits in real time while the app waits on a sound or delay.
        private static void RunUntil(WorkoutSessionViewModel vm, Func<bool> done)
        {
            // The limit is 120 s of real time, not clock time, so a session that stalls fails at
            // the assertion below instead of hanging.
            for (var limit = DateTime.Now.AddSeconds(120); DateTime.Now < limit;)
            {
                // The value is -1 when done, 1 s while the start countdown runs, the remaining
                // seconds of a running step, and otherwise 0. For example, a running step with 8 s
                // left is skipped over in one 8 s advance.
                int run = Phone.Run(() => done() ? -1 : vm.IsStarting ? 1 : vm.CurrentStep.IsRunning ? vm.CurrentStep.RemainingSeconds : 0);
                if (run < 0) return;
                // A value of 0 means the app is waiting on a sound or a delay that the test clock
                // does not drive, so a short real sleep lets it continue.
                if (run > 0) Phone.Advance(TimeSpan.FromSeconds(run)); else Thread.Sleep(20);
            }
            Assert.True(Phone.Run(done));
        }

        private static void Tap()
        {
            // A tap on ContentRoot toggles between pause and resume, so taps must come in pairs to
            // leave the step running.
            Phone.Tap(Phone.Find<ListView>("ContentRoot"));
        }

        // Pauses the running step, moves with Next to the step at index and resumes it there.
        private static void SkipTo(WorkoutSessionViewModel vm, int index)
        {
            RunUntil(vm, () => vm.CurrentStep.IsRunning);
            // The first tap pauses the step, because Next is only enabled while paused.
            Tap();
            while (Phone.Run(() => vm.CurrentStepIndex) < index) Phone.Click(Phone.Find<Button>("btnNext"));
            // The second tap resumes the target step, which restarts its timer from that moment.
            Tap();
        }

        [Fact]
        public void FullSessionRunsEveryStepByItselfAndRecordsTheWorkout()
        {
            Sandbox.Run(() =>
            {
                var vm = Start(1);
                // At 1.1 s into the countdown the first visible count is 3.
                Phone.Advance(TimeSpan.FromSeconds(1.1));
                Assert.Contains("Starting in 3", Ui.Texts());
                var zeros = new List<int>();
                // Each step reports its index when its RemainingSeconds reaches 0, which records
                // the order in which steps finish.
                Phone.Run(() => { foreach (var s in vm.SessionSteps) s.PropertyChanged += (o, e) => { if (e.PropertyName == "RemainingSeconds" && s.RemainingSeconds == 0) zeros.Add(vm.SessionSteps.IndexOf(s)); }; });
                // One circuit of the 12 exercises has 11 rests between them, making 23 steps.
                Assert.Equal(new[] { 12, 11 }, Phone.Run(() => new[] { vm.SessionSteps.Count(s => s.IsExerciseStep), vm.SessionSteps.Count(s => s.IsRestStep) }));
                // No tile is scheduled before the workout finishes.
                Assert.Empty(Phone.Run(() => TileUpdateManager.CreateTileUpdaterForApplication().GetScheduledTileNotifications()));

                RunUntil(vm, () => vm.IsCompleted);

                // Indices 0 to 22 in order means every step counted down to zero by itself,
                // exactly once, with no skip or repeat.
                Assert.Equal(Enumerable.Range(0, 23), zeros);
                Assert.Contains("WORKOUT", Ui.Texts());
                Phone.Run(() =>
                {
                    var e = User.Default.CurrentChallenge.Events.Single();
                    Assert.Equal((EventType.Workout, DateTime.Today, 1), (e.Type, e.Date.Date, e.CircuitsCount));
                    // The finished circuit count is also written into the UserProfile file in the
                    // app's local folder.
                    Assert.Contains("\"CircuitsCount\":1", File.ReadAllText(Path.Combine(ApplicationData.Current.LocalFolder.Path, "UserProfile")));
                    // Finishing schedules a tile notification whose Id starts with "CHD".
                    Assert.Contains(TileUpdateManager.CreateTileUpdaterForApplication().GetScheduledTileNotifications(), t => t.Id.StartsWith("CHD"));
                });
                // The finish cue comes 1.5 s after the last step, the switch side voice 1 s after the whistle.
                const string voice = "Assets/Audio/Voice Over/English/";
                Ui.Until(() => new HashSet<string> { voice + "start.mp3", voice + "time1.mp3", voice + "voice2.mp3", voice + "switchSide.mp3", voice + "finish.mp3" }.IsSubsetOf(sounds));
                var vibrations = Ui.Shown("vibrate");
                // Each long whistle is matched by a 1000 vibration and each short whistle by a
                // 300, so vibration follows the whistles one for one.
                Assert.Equal(sounds.Count(s => s.EndsWith("whistleLong.wav")), vibrations.Count(v => v == "1000"));
                Assert.Equal(sounds.Count(s => s.EndsWith("whistleShort.wav")), vibrations.Count(v => v == "300"));
                Assert.True(vibrations.Count >= 24);
            });
        }

        [Fact]
        public void TapPausesAndResumesAndNextPreviousMoveOneStepWithinTheCircuit()
        {
            Sandbox.Run(() =>
            {
                var vm = Start(2);
                RunUntil(vm, () => vm.CurrentStep.IsRunning);
                // Repeat and Share stay disabled while the session runs.
                Assert.False(Ui.Button("Repeat").IsEnabled);
                Assert.False(Ui.Button("Share").IsEnabled);
                Tap();
                Phone.Advance(TimeSpan.FromSeconds(3));
                // While paused, 3 s of clock time leave the step at its full 11 s.
                Assert.Equal((TimerState.Paused, 11), Phone.Run(() => (vm.CurrentStep.State, vm.CurrentStep.RemainingSeconds)));
                // Previous is disabled on the first step.
                Assert.False(Phone.Find<Button>("btnPrevious").IsEnabled);
                Tap();
                Phone.Advance(TimeSpan.FromSeconds(3));
                // Once resumed, the same 3 s bring it from 11 to 8.
                Assert.Equal((TimerState.Started, 8), Phone.Run(() => (vm.CurrentStep.State, vm.CurrentStep.RemainingSeconds)));
                // Next is disabled while a step is running.
                Assert.False(Phone.Find<Button>("btnNext").IsEnabled);

                Tap();
                Phone.Click(Phone.Find<Button>("btnNext"));
                // Next moves one step to the 5 s rest and leaves it paused at its full length.
                Assert.Equal((1, TimerState.Paused, 5), Phone.Run(() => (vm.CurrentStepIndex, vm.CurrentStep.State, vm.CurrentStep.RemainingSeconds)));
                Tap();
                Phone.Advance(TimeSpan.FromSeconds(1));
                Ui.Click("Details");
                Phone.Advance(TimeSpan.FromSeconds(2));
                // After 1 s of running the rest has 4 s left. Opening Details pauses it, so 2 more
                // seconds change nothing.
                Assert.Equal((TimerState.Paused, 4), Phone.Run(() => (vm.CurrentStep.State, vm.CurrentStep.RemainingSeconds)));
                var next = Phone.Run(() => ((WorkoutSessionExerciseStep)vm.SessionSteps[2]).Exercise);
                // Details during a rest shows the description of the exercise at step 2, the one
                // that follows.
                Assert.Contains(next.Description, Ui.Texts());
                Ui.Click("Details");
                Assert.DoesNotContain(next.Description, Ui.Texts());
                // Closing Details does not resume the step.
                Assert.Equal(TimerState.Paused, Phone.Run(() => vm.CurrentStep.State));
                Phone.Click(Phone.Find<Button>("btnPrevious"));
                // Previous returns to step 0 and resets it to its full 11 s, still paused.
                Assert.Equal((0, TimerState.Paused, 11), Phone.Run(() => (vm.CurrentStepIndex, vm.CurrentStep.State, vm.CurrentStep.RemainingSeconds)));
                for (int i = 0; i < 25; i++) Phone.Click(Phone.Find<Button>("btnNext"));
                // Twenty-five presses of Next stop at 22, the last exercise of the first circuit.
                Assert.Equal((22, false), Phone.Run(() => (vm.CurrentStepIndex, Phone.Find<Button>("btnNext").IsEnabled)));
                // The step after index 22 is the rest between circuits, so Next never crosses into
                // it.
                Assert.True(Phone.Run(() => vm.SessionSteps[23].IsInterCircuitRestStep));
            });
        }

        [Fact]
        public void BackAfterOneOfTwoCircuitsRecordsOneCircuitAndBeforeNone()
        {
            string root = Sandbox.Run(() =>
            {
                var vm = Start(2, sound: false);
                // Sound is off, so RunUntil never has to wait for voice clips between steps.
                SkipTo(vm, 22);
                // Leaving during the rest between circuits counts the first circuit as done.
                RunUntil(vm, () => vm.CurrentStep.IsInterCircuitRestStep);
                Phone.Back();
                Assert.Equal("HubPage", Ui.PageName);
            });
            Sandbox.Run(() =>
            {
                Ui.Launch();
                // The fresh launch on the same root loads exactly one event, which shows the
                // record was saved.
                var e = Phone.Run(() => User.Default.CurrentChallenge.Events.Single());
                Assert.Equal((EventType.Workout, DateTime.Today, 1), (e.Type, e.Date.Date, e.CircuitsCount));
            }, root);
            Sandbox.Run(() =>
            {
                var vm = Start(2, sound: false);
                SkipTo(vm, 22);
                // Five seconds into the 11 s last exercise, the first circuit is still unfinished.
                Phone.Advance(TimeSpan.FromSeconds(5));
                Phone.Back();
                Assert.Equal("HubPage", Ui.PageName);
                // Nothing is recorded. CurrentChallenge may be null here, so a missing challenge
                // is read as an empty event list.
                Assert.Empty(Phone.Run(() => User.Default.CurrentChallenge?.Events ?? new List<ChallengeEvent>()));
            });
        }

        [Fact]
        public void SwitchSidesExercisePausesAtHalfTimeWithTheCue()
        {
            Sandbox.Run(() =>
            {
                var vm = Start(1);
                // Exactly one step in the session is marked as needing a switch of sides.
                int side = Phone.Run(() => vm.SessionSteps.IndexOf(vm.SessionSteps.Single(s => s.IsSwitchSideRequired)));
                SkipTo(vm, side);
                // The exercise timer ticks every 964 ms from the resuming tap: 6 ticks bring it to half time.
                Phone.Advance(TimeSpan.FromMilliseconds(6 * 964 + 1));
                Ui.Until(() => sounds.Last() == "Assets/Audio/Voice Over/English/switchSide.mp3");
                // Six ticks bring the 11 s step to 5, and the short whistle is followed by the
                // switch side voice.
                Assert.Equal(5, Phone.Run(() => vm.CurrentStep.RemainingSeconds));
                Assert.Equal(new[] { "Assets/Audio/General/whistleShort.wav", "Assets/Audio/Voice Over/English/switchSide.mp3" }, Phone.Run(() => sounds.Skip(sounds.Count - 2)));
                Phone.Advance(TimeSpan.FromMilliseconds(970));
                // The count holds at 5 past the usual 964 ms tick, since 970 ms later it still
                // reads 5 and is still Started.
                Assert.Equal((5, TimerState.Started), Phone.Run(() => (vm.CurrentStep.RemainingSeconds, vm.CurrentStep.State)));
                Phone.Advance(TimeSpan.FromMilliseconds(40));
                // At 1010 ms after half time the count drops to 4 and a long whistle sounds,
                // marking the restart.
                Assert.Equal((4, "Assets/Audio/General/whistleLong.wav"), Phone.Run(() => (vm.CurrentStep.RemainingSeconds, vm.CurrentSoundSource)));
                Phone.Advance(TimeSpan.FromMilliseconds(964));
                // After that the regular 964 ms ticks resume, from 4 to 3.
                Assert.Equal(3, Phone.Run(() => vm.CurrentStep.RemainingSeconds));
            });
        }

        [Fact]
        public void RandomizedCircuitsRunTheExercisesInAnotherOrder()
        {
            Sandbox.Run(() =>
            {
                var vm = Start(2, true, false);
                // Steps 0 to 22 form the first circuit and steps 24 onward the second, which
                // leaves out the rest between them at index 23.
                var circuits = Phone.Run(() => new[] { vm.SessionSteps.Take(23), vm.SessionSteps.Skip(24) }
                    .Select(c => c.OfType<WorkoutSessionExerciseStep>().Select(s => s.Exercise).ToList()).ToList());
                var exercises = Phone.Run(() => vm.CurrentSession.Workout.Exercises.ToList());
                // Each circuit holds exactly the workout's exercises once, compared after sorting
                // by Id.
                Assert.All(circuits, c => Assert.Equal(exercises.OrderBy(x => x.Id), c.OrderBy(x => x.Id)));
                Assert.NotEqual(exercises, circuits[0]);
                // The first circuit differs from the workout's order, and the two circuits differ
                // from each other.
                Assert.NotEqual(circuits[0], circuits[1]);
                SkipTo(vm, 22);
                RunUntil(vm, () => vm.CurrentStep.IsInterCircuitRestStep);
                var texts = Ui.Texts();
                // During the rest between circuits, the text right after "1 of 2 circuits done"
                // names the first exercise of the second circuit.
                Assert.Equal(circuits[1][0].Name, texts[texts.IndexOf("1 of 2 circuits done") + 1]);
                RunUntil(vm, () => vm.CurrentStepIndex == 24 && vm.CurrentStep.IsRunning);
                // Step 24 runs that same Exercise object, not a copy.
                Assert.Same(circuits[1][0], Phone.Run(() => ((WorkoutSessionExerciseStep)vm.CurrentStep).Exercise));
            });
        }

        [Fact]
        public void RepeatAfterCompletionCountsDownAgainAndShareMailsTheChallengeDay()
        {
            Sandbox.Run(() =>
            {
                // Instructor sound off: no whistle is waited for, none vibrates.
                var vm = Start(2, sound: false);
                var countdown = Phone.Find<SimpleCountDownTimer>("CountDownTimer");
                SkipTo(vm, 22);
                // This waits through the rest between circuits until the second circuit's first
                // step runs, then skips to 46, its last step.
                RunUntil(vm, () => vm.CurrentStepIndex == 24 && vm.CurrentStep.IsRunning);
                SkipTo(vm, 46);
                RunUntil(vm, () => vm.IsCompleted);
                Assert.Empty(sounds);
                Assert.Empty(Ui.Shown("vibrate"));
                Ui.Click("Share");
                // Share sends a mail naming day 1 of the challenge.
                Assert.Contains(Ui.Shown("email"), m => m.Contains("I just finished a workout on day 1 of my 7 Month Challenge!"));
                // The countdown control is hidden once the session is complete.
                Assert.Equal(Visibility.Collapsed, Phone.Run(() => countdown.Visibility));
                Ui.Click("Repeat");
                // Repeat goes back to step 0 and shows the countdown again, just as a new start
                // does.
                Assert.Equal((true, 0, Visibility.Visible), Phone.Run(() => (vm.IsStarting, vm.CurrentStepIndex, countdown.Visibility)));
                Phone.Advance(TimeSpan.FromSeconds(1.1));
                Assert.Contains("Starting in 3", Ui.Texts());
                RunUntil(vm, () => vm.CurrentStep.IsRunning);
                Phone.Advance(TimeSpan.FromSeconds(3));
                // The repeat's first step counts from 11 to 8 in 3 s, so its timer was reset to
                // the full length.
                Assert.Equal((0, 8), Phone.Run(() => (vm.CurrentStepIndex, vm.CurrentStep.RemainingSeconds)));
                // Left in the first circuit of the repeat: nothing more is recorded.
                Phone.Back();
                // The single event keeps the two circuits from the finished run.
                Assert.Equal(2, Phone.Run(() => User.Default.CurrentChallenge.Events.Single().CircuitsCount));
                // No toast mentions "3 Circuits".
                Assert.DoesNotContain("3 Circuits", Ui.Shown("toast"));
            });
        }
    }
}
