/*
 * Marks the session's end; BuildSession appends it after the last circuit, and it only reports the
 * Completed step type.
 */
using System;
using Seven.Model;
using GalaSoft.MvvmLight.Command;

namespace Seven.WorkoutSessionInfo
{
    public class WorkoutSessionCompletedStep : WorkoutSessionStep
    {
        public override WorkoutSessionStepType Type
        {
            get { return WorkoutSessionStepType.Completed; }
        }
    }
}
