using System;
using System.Linq;
using System.Text;
using Seven;
using Seven.Model;
using Seven.WorkoutSessionInfo;
using Windows.ApplicationModel.Resources;
using Windows.Storage;
using GalaSoft.MvvmLight.Messaging;

namespace Seven.WorkoutSessionInfo
{
    /// <summary>
    /// Represents the user resting during a workout session
    /// </summary>
    class WorkoutSessionRestStep : WorkoutSessionStep
    {
        #region Public members

        public ResourceLoader resourceLoader = new ResourceLoader();

        /// <summary>
        /// C'tor taking only the session
        /// </summary>
        public WorkoutSessionRestStep(WorkoutSession session)
        {
            // Uses the rest interval rather than the exercise interval; NextExercise, CircuitsLeft
            // and SoundProfile stay unset here.
            this.SecondsInterval = Settings.Instance.RestInterval;
            this.WorkoutSession = session;
        }

        public Exercise NextExercise { get; private set; }

        public bool IsBetweenCircuits { get; private set; }

        private bool showExerciseDetails = false;
        /// <summary>
        /// Used to control the exercise details popup
        /// </summary>
        public bool ShowExerciseDetails
        {
            get
            {
                return showExerciseDetails;
            }
            set
            {
                // Raises a change notification only when the value actually differs, so bindings
                // to the details popup update.
                Set(ref showExerciseDetails, value, "ShowExerciseDetails");
            }
        }

        /// <summary>
        /// The title for the circuits count (main screen). Takes as input relevant data from model
        /// </summary>
        public string CircuitsCountTitle
        {
            get
            {
                // Fills the "%1$d" and "%2$d" placeholders of the localized string; with Circuits
                // 6 and CircuitsLeft 4 it reads as 2 of 6 done.
                string title = resourceLoader.GetString("CircuitsXofYDone")
                    .Replace("%1$d", (WorkoutSession.Config.Circuits - CircuitsLeft).ToString())
                    .Replace("%2$d", WorkoutSession.Config.Circuits.ToString()); // 2 out of 6 circuits done

                return title;

            }
        }

        /// <summary>
        /// Expected to lie between 0 and Config.Circuits; a larger value makes the done count in
        /// CircuitsCountTitle negative.
        /// </summary>
        public int CircuitsLeft { get; private set; }
        
        #endregion


        /// <summary>
        /// C'tor
        /// </summary>
        public WorkoutSessionRestStep(WorkoutSession session,Exercise nextExercise, bool isBetweenCircuits, int circuitsLeft)
        {
            this.WorkoutSession = session;
            this.SecondsInterval = Settings.Instance.RestInterval;
            this.NextExercise = nextExercise;
            this.IsBetweenCircuits = isBetweenCircuits;
            this.CircuitsLeft = circuitsLeft;
            // SecondsInterval must be assigned before this call; the between-circuits flag is
            // passed so the profile can announce the circuit break.
            this.SoundProfile = SoundProfile.BuildProfileForRestStep(
                                    nextExercise, 
                                    this.SecondsInterval, 
                                    isBetweenCircuits);

        }

        /// <summary>
        /// Tells to which type this step object belongs to; exercise or rest
        /// </summary>
        public override WorkoutSessionStepType Type
        {
            get
            {
                return WorkoutSessionStepType.Rest;
            }
        }

        /// <summary>
        /// Returns a text description of this entity; the next exercise the user is about to do
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // NextExercise is null after the session-only constructor, so this then throws
            // NullReferenceException.
            return "REST, Next Exercise : " + this.NextExercise.ToString();
        }
        }
}
