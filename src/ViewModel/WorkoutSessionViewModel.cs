/*
 * Drives a timed workout session for a data-bound view: it builds a WorkoutSession from the
 * Settings singleton, mirrors the session's current step into bindable properties, and moves
 * between steps on command or when a step times out. Session events (step started, paused,
 * stopped, completed, sound requested) come back into the view model; they refresh the navigation
 * flags or advance to the next step. Sounds are handed to the view through PlaySoundRequested and
 * CurrentSoundSource, and a follow-up action can wait until NotifyOnSoundCompleted is called. When
 * the completion step is reached, progress is recorded on the current challenge of User.Default
 * and saved. Load must run before any navigation, and Cleanup detaches the session so the instance
 * can be loaded again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources;

using GalaSoft.MvvmLight;
using Seven.Model;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.Graphics.Display;
using Seven.Challenge;
using Windows.ApplicationModel.Email;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using FlurryWin8SDK;
using Seven.WorkoutSessionInfo;
using Seven.DataSource;

namespace Seven.ViewModel
{
    public class WorkoutSessionViewModel : ViewModelBase
    {
        public WorkoutSessionViewModel()
        {

            // Localized strings for the titles and the share message come from this loader.
            resourceLoader = new ResourceLoader();
            // A property change notification with the name ".ctor" is raised each time the display
            // contents are invalidated.
            DisplayInformation.DisplayContentsInvalidated += (s, a) => this.RaisePropertyChanged(".ctor");
        }

        private bool isStarting;

        public bool IsScrolling { get; set; }
        /// <summary>
        /// Set only through CurrentSession; the navigation methods return early while it is null.
        /// </summary>
        private WorkoutSession workoutSession;
        
        private WorkoutSessionStep currentStep;
        
        /// <summary>
        /// Reference to the session's final step; IsCompleted compares CurrentStep against it by
        /// reference.
        /// </summary>
        private WorkoutSessionCompletedStep completedStep;
        private string currentSoundSource;
        
        private ObservableCollection<WorkoutSessionStep> sessionSteps;
        /// <summary>
        /// Static, so every instance shares one generator for picking the completion clip.
        /// </summary>
        private static Random randomizer = new Random();
        
        public int CompletedCircuitsCount { get; set; }

        private ICommand showExerciseDetailsCommand;
        private ICommand repeatWorkoutCommand;
        private ICommand shareCommand;
        private ICommand moveToNextStepCommand;
        private ICommand moveToPreviousStepCommand;
        private ResourceLoader resourceLoader;
        public string FormattedTitle
        {
            get
            {
                if (CurrentSession == null)
                    return string.Empty;

                var title = string.Empty;
                // While the workout runs, the title shows exercise position; e.g. with
                // CurrentExerciseIndex 2 and 12 exercises, "%1$d" becomes 3 and "%2$d" becomes 12.
                // Portrait mode adds the localized "Exercise" prefix.
                if (!IsCompleted)
                {

                    if (IsPortraitMode)
                        title = resourceLoader.GetString("Exercise") + " ";

                    title += resourceLoader.GetString("XofY")
                        .Replace("%1$d", (CurrentExerciseIndex + 1).ToString())
                        .Replace("%2$d", this.CurrentSession.Workout.Exercises.Count().ToString());
                }
                else if (IsPortraitMode)
                    title = resourceLoader.GetString("Workout").ToUpper();
                return title;
            }
        }


        /// <summary>
        /// Same as FormattedTitle except the "Exercise" prefix is added in every orientation.
        /// </summary>
        public string FormattedTitleWithExercise
        {
            get
            {
                if (CurrentSession == null)
                    return string.Empty;

                var title = string.Empty;
                if (!IsCompleted)
                {
                    title = resourceLoader.GetString("Exercise") + " ";
                    title += resourceLoader.GetString("XofY")
                        .Replace("%1$d", (CurrentExerciseIndex + 1).ToString())
                        .Replace("%2$d", this.CurrentSession.Workout.Exercises.Count().ToString());
                }
                else if (IsPortraitMode)
                    title = resourceLoader.GetString("Workout").ToUpper();
                return title;
            }
        }
        /// <summary>
        /// Cleared when a sound is requested and set by NotifyOnSoundCompleted; PlaySound's wait
        /// loop polls it.
        /// </summary>
        private bool CurrentSoundPlayed { get; set; }

        /// <summary>
        /// One-based: adds 1 to the session's index and returns 1 when there is no session.
        /// </summary>
        public int CurrentCircuitIndex
        {
            get
            {
                if (CurrentSession == null)
                    return 1;

                var index = CurrentSession.CurrentCircuitIndex + 1;
                return index;
            }
        }

        public DateTime WorkoutStartDate { get; set; }

        public int CurrentStepIndex
        {
            get { return CurrentSession == null ? 0 : CurrentSession.CurrentStepIndex; }
        }

        /// <summary>
        /// Derived from the step's position in the session's WorkoutSteps: (position + 1) / 2, then
        /// modulo 12, then modulo CurrentCircuitIndex * 12. E.g. position 5 gives 6 / 2 = 3;
        /// position 25 gives 13, then 13 % 12 = 1. A step not in the list gives 0.
        /// </summary>
        public int CurrentExerciseIndex
        {
            get { 
                if(CurrentStep == null)
                    return 0;

                var exerciseIndex = 0;
                if (CurrentSession.WorkoutSteps.Contains(CurrentStep))
                {
                    exerciseIndex = (CurrentSession.WorkoutSteps.IndexOf(CurrentStep)+1) / 2;
                    exerciseIndex %= 12;
                    if (CurrentCircuitIndex > 0)
                        exerciseIndex %= (CurrentCircuitIndex * 12);
                }
                return exerciseIndex;
            }
        }

        public bool IsStarting
        {
            get { return this.isStarting; }
            set
            {
                // Repeated assignments of the same value are ignored, so the start sequence below
                // runs once per transition.
                if (value == this.isStarting) return;
                this.Set(ref this.isStarting, value);
                this.RaisePropertyChanged(() => this.Started);
                // Switching to false begins the workout: the start time is stamped, the long
                // whistle plays, and StartCurrentSession runs as the sound's continuation, right
                // away if instructor sound is off. An analytics event is logged as well.
                if (!value)
                {
                    WorkoutStartDate = DateTime.Now;
                    PlaySound("Assets/Audio/General/whistleLong.wav", StartCurrentSession, true);

                    FlurryWin8SDK.Api.LogEvent("Workout_Started");
                }
            }
        }

        public bool Started
        {
            get
            {
                return !IsStarting;
            }
        }

        public WorkoutSession CurrentSession
        {
            get { return workoutSession; }
            set { Set(ref workoutSession, value); }
        }
        
        public WorkoutSessionStep CurrentStep
        {
            get { return this.currentStep; }
            set
            {
                // Set raises the change for CurrentStep; the dependent flags are refreshed only
                // for a non-null step.
                this.Set(ref this.currentStep, value);
                if (value == null) return;
                OnCurrentStepUpdated();
            }
            
        }

        public WorkoutSessionCompletedStep CompletedStep
        {
            get { return this.completedStep; }
            // IsCompleted also depends on CompletedStep, so its change is raised here as well.
            set { Set(ref completedStep, value); RaisePropertyChanged(()=>IsCompleted); }
        }
        public bool IsCompleted
        {
            get
            {
                // True only when the current step is the same object as the completion step.
                var completed = CurrentSession != null && CompletedStep != null && CompletedStep == CurrentStep;
                return completed;
            }
        }
        public bool IsRestStep
        {
            get { return CurrentStep == null ? false : CurrentStep.IsRestStep; }
        }

        public bool IsExerciseStep
        {
            get { return CurrentStep == null ? false : CurrentStep.IsExerciseStep; }
        }

        public bool IsSwitchSideRequired
        {
            get { return CurrentStep == null ? false : CurrentStep.IsSwitchSideRequired; }
        }

        public WorkoutSessionStep NextStep
        {
            get {
                // No next step while at the completion step.
                if (SessionSteps == null || CurrentStep == null || CurrentStep.IsCompletedStep)
                    return null;

                // The last exercise step of the final circuit also has no next step;
                // CurrentCircuitIndex is one-based, so it is compared directly with
                // Config.Circuits.
                if (CurrentStep.IsExerciseStep)
                    if((CurrentStep as WorkoutSessionExerciseStep).IsLastStep)
                        if (CurrentCircuitIndex == CurrentSession.Config.Circuits)
                            return null;


                // SessionSteps excludes the completion step, so past its end FirstOrDefault
                // returns null.
                return SessionSteps.Skip(CurrentStepIndex + 1).FirstOrDefault();
            }
        }

        public bool IsPortraitMode
        {
            get
            {
                var orientation = DisplayInformation.GetForCurrentView().CurrentOrientation;
                var isPortrait = orientation == DisplayOrientations.Portrait || orientation == DisplayOrientations.PortraitFlipped;
                return isPortrait;
            }
        }
        public WorkoutSessionStep PreviousStep
        {
            get
            {
                if (SessionSteps == null || CurrentStep == null)
                    return null;

                // The first exercise step has no previous step.
                if (CurrentStep.IsExerciseStep)
                    if ((CurrentStep as WorkoutSessionExerciseStep).IsFirstStep)
                        return null;


                return SessionSteps.Skip(CurrentStepIndex - 1).FirstOrDefault();
            }
        }

        public bool CanMoveBackwards
        {
            get
            {
                return this.CanScroll && (PreviousStep != null) && !IsCompleted;
            }
        }

        public bool CanMoveForward
        {
            // Forward moves by hand are refused when the next step is an inter-circuit rest; that
            // step is reached through MoveToNextStep or MoveToStep.
            get { return this.CanScroll && (NextStep != null) && !NextStep.IsInterCircuitRestStep && !IsCompleted; }
        }
        public string CurrentSoundSource
        {
            get { return currentSoundSource; }
            set { Set(ref currentSoundSource, value); }
        }

        /// <summary>
        /// With no step only the started state counts; otherwise the step must also be paused or
        /// timed out, so moves are allowed only while no timer is running.
        /// </summary>
        public bool CanScroll
        {
            get
            {
                if (CurrentStep == null)
                    return Started;

                return (CurrentStep.IsPaused || CurrentStep.IsTimeouted) && Started;
            }
        }

        public ObservableCollection<WorkoutSessionStep> SessionSteps
        {
            get { return this.sessionSteps; }
            set { Set(ref sessionSteps, value); }
        }
        
        public void BuildWorkoutSessionFromSettings()
        {
            // Circuits, instructor, randomize flag and both intervals are read from Settings at
            // build time; later settings changes do not affect this session.
            CurrentSession = new WorkoutSession(
                Settings.Instance.SelectedWorkout,
                new WorkoutSessionConfig(Settings.Instance.CircuitsCount, Settings.Instance.Instructor, Settings.Instance.Randomize,
                                                Settings.Instance.RestInterval, Settings.Instance.ExerciseInterval));

            CurrentSession.StepCompleted += CurrentSession_StepCompleted;
            CurrentSession.StepPaused += CurrentSession_StepPaused;
            CurrentSession.StepStarted += CurrentSession_StepStarted;
            CurrentSession.StepStopped += CurrentSession_StepStopped;
            CurrentSession.PlaySoundRequested += CurrentSession_PlaySoundRequested;

            // Assigned through the property so the dependent notifications are raised for the
            // first step.
            CurrentStep = CurrentSession.CurrentStep;
            
            // The session's last step is taken as the completion step; the as cast yields null if
            // that step is another type.
            CompletedStep = CurrentSession.WorkoutSteps.Last() as WorkoutSessionCompletedStep;
            // The completion step is left out of the navigation list, so SessionSteps has one
            // entry fewer than WorkoutSteps.
            SessionSteps = new ObservableCollection<WorkoutSessionStep>(CurrentSession.WorkoutSteps.Where(s => !s.IsCompletedStep));

        }

        private void CurrentSession_PlaySoundRequested(object sender, string path)
        {
            PlaySound(path, null);
        }
        
        /// <summary>
        /// Start, stop and pause handlers only refresh the navigation flags, which depend on the
        /// step's paused or timed-out state.
        /// </summary>
        private void CurrentSession_StepStopped(object sender, EventArgs e)
        {
            OnScrollingInformationUpdated();
        }

        private void CurrentSession_StepStarted(object sender, EventArgs e)
        {
            
            OnScrollingInformationUpdated();
        }

        private void CurrentSession_StepPaused(object sender, EventArgs e)
        {
            OnScrollingInformationUpdated();
        }

        /// <summary>
        /// A step running out of time advances automatically and starts the next timer.
        /// </summary>
        private void CurrentSession_StepCompleted(object sender, StepTimeoutEventArgs e)
        {
            MoveToNextStep(true);
        }

        public void OnOrientationChanged()
        {
            RaisePropertyChanged(() => FormattedTitle);
            RaisePropertyChanged(() => FormattedTitleWithExercise);
            RaisePropertyChanged(() => IsPortraitMode);
            // On a rotation, a rest step switches its exercise details off.
            if (IsRestStep)
            {
                ((WorkoutSessionRestStep)CurrentStep).ShowExerciseDetails = false;
            }
        }

        /// <summary>
        /// Called after each change of the current step to refresh every flag derived from it.
        /// </summary>
        private void OnCurrentStepUpdated()
        {
            RaisePropertyChanged(() => IsCompleted);
            RaisePropertyChanged(() => FormattedTitle);
            RaisePropertyChanged(() => FormattedTitleWithExercise);
            RaisePropertyChanged(() => IsRestStep);
            RaisePropertyChanged(() => IsExerciseStep);
            RaisePropertyChanged(() => IsSwitchSideRequired);

            OnScrollingInformationUpdated();

        }

        private void OnScrollingInformationUpdated()
        {
            RaisePropertyChanged(() => CanScroll);
            RaisePropertyChanged(() => CanMoveBackwards);
            RaisePropertyChanged(() => CanMoveForward);
        }

        public void MoveToNextStep(bool startTimer)
        {
            if (CurrentSession == null) return;
            // The scroll target is taken before the index moves, while NextStep still refers to
            // the step being entered.
            OnScrollingNeeded(NextStep);
            // Captured before the index change so the step being left can be reset afterwards.
            var previousStep = this.CurrentSession.CurrentStep;

            CurrentSession.CurrentStepIndex++;

            CurrentStep = CurrentSession.CurrentStep;

            // An automatic advance plays a whistle before starting the new step; reaching the
            // completion step plays the completion sounds and saves progress.
            if (!IsCompleted && startTimer)
            {
                StartCurrentStepAfterSound();
            }
            else if(IsCompleted)
            {
                OnSessionCompleted();
                Api.LogEvent("Circuit Finished");
            }
                


            // A manual move (startTimer false) leaves the new step paused.
            if (!startTimer)
                CurrentStep.Pause();

            

            previousStep.Reset();

            // Entering a rest between circuits records how many circuits have been finished, read
            // from the circuit index after the move.
            if (CurrentStep.IsInterCircuitRestStep)
            {
                this.CompletedCircuitsCount = CurrentCircuitIndex;
                Api.LogEvent("Circuit Finished");
            }

        }
        private void OnSessionCompleted()
        {
            PlayCompletedSound();
            SaveCurrentProgress();
            // Saving the user runs on the UI dispatcher and is not awaited, so this method returns
            // before the save ends.
            Window.Current.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () => { await User.Default.Save(); });

        }
        public void SaveCurrentProgress()
        {
            // A new challenge is started from the workout's start date when there is none or the
            // current one has failed.
            if (User.Default.CurrentChallenge == null || User.Default.CurrentChallenge.HasFailed)
                User.Default.StartNewChallenge(WorkoutStartDate);

            // A finished workout records every configured circuit; a partial one records the
            // finished circuits, capped at the configured count, e.g. 4 finished with 3 configured
            // records 3. Nothing is recorded with zero finished circuits.
            if (IsCompleted)
                User.Default.CurrentChallenge.AddEvent(EventType.Workout, WorkoutStartDate, CurrentSession.Config.Circuits);
            else if (CompletedCircuitsCount > 0)
                User.Default.CurrentChallenge.AddEvent(EventType.Workout, WorkoutStartDate, CompletedCircuitsCount < CurrentSession.Config.Circuits ? CompletedCircuitsCount : CurrentSession.Config.Circuits);

            if (User.Default.CurrentChallenge != null)
            {
                User.Default.CurrentChallenge.UpdateWorkoutAchievements(WorkoutStartDate);
                NotificationHelper.UpdateConfiguredReminders();
            }
        }
        /// <summary>
        /// Plays the short whistle, waits 1.5 seconds, then plays one of the instructor's
        /// completion clips; Next(1, 7) picks an index from 1 to 6.
        /// </summary>
        async private Task PlayCompletedSound()
        {
            PlaySound("Assets/Audio/General/whistleShort.wav", null, true);
            await Task.Delay(1500);
            var soundIndex = randomizer.Next(1, 7);
            var source = SoundPackageLoader.Default.GetSoundFilePath(this.CurrentSession.Config.Instructor, SoundType.WorkoutComplete, soundIndex);
            PlaySound(source, null, true);

        }
        /// <summary>
        /// Rest steps get the short whistle and a 200 ms pause, exercise steps the long whistle and
        /// 800 ms, before the step's timer starts.
        /// </summary>
        private async void StartCurrentStepAfterSound()
        {
            var source = CurrentStep.IsRestStep ? "Assets/Audio/General/whistleShort.wav" : "Assets/Audio/General/whistleLong.wav";
            PlaySound(source, null, true);
            await Task.Delay(CurrentStep.IsRestStep ? 200 : 800);
            // Leaving the page during the delay clears the session (Cleanup).
            if (CurrentStep != null)
                CurrentStep.Start();
        }
        /// <summary>
        /// Moving back always leaves the new step paused and resets the step that was left.
        /// </summary>
        public void MoveToPreviousStep()
        {
            if (CurrentSession == null) return;
            OnScrollingNeeded(PreviousStep);
            var previousStep = this.CurrentSession.CurrentStep;
            CurrentSession.CurrentStepIndex--;

            CurrentStep = CurrentSession.CurrentStep;
            CurrentStep.Pause();
            previousStep.Reset();
            
        }

        /// <summary>
        /// Jumps straight to an index, with no whistle and no completion handling; the current
        /// index is ignored so the active step is not reset.
        /// </summary>
        public void MoveToStep(int index, bool startTimer)
        {
            if (CurrentSession == null) return;
            if (index == this.CurrentStepIndex) return;
            var previousStep = this.CurrentSession.CurrentStep;
            CurrentSession.CurrentStepIndex = index;

            CurrentStep = CurrentSession.CurrentStep;
            if (startTimer)
            {
                CurrentStep.Start();
            }
            else
            {
                CurrentStep.Pause();
            }
            previousStep.Reset();

            // As in MoveToNextStep, landing on a rest between circuits records the finished
            // circuit count.
            if (CurrentStep.IsInterCircuitRestStep)
            {
                this.CompletedCircuitsCount = CurrentCircuitIndex;
            }
        }

        /// <summary>
        /// Used as the continuation of the start whistle; it starts the first step through the
        /// start/pause toggle.
        /// </summary>
        public void StartCurrentSession()
        {
            StartPauseCurrentStep();
        }

        public ICommand ShowExerciseDetailsCommand
        {
            get { return this.showExerciseDetailsCommand ?? (this.showExerciseDetailsCommand = new RelayCommand(ShowExerciseDetailsAction)); }
        }

        /// <summary>
        /// Only rest steps respond: the exercise details display is toggled and the step is paused.
        /// </summary>
        void ShowExerciseDetailsAction()
        {
            if (CurrentStep == null)
                return;
            if (!CurrentStep.IsRestStep)
                return;

            var currentRestStep = CurrentStep as WorkoutSessionRestStep;
            currentRestStep.ShowExerciseDetails = !currentRestStep.ShowExerciseDetails;
            CurrentStep.Pause();

        }

        public ICommand RepeatWorkoutCommand
        {
            get { return this.repeatWorkoutCommand ?? (this.repeatWorkoutCommand = new RelayCommand( RepeatWorkoutAction)); }
        }

        /// <summary>
        /// Resets the session to its first step and zeroes the circuit count; IsStarting true
        /// returns the view to its start state, and setting it to false later runs the start
        /// sequence again.
        /// </summary>
        private void RepeatWorkoutAction()
        {
            if (CurrentSession == null || CurrentStep == null)
                return;

            CurrentSession.Reset();
            CompletedCircuitsCount = 0;
            CurrentStep = CurrentSession.CurrentStep;
            OnScrollingNeeded(CurrentStep);
            IsStarting = true;
        }

        public ICommand ShareCommand
        {
            get { return this.shareCommand ?? (this.shareCommand = new RelayCommand(ShareAction)); }
        }

        /// <summary>
        /// The localized message gets the challenge's progress days in place of "%d", then a fixed
        /// web address is appended before the system compose window opens.
        /// </summary>
        async private void ShareAction()
        {
            var emailMessage = new EmailMessage();
            emailMessage.Body = resourceLoader.GetString("CompletedWorkoutMessage")
                            .Replace("%d", User.Default.CurrentChallenge.ProgressDays.ToString());
            emailMessage.Body += Environment.NewLine + "http://www.vendor.example/app.php";
            EmailManager.ShowComposeNewEmailAsync(emailMessage);
            
        }

        
        
        
        public ICommand MoveToNextStepCommand
        {
            get { return moveToNextStepCommand ?? (moveToNextStepCommand = new RelayCommand(MoveToNextStepAction)); }
        }

        private void MoveToNextStepAction()
        {
            MoveToNextStep(false);
        }
        
        public ICommand MoveToPreviousStepCommand
        {
            get { return moveToPreviousStepCommand ?? (moveToPreviousStepCommand = new RelayCommand( MoveToPreviousStepAction)); }
        }

        public void MoveToPreviousStepAction()
        {
            MoveToPreviousStep();
        }
        /// <summary>
        /// Toggles the timer of a started step and starts a step that has not run yet; nothing
        /// happens before the workout has started.
        /// </summary>
        public void StartPauseCurrentStep()
        {
            if (CurrentSession == null || CurrentStep == null || !Started)
                return;
            if (CurrentStep.HasStarted)
            {
                if (CurrentStep.IsPaused)
                    CurrentStep.Start();
                else
                    CurrentStep.Pause();
            }
            else
            {
                CurrentStep.Start();
            }

        }
        /// <summary>
        /// Raised on the UI dispatcher by PlaySound; the sound to play is in CurrentSoundSource.
        /// </summary>
        public event EventHandler PlaySoundRequested;

        protected virtual void OnPlaySoundRequested()
        {
            var handler = PlaySoundRequested;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        

        /// <summary>
        /// Builds the session and then raises every step-dependent notification for the first step.
        /// </summary>
        public void Load()
        {
            BuildWorkoutSessionFromSettings();
            OnCurrentStepUpdated();
        }

        private void PlaySound(string filePath, Action continuation, bool waitTillEnd = true)
        {
            // With instructor sound off nothing plays and the continuation runs at once.
            if (!Settings.Instance.InstructorSound)
            {
                if (continuation != null)
                    continuation();
                return;
            }
            CurrentSoundPlayed = false;
            CurrentSoundSource = filePath; 

                // The request is raised at high priority on the UI dispatcher and is not awaited.
                Window.Current.Dispatcher.RunAsync(CoreDispatcherPriority.High, OnPlaySoundRequested);

                // With waitTillEnd, a thread-pool loop checks CurrentSoundPlayed once a second and
                // then posts the continuation back to the UI thread, so the continuation can lag
                // the sound's end by up to about a second. The loop keeps running until
                // NotifyOnSoundCompleted is called.
                if (waitTillEnd)
                {
                    // Window.Current is null off the UI thread, so the dispatcher is taken here.
                    var dispatcher = Window.Current.Dispatcher;
                    Task.Run(async () =>
                    {
                        while (!CurrentSoundPlayed)
                        {
                            await Task.Delay(1000);
                        }
                        if(continuation != null)
                            dispatcher.RunAsync(CoreDispatcherPriority.Normal, new DispatchedHandler(continuation));
                    });
                }

                // Without waiting, the continuation runs right away.
                else if(continuation != null)
                    continuation();

            

        }
        /// <summary>
        /// Ends the wait loop of the latest PlaySound call.
        /// </summary>
        public void NotifyOnSoundCompleted()
        {
            CurrentSoundPlayed = true;
        }

        public override void Cleanup()
        {
            // Fields are cleared directly, so no change notifications are raised during cleanup.
            currentStep = null;
            completedStep = null;
            // isStarting is set back to true so that the next transition to false runs the start
            // sequence again.
            isStarting = true;
            sessionSteps = null;
            CompletedCircuitsCount = 0;
            if (CurrentSession != null)
            {
                // Handlers are detached before the session is cleared so that no event reaches
                // this instance afterwards.
                CurrentSession.StepCompleted -= CurrentSession_StepCompleted;
                CurrentSession.StepPaused -= CurrentSession_StepPaused;
                CurrentSession.StepStarted -= CurrentSession_StepStarted;
                CurrentSession.StepStopped -= CurrentSession_StepStopped;
                CurrentSession.PlaySoundRequested -= CurrentSession_PlaySoundRequested;
                CurrentSession.Clear();
                CurrentSession = null;
            }
        }

        public event EventHandler<WorkoutSessionStep> ScrollingNeeded;
        
        protected virtual void OnScrollingNeeded(WorkoutSessionStep step)
        {
            // A null target, such as the missing step at either end, raises no event.
            if (step == null)
                return;
            var evt = ScrollingNeeded;
            if (evt != null) evt(this, step);


        }
    }
}
