/*
 * Abstract base for a timed step in a session, holding its interval, remaining seconds and timer
 * state. Writing State raises the matching event on a change, and a timeout raises Completed and
 * then resets the step. Writing RemainingSeconds looks up that second in SoundProfile and raises
 * PlaySoundRequested for any cue. WorkoutSession subscribes to these events, and subclasses supply
 * only Type, which the Is... properties test before casting to a subclass.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalaSoft.MvvmLight;
using Seven.Model;
using GalaSoft.MvvmLight.Command;
using Seven.DataSource;

namespace Seven.WorkoutSessionInfo
{
    public abstract class WorkoutSessionStep:ObservableObject
    {
        private int secondsInterval;
        private TimerState state;
        private int remainingSeconds;

        protected WorkoutSessionStep(){}

        public WorkoutSession WorkoutSession { get; set; }
        /// <summary>
        /// Also rewinds RemainingSeconds; the field is written first so the RemainingSeconds guard
        /// accepts the value, and the full-interval second is then looked up for a cue.
        /// </summary>
        public int SecondsInterval
        {
            get { return secondsInterval; }
            set
            {
                secondsInterval = value;
                RemainingSeconds = value;
            }
        }
        public bool IsSwitchSideRequired
        {
            // The cast is reached only when IsExerciseStep is true.
            get { return IsExerciseStep && ((WorkoutSessionExerciseStep)this).Exercise.IsSwitchSides; }
        }

        public TimerState State
        {
            get { return state; }
            set
            {
                // Writing the current state again raises nothing.
                if (value == state)
                    return;

                Set(ref state, value); 

                switch (state)
                {
                    case TimerState.Started:
                        OnStarted();
                        break;
                    case TimerState.Stopped:
                        OnStopped();
                        break;
                    case TimerState.Paused:
                        OnPaused();
                        break;
                    case TimerState.Timeout:
                        // A timeout raises Completed, then Reset moves the state to Stopped, which
                        // raises Stopped too and leaves RemainingSeconds back at SecondsInterval.
                        OnCompleted();
                        Reset();
                        break;
                }
            }
        }

        public int RemainingSeconds
        {
            get { return remainingSeconds; }
            set
            {
                // Values above SecondsInterval are ignored; any other value, a repeat of the
                // current one included, reaches PlaySounds.
                if (value > SecondsInterval) 
                    return;

                Set(ref remainingSeconds, value);

                PlaySounds(remainingSeconds);
            }
        }

        public void Reset()
        {
            // Writes the field directly, so no cue plays and no change notice for RemainingSeconds
            // is raised.
            remainingSeconds = SecondsInterval;
            State = TimerState.Stopped;
        }

        public void Start()
        {
                State = TimerState.Started;
        }

        public void Stop()
        {
                State = TimerState.Stopped;
        }

        public void Pause()
        {
            State = TimerState.Paused;
        }

        public bool IsExerciseStep
        {
            get { return Type == WorkoutSessionStepType.Exercise; }
        }

        public bool IsRestStep
        {
            get { return Type == WorkoutSessionStepType.Rest; }
        }

        public bool IsInterCircuitRestStep
        {
            get { return IsRestStep && ((WorkoutSessionRestStep)this).IsBetweenCircuits; }
        }

        public bool IsCompletedStep
        {
            get { return Type == WorkoutSessionStepType.Completed; }
        }

        public SoundProfile SoundProfile { get; set; }
        /// <summary>
        /// True for Paused and Timeout as well as Started.
        /// </summary>
        public bool HasStarted { get { return State != TimerState.Stopped; } }
        public bool IsPaused { get { return State == TimerState.Paused; } }
        public bool IsTimeouted { get { return State == TimerState.Timeout; } }
        public bool IsSessionStart { get { return IsExerciseStep && ((WorkoutSessionExerciseStep) this).IsSessionStart; } }
        public bool IsRunning { get { return State == TimerState.Started; } }
        public bool IsLastStep { get { return IsExerciseStep && ((WorkoutSessionExerciseStep)this).IsLastStep; } }
        /// <summary>
        /// Subclasses return a fixed kind, and every Is... property above depends on it.
        /// </summary>
        public abstract WorkoutSessionStepType Type { get; }

        protected void PlaySounds(int currentSeconds)
        {
            // No cue is raised without a profile or while Settings.Instance.InstructorSound is
            // off.
            if (this.SoundProfile == null || !Settings.Instance.InstructorSound)
                return;
            
            var soundType = this.SoundProfile.GetSoundForSecond(currentSeconds);

            // A cue equal to zero is never raised.
            if (soundType != 0)
            {
                OnPlaySoundRequested(soundType);
            }
        }

        #region Events

        /// <summary>
        /// WorkoutSession turns these cues into sound file paths, acting only on those from its
        /// current step.
        /// </summary>
        public event EventHandler<SoundType> PlaySoundRequested;

        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected virtual void OnPlaySoundRequested(SoundType e)
        {
            System.EventHandler<SoundType> handler = PlaySoundRequested;
            if (handler != null) handler(this, e);
        }

        public event EventHandler Completed;
        protected virtual void OnCompleted()
        {
            EventHandler handler = Completed;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler Started;
        
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected virtual void OnStarted()
        {
            EventHandler handler = Started;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler Paused;
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected virtual void OnPaused()
        {
            EventHandler handler = Paused;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public event EventHandler Stopped;
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        protected virtual void OnStopped()
        {
            EventHandler handler = Stopped;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion
    }
}
