using System;
using Seven;
using Seven.Model;
using Seven.WorkoutSessionInfo;
using Windows.ApplicationModel.Resources;
using Windows.Storage;

namespace Seven.WorkoutSessionInfo
{
    /// <summary>
    /// Represents the user performing an exercise in the workout session
    /// </summary>
    public class WorkoutSessionExerciseStep : WorkoutSessionStep
    {

        /// <summary>
        /// C'tor taking only the session
        /// </summary>
        public WorkoutSessionExerciseStep(WorkoutSession session)
        {
            this.WorkoutSession = session;
            // The interval is read from settings once, here; changing the setting later does not
            // alter a step already built.
            this.SecondsInterval = Settings.Instance.ExerciseInterval;
        }

        /// <summary>
        /// Tells to which type this step object belongs to; exercise or rest
        /// </summary>
        public override WorkoutSessionStepType Type
        {
            get { return WorkoutSessionStepType.Exercise; }
        }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="session"></param>
        /// <param name="exercise"></param>
        /// <param name="isSessionStart"></param>
        public WorkoutSessionExerciseStep(WorkoutSession session, Exercise exercise, bool isSessionStart, 
            bool isFirstStep, bool isLastStep)
        {
            this.WorkoutSession = session;
            this.SecondsInterval = Settings.Instance.ExerciseInterval;
            this.Exercise = exercise;
            this.IsSessionStart = isSessionStart;
            this.IsFirstStep = isFirstStep;
            this.IsLastStep = isLastStep;
            // Built last because it needs SecondsInterval already set; isSessionStart lets the
            // profile differ for the very first step.
            this.SoundProfile = SoundProfile.BuildProfileForExercise(exercise, this.SecondsInterval, isSessionStart);
        }      

        /// <summary>
        /// Get or set the exercise associated with this step
        /// </summary>
        public Exercise Exercise { get; set; }
        
        /// <summary>
        /// Only this constructor sets the flags and Exercise; the session-only constructor leaves
        /// Exercise null and no SoundProfile.
        /// </summary>
        public bool IsSessionStart { get; set; } // true if this is the 1st step (i.e. right after the 'Let's start' dialog)

        public bool IsFirstStep { get; set; }

        public bool IsLastStep { get; set; }

        public override string ToString()
        {
            // Throws NullReferenceException when the step came from the session-only constructor,
            // since Exercise is then null.
            return this.Exercise.ToString();
        }
    }
}
