/*
 * Carries the finished step to WorkoutSession's StepCompleted subscribers.
 */
using System;

namespace Seven.WorkoutSessionInfo
{
    public class StepTimeoutEventArgs : EventArgs
    {
        public WorkoutSessionStep CompletedStep { get; set; }
    }
}
