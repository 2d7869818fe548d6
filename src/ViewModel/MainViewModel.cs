/*
 * Backs the main page: it exposes the workout list without the RandomAll entry, the session
 * workout kept in Settings.Instance, and localized labels, plus commands that mostly navigate the
 * current window's Frame to other pages. The session workout has no field here, so this view model
 * sees changes made elsewhere only through the Workout PropertyChangedMessage registered in the
 * constructor, or through RefreshUI. Choosing a workout in the learn section starts an in-app
 * purchase if it is locked; otherwise it loads that workout into the learn view model and
 * navigates. The external workout command records a workout event on the current challenge once
 * the user confirms.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Seven.DataSource;
using Seven.Model;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Windows.ApplicationModel.Resources;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Seven.Views;
using Windows.ApplicationModel.Store;
using FlurryWin8SDK;
using Seven.Challenge;

namespace Seven.ViewModel {
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// </summary>
    public class MainViewModel : ViewModelBase {

        /// <summary>
        /// Supplies every localized label and dialog text used below.
        /// </summary>
        private ResourceLoader resourceLoader = new ResourceLoader();

        public MainViewModel() {
            
            // Every Workout property-change message sent through the default Messenger re-raises
            // SelectedSessionWorkout, because that value is read from Settings and nothing else
            // tells the binding it changed; the workout is then refreshed if one is set.
            Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.PropertyChangedMessage<Workout>>(this,
                (action) => {

                    RaisePropertyChanged(() => this.SelectedSessionWorkout);
                    
                    if (SelectedSessionWorkout != null) {
                        SelectedSessionWorkout.Refresh();
                    }                    
                }
            );
        }

        #region Properties

        /// <summary>
        /// Backing field; it is cleared back to null after a purchase attempt and in RefreshUI,
        /// which also clears the bound selection.
        /// </summary>
        Workout selectedWorkoutForLearnSection;

        public ObservableCollection<Workout> Workouts {
            get {
                // Built on first read and cached afterwards, so raising Workouts in RefreshUI
                // hands back the same collection instance.
                if (workouts == null) {
                    workouts = new ObservableCollection<Workout>(
                        WorkoutFactory.Default.AvailableWorkouts.Where(w => w.Id != WorkoutId.RandomAll)
                    );
                }
                return workouts;
            }
        }

        public Workout SelectedWorkoutForLearnSection {

            get { return selectedWorkoutForLearnSection; }
            set {
                // Set raises the change first; a null value, as assigned by RefreshUI and after a
                // purchase, stops here so that clearing never starts a purchase or navigation.
                Set(() => SelectedWorkoutForLearnSection, ref selectedWorkoutForLearnSection, value);

                if (selectedWorkoutForLearnSection == null) {
                    return;
                }

                // Runs even when the same workout is assigned again, because this call does not
                // depend on what Set returns.
                ShowLearnWorkoutAction();
            }
        }

        /// <summary>
        /// Reads and writes go straight to Settings.Instance, and the setter raises no change
        /// notification of its own.
        /// </summary>
        public Workout SelectedSessionWorkout {

            get { return Settings.Instance.SelectedWorkout; }
            set { Settings.Instance.SelectedWorkout = value; }
        }

        ObservableCollection<Workout> workouts;

        public string FormattedSelectedCircuits {
            get {

                int selectedCircuits = Settings.Instance.CircuitsCount;

                string formattedValue = string.Empty;
                // Only a count of exactly 1 uses the singular key; 0, 3 and every other count use
                // "Circuits", e.g. 3 becomes "3 " plus the plural string, upper-cased.
                if (selectedCircuits == 1) {
                    formattedValue = selectedCircuits + " " + resourceLoader.GetString("Circuit");
                }
                else {
                    formattedValue = selectedCircuits + " " + resourceLoader.GetString("Circuits");
                }

                return formattedValue.ToUpper();
            }
        }

        public string StartWorkoutImageSource {

            get {

                var twoLetterISOLanguageName = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

                string img = string.Empty;
                string baseName = "/Assets/Images/Workout/";

                switch (twoLetterISOLanguageName) {

                    case "de":
                        img = "start_workout_de@2x.png";
                        break;
                    case "es":
                        img = "start_workout_es@2x.png";
                        break;
                    case "fr":
                        img = "start_workout_fr@2x.png";
                        break;
                    case "zh":
                        img = "start_workout_zh-Hans@2x.png";
                        break;        
                    case "it":
                        img = "start_workout_it@2x.png";
                        break;        
                    case "pt":
                        img = "start_workout_pt@2x.png";
                        break;        
                    case "ru":
                        img = "start_workout_ru@2x.png";
                        break;
                    default :
                        img = "start_workout@2x.png";
                        break;
                }

                return string.Format("{0}{1}", baseName, img);
            }
        }

        public string InstructorName {
            get {

                var name = string.Empty;

                // Any exception while reading the configured instructor's name, such as a null
                // Instructor, falls back to the VoiceOver instructor from InstructorFactory.
                try {
                    name = Settings.Instance.Instructor.Name;
                }
                catch (Exception) {
                    name = InstructorFactory.Default.VoiceOver.Name;
                }

                return name.ToUpper();
            }
        }

        public string CalendarLabel {
            get {
                return resourceLoader.GetString("Calendar");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The work is queued on the current window's UI dispatcher and not awaited, so it runs
        /// after this method returns; it clears the learn selection and re-raises the properties
        /// that read from Settings.
        /// </summary>
        public void RefreshUI() {

            var action = Window.Current.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal,
                () => {

                    SelectedWorkoutForLearnSection = null;
                    RaisePropertyChanged(() => this.FormattedSelectedCircuits);
                    RaisePropertyChanged(() => this.InstructorName);
                    RaisePropertyChanged(() => this.SelectedSessionWorkout);
                    RaisePropertyChanged(() => this.Workouts);

                });
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first access and cached in its field; the same pattern is
        /// used for every command below.
        /// </summary>
        ICommand externalWorkoutCommand;

        public ICommand ExternalWorkoutCommand {
            get { return externalWorkoutCommand ?? (externalWorkoutCommand = new RelayCommand(ExternalWorkoutAction)); }
        }

        void ExternalWorkoutAction() {

            // Without a current challenge, only an explanatory dialog is shown and nothing is
            // recorded.
            if (User.Default.CurrentChallenge == null) {
                var dialog = new MessageDialog(resourceLoader.GetString("You need to start the challenge with a 7 minute workout before recording other workouts"),
                    resourceLoader.GetString("7 Month Challenge").ToUpper());
                dialog.ShowAsync();
            }
            else {
                var dialog = new MessageDialog(resourceLoader.GetString("You won't lose a heart today"),
                   resourceLoader.GetString("7 Month Challenge").ToUpper());

                // The event is recorded only when the OK command is invoked; dismissing the dialog
                // any other way records nothing.
                dialog.Commands.Add(new UICommand(
                    resourceLoader.GetString("Ok").ToUpper(),
                    new UICommandInvokedHandler(async (command) => {

                        // Adds a Workout event dated now with 0 as the last argument, and awaits
                        // the save, so the reminder update and analytics log run only after the
                        // save has finished.
                        User.Default.CurrentChallenge.AddEvent(EventType.Workout, System.DateTime.Now, 0);
                        await User.Default.Save();

                        NotificationHelper.UpdateConfiguredReminders();
                        
                        Api.LogEvent("External Workout Completed");

                    })));

                // ShowAsync is not awaited, so this method returns while the dialog is still open.
                dialog.ShowAsync();
            }
            
        }

        ICommand showSettingsCommand;

        public ICommand ShowSettingsCommand {
            get { return showSettingsCommand ?? (showSettingsCommand = new RelayCommand(ShowSettingsAction)); }
        }

        /// <summary>
        /// Window.Current.Content must be a Frame here and in every other navigation action,
        /// because the as-cast result is used without a check.
        /// </summary>
        void ShowSettingsAction() {
            (Window.Current.Content as Frame).Navigate(typeof(SettingsPage));
        }

        /// <summary>
        /// The selection is copied to a local first; after the purchase awaits, that same workout
        /// is refreshed and the selection is cleared, with no navigation even if the purchase
        /// unlocked it.
        /// </summary>
        async void ShowLearnWorkoutAction() {

            var workout = SelectedWorkoutForLearnSection;

            if (SelectedWorkoutForLearnSection.IsLocked) {

                await InAppPurchaseManager.Instance.BuyWorkout(workout);

                workout.Refresh();
                SelectedWorkoutForLearnSection = null;

                return;
            }
            
            // The learn view model is loaded with the workout before the navigation to its list
            // page.
            App.Locator.LearnWorkoutExercicesViewModel.Load(this.SelectedWorkoutForLearnSection);
            (Window.Current.Content as Frame).Navigate(typeof(LearnWorkoutExercisesListPage));
        }

        ICommand sessionWorkoutSelectorCommand;

        public ICommand SessionWorkoutsSelectorCommand {
            get { return sessionWorkoutSelectorCommand ?? (sessionWorkoutSelectorCommand = new RelayCommand(SessionWorkoutsSelectionAction)); }
        }

        void SessionWorkoutsSelectionAction() {
            (Window.Current.Content as Frame).Navigate(typeof(SessionWorkoutsSelectorPage));
        }

        ICommand showSupportCommand;

        public ICommand ShowSupportCommand {
            get { return showSupportCommand ?? (showSupportCommand = new RelayCommand(showSupportAction)); }
        }

        void showSupportAction() {
            (Window.Current.Content as Frame).Navigate(typeof(SupportPage));
        }

        ICommand startWorkoutSessionCommand;

        public ICommand StartWorkoutSessionCommand {
            get { return startWorkoutSessionCommand ?? (startWorkoutSessionCommand = new RelayCommand(StartWorkoutSessionAction)); }
        }

        void StartWorkoutSessionAction() {


            // The dialog appears only when the current challenge exists and has failed; with no
            // challenge, or one still running, the session page opens directly.
            if (User.Default.CurrentChallenge != null && User.Default.CurrentChallenge.HasFailed) {


                var title = resourceLoader.GetString("7 Month Challenge").ToUpper();
                // The resource text holds the four characters backslash-n-backslash-n, and each
                // such sequence is replaced by a single real line break.
                var content = resourceLoader.GetString("NewWorkoutResetMessage").Replace("\\n\\n", Environment.NewLine);

                var dialog = new MessageDialog(content, title);

                // The dialog offers two choices: open the hearts refill page, or start the workout
                // anyway.
                dialog.Commands.Add(new UICommand(
                    resourceLoader.GetString("Hearts").ToUpper(),
                    new UICommandInvokedHandler((command) => {
                        (Window.Current.Content as Frame).Navigate(typeof(HeartsRefillPage));
                    })));

                dialog.Commands.Add(new UICommand(
                    resourceLoader.GetString("Workout").ToUpper(),
                    new UICommandInvokedHandler((command) => {
                        (Window.Current.Content as Frame).Navigate(typeof(WorkoutSessionPage));
                    })));

                dialog.ShowAsync();

            }
            else {
                (Window.Current.Content as Frame).Navigate(typeof(WorkoutSessionPage));
            }
        }

        ICommand circuitsSelectionCommand;

        public ICommand CircuitsSelectionCommand {
            get { return circuitsSelectionCommand ?? (circuitsSelectionCommand = new RelayCommand(CircuitsSelectionAction)); }
        }

        void CircuitsSelectionAction() {
            (Window.Current.Content as Frame).Navigate(typeof(CircuitsSelectorPage));
        }

        ICommand showCalendarCommand;

        public ICommand ShowCalendarCommand {
            get { return showCalendarCommand ?? (showCalendarCommand = new RelayCommand(ShowCalendarAction)); }
        }

        void ShowCalendarAction() {
            (Window.Current.Content as Frame).Navigate(typeof(ChallengeCalendarPage));
        }

        ICommand showAboutCommand;

        public ICommand ShowAboutCommand {
            get { return showAboutCommand ?? (showAboutCommand = new RelayCommand(ShowAboutAction)); }
        }

        public void ShowAboutAction() {
             (Window.Current.Content as Frame).Navigate(typeof(AboutPage));
        }

        ICommand voiceOverSelectionCommand;

        public ICommand VoiceOverSelectionCommand {
            get { return voiceOverSelectionCommand ?? (voiceOverSelectionCommand = new RelayCommand(ShowVoiceOverSelectionPageAction)); }
        }

        void ShowVoiceOverSelectionPageAction() {
            (Window.Current.Content as Frame).Navigate(typeof(InstructorsPage));
        }

        #endregion
    }
}
