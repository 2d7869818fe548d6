/*
 * Turns a workout and its config into the full ordered list of steps at construction and relays
 * each step's events as its own. Every step except the final completed step is wired to the same
 * private handlers. These forward started, paused, stopped and completed notifications and turn
 * sound cues into file paths. Callers move CurrentStepIndex themselves, CurrentStep and
 * CurrentCircuitIndex are derived from it, and sound requests from any other step are dropped.
 * Clear detaches the handlers and stops every step, while Reset only rewinds the index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Seven.Common;
using Seven.Model;
using Seven.DataSource;
using System.Threading.Tasks;
using Windows.UI.Core;
using Windows.UI.Xaml;

namespace Seven.WorkoutSessionInfo
{
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
    public class WorkoutSession
    {
        /// <summary>
        /// GenerateNewRandomExercisesSet runs before BuildSession, so whatever it does to
        /// Workout.Exercises is reflected in the steps built.
        /// </summary>
        public WorkoutSession(Workout workout, WorkoutSessionConfig config)
        {
            Workout = workout;
            Config = config;
            SessionStartDate = DateTime.Now;

            if (Workout.IsRandom)
                ((RandomWorkout)Workout).GenerateNewRandomExercisesSet();


            WorkoutSteps = BuildSession();
        }

        public WorkoutSessionConfig Config { get; private set; }
        public Workout Workout { get; private set; }
        public List<WorkoutSessionStep> WorkoutSteps { get; private set; }
        public DateTime SessionStartDate { get; set; }
        public int CurrentStepIndex { get; set; }
        /// <summary>
        /// Null once CurrentStepIndex is past the last step.
        /// </summary>
        public WorkoutSessionStep CurrentStep { get { return WorkoutSteps.Count > CurrentStepIndex ? WorkoutSteps[CurrentStepIndex] : null; } }
        /// <summary>
        /// Zero-based circuit of the current step, read from the first inter-circuit rest at or
        /// after it. Both layouts agree: with 3 circuits the rest following circuit 0 holds 2
        /// circuits left, so 3 - 2 - 1 = 0, and a step sitting on that rest also counts as circuit
        /// 0.
        /// </summary>
        public int CurrentCircuitIndex {
            get
            {
                // The last step, and any index beyond it, belongs to the last circuit.
                if (CurrentStepIndex + 1 >= WorkoutSteps.Count)
                    return Config.Circuits - 1;

                var nextRest = WorkoutSteps.Skip(CurrentStepIndex).FirstOrDefault(s => s.IsInterCircuitRestStep);
                if (nextRest != null)
                    return (Config.Circuits - ((WorkoutSessionRestStep)nextRest).CircuitsLeft) - 1;

                // No inter-circuit rest ahead means the current step is in the last circuit.
                return Config.Circuits - 1; 
            } }

        /// <summary>
        /// Without randomizing the list runs circuit, rest, circuit, and so on, then the completed
        /// step. With randomizing each rest is added before its circuit instead of after the
        /// previous one, which gives the same order of kinds. Circuits 0 yields an empty list, and
        /// 1 yields one circuit plus the completed step.
        /// </summary>
        private List<WorkoutSessionStep> BuildSession()
        {
            var steps = new List<WorkoutSessionStep>();

            for (int i = 0, count = Config.Circuits; i < count; i++)
            {
                var isSessionStart = i == 0;
                var isSessionEnd = i == count - 1;

                // Built afresh for each circuit, so with randomizing every circuit gets its own
                // shuffle.
                var circuitsSteps = BuildStepsForCircuit(isSessionStart, Config.Randomize, Config.ExerciseInterval);

                //if workout is random - add a rest step between circuits
                if (Config.Randomize && !isSessionStart)
                {
                    // Built after the circuit so it can name that circuit's first, shuffled
                    // exercise as next; count - i counts the circuits still to go, this one
                    // included.
                    var previousCircuitRestStep = new WorkoutSessionRestStep(this,
                        ((WorkoutSessionExerciseStep)circuitsSteps[0]).Exercise, true, count - i);
                    SetupEventHandlers(previousCircuitRestStep);
                    steps.Add(previousCircuitRestStep);
                }

                steps.AddRange(circuitsSteps);

                if (isSessionEnd)
                {
                    // Not passed to SetupEventHandlers, so this step raises nothing through the
                    // session.
                    steps.Add(new WorkoutSessionCompletedStep());
                }
                else if (!Config.Randomize)
                {
                    // Unshuffled circuits open with the workout's first exercise, and count - i -
                    // 1 counts the circuits after this one.
                    var nextCircuitRestStep = new WorkoutSessionRestStep(this, Workout.Exercises.ElementAt(0), true,
                        count - i - 1);
                    SetupEventHandlers(nextCircuitRestStep);
                    steps.Add(nextCircuitRestStep);
                }

            }

            return steps;
        }

        [SuppressMessage("ReSharper", "ConvertIfStatementToConditionalTernaryExpression")]
        private List<WorkoutSessionStep> BuildStepsForCircuit(bool isSessionStart, bool randomize, int exerciseInterval)
        {
            var exercisesCount = Workout.Exercises.Count();
            // Capacity for n exercise steps plus the n - 1 rests between them.
            var steps = new List<WorkoutSessionStep>(exercisesCount + (exercisesCount - 1));
            // Shuffling acts on this copy, leaving the order of Workout.Exercises as is.
            var exercisesForCircuit = new List<Exercise>(Workout.Exercises);
            if (randomize)
                exercisesForCircuit.Shuffle();
            
            for (int i = 0; i < exercisesCount; i++)
            {
                var exercise = exercisesForCircuit[i];
                // Only the first exercise of the first circuit is a session start; the first of
                // every circuit is still flagged as first.
                var isExerciseSessionStart = i == 0 && isSessionStart;
                var isFirstExercise = i == 0;
                var isLastExercise = i == exercisesCount - 1;
                
                var exerciseStep = new WorkoutSessionExerciseStep(this, exercise, isExerciseSessionStart, isFirstExercise,
                    isLastExercise);
                SetupEventHandlers(exerciseStep);
                steps.Add(exerciseStep);

                if (i < exercisesCount - 1)
                {
                    // Rests inside a circuit carry the following exercise as next and are not
                    // between circuits.
                    var restStep = new WorkoutSessionRestStep(this, exercisesForCircuit[i + 1], false, 0);
                    SetupEventHandlers(restStep);
                    steps.Add(restStep);
                }
            }
            return steps;
        }

        #region Events

        public event EventHandler<StepTimeoutEventArgs> StepCompleted;

        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected virtual void OnStepCompleted(WorkoutSessionStep workoutSessionStep)
        {
            // The delegate is copied before the null test so a subscriber leaving between test and
            // call can't produce a null call.
            EventHandler<StepTimeoutEventArgs> handler = StepCompleted;
            if (handler != null) handler(this, new StepTimeoutEventArgs { CompletedStep = workoutSessionStep });
        }

        private void OnStepCompletedEventHandler(object sender, EventArgs e)
        {
            // sender becomes null here if it is not a WorkoutSessionStep.
            OnStepCompleted(sender as WorkoutSessionStep);
        }

        public event EventHandler StepStarted;

        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected virtual void OnStepStarted()
        {
            EventHandler handler = StepStarted;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler StepPaused;
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected virtual void OnStepPaused()
        {
            EventHandler handler = StepPaused;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler StepStopped;
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected virtual void OnStepStopped()
        {
            EventHandler handler = StepStopped;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler<string> PlaySoundRequested;
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected virtual void OnPlaySoundRequested(string e)
        {
            var handler = PlaySoundRequested;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Every step gets the same five handlers, so which step raised an event is known only from
        /// sender.
        /// </summary>
        private void SetupEventHandlers(WorkoutSessionStep step)
        {
            if (step == null)
                return;

            step.Completed += OnStepCompletedEventHandler;
            step.Paused += OnStepPausedEventHandler;
            step.Started += OnStepStartedEventHandler;
            step.Stopped += OnStepStoppedEventHandler;
            step.PlaySoundRequested += OnStepPlaySoundRequested;
        }

        /// <summary>
        /// Removing a handler that was never added has no effect, so unwired steps pass through
        /// this too.
        /// </summary>
        private void RemoveEventHandlers(WorkoutSessionStep step)
        {
            if (step == null)
                return;

            step.Completed -= OnStepCompletedEventHandler;
            step.Paused -= OnStepPausedEventHandler;
            step.Started -= OnStepStartedEventHandler;
            step.Stopped -= OnStepStoppedEventHandler;
            step.PlaySoundRequested -= OnStepPlaySoundRequested;
        }

        private void OnStepPlaySoundRequested(object sender, SoundType soundType)
        {
            //only handle events coming from current step
            if (CurrentStep != sender)
                return;

            // A match with the VoiceOver instructor from InstructorFactory.Default drops taunt
            // cues below.
            var isInstructorSingleCountdown = Config.Instructor == InstructorFactory.Default.VoiceOver;
            string path;

            //voice pack is single countdown only - skip taunts
            if (isInstructorSingleCountdown && (soundType == SoundType.ShortTaunt || soundType == SoundType.LongTaunt))
                return;

            var soundIndex = 0;

            if (soundType == SoundType.Countdown)
            {
                // Picks the clip for the number being counted, such as 3, 2, 1 or 10, from the
                // step's remaining seconds.
                soundIndex = CurrentStep.RemainingSeconds;
            }
            else if(soundType == SoundType.SwitchSide)
            {
                // The switch-side clip, like the short whistle below, is requested with index -1.
                soundIndex = -1;
            }
            else if(soundType == SoundType.NextExercise)
            {
                // Only rest profiles add NextExercise cues, so the cast targets a rest step; the
                // next exercise's Id selects its clip.
                soundIndex = ((WorkoutSessionRestStep) CurrentStep).NextExercise.Id;
            }
            else
            {
                // Other cues add one to the value from GetNextRandomIndex for the clip index.
                soundIndex = Config.Instructor.Sounds.GetNextRandomIndex(soundType) + 1;
            }

            path = SoundPackageLoader.Default.GetSoundFilePath(Config.Instructor, soundType, soundIndex);

            if (soundType == SoundType.SwitchSide)
            {
                // The whistle is requested at once and the switch-side clip one second later on
                // the UI dispatcher; RunAsync is not awaited, so this handler returns before the
                // delay ends.
                OnPlaySoundRequested(SoundPackageLoader.Default.GetSoundFilePath(Config.Instructor, SoundType.WhistleShort, -1));
                Window.Current.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                {
                    await Task.Delay(1000);
                    OnPlaySoundRequested(path);
                });
            }
            else
            {
                OnPlaySoundRequested(path);
            }
        }

        private void OnStepStoppedEventHandler(object sender, EventArgs e)
        {
            OnStepStopped();
        }

        private void OnStepStartedEventHandler(object sender, EventArgs e)
        {
            OnStepStarted();
        }

        private void OnStepPausedEventHandler(object sender, EventArgs e)
        {
            OnStepPaused();
        }

        #endregion

        /// <summary>
        /// Rewinds only the index; the built steps and their states stay as they are.
        /// </summary>
        public void Reset()
        {
            CurrentStepIndex = 0;
        }

        /// <summary>
        /// WorkoutSteps stays in place; afterwards the session no longer hears from its steps.
        /// </summary>
        public void Clear()
        {
            if (WorkoutSteps == null)
                return;

            foreach (var step in WorkoutSteps)
            {
                //clear all event handlers
                RemoveEventHandlers(step);
                // Runs after RemoveEventHandlers, so the Stopped event this raises is not relayed
                // through StepStopped.
                step.Stop();
            }
        }
    }
}
