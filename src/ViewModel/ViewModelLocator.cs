/*
 * Creates and hands out the app's view models through the SimpleIoc container. The static
 * constructor points the common service locator at SimpleIoc.Default and registers each view model
 * type. Every property below then resolves through ServiceLocator.Current to the container's
 * single default instance of that type, which is made on first request. Other code reaches these
 * through one locator object (SupportViewModel uses App.Locator), and Refresh asks three of the
 * shared instances to update their UI.
 */
namespace Seven.ViewModel
{ 
    using GalaSoft.MvvmLight.Ioc;
    using CommonServiceLocator;

    public class ViewModelLocator
    {
        /// <summary>
        /// A static constructor runs once, before the class is first used, so the registrations are
        /// in place before any getter resolves a view model.
        /// </summary>
        static ViewModelLocator()
        {
            // After this, ServiceLocator.Current returns SimpleIoc.Default, the same container the
            // registrations below fill.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            // Each of the 14 types is registered without a key, so a GetInstance call without a
            // key returns one shared instance instead of a new one per call.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<LearnWorkoutExercisesViewModel>();
            SimpleIoc.Default.Register<SessionWorkoutsListSelectorViewModel>();
            SimpleIoc.Default.Register<WorkoutSessionViewModel>();
            SimpleIoc.Default.Register<TrackPanelViewModel>();
            SimpleIoc.Default.Register<CircuitsSelectorViewModel>();
            SimpleIoc.Default.Register<CalendarPageViewModel>();
            SimpleIoc.Default.Register<SupportViewModel>();
            SimpleIoc.Default.Register<AchievementsViewModel>();
            SimpleIoc.Default.Register<VoiceOverLanguageSelectorViewModel>();
            SimpleIoc.Default.Register<InstructorDetailsViewModel>();
            SimpleIoc.Default.Register<CustomWorkoutExerciseSelectorViewModel>();
            SimpleIoc.Default.Register<CustomWorkoutsListViewModel>();
            SimpleIoc.Default.Register<HeartsRefillViewModel>();
        }

        public CustomWorkoutsListViewModel CustomWorkoutsListViewModel
        {
            get
            {
                // Every read resolves again, but the container hands back the same cached
                // instance, so state such as a loaded list or a selection persists from page to
                // page.
                return ServiceLocator.Current.GetInstance<CustomWorkoutsListViewModel>();
            }
        }

        public AchievementsViewModel AchievementsViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AchievementsViewModel>();
            }
        }

        public CalendarPageViewModel CalendarPageViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CalendarPageViewModel>();
            }
        }

        public CircuitsSelectorViewModel CircuitsSelectorViewModel
        {
            get
            {
                 return ServiceLocator.Current.GetInstance<CircuitsSelectorViewModel>();
            }
        }

        public MainViewModel MainViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public LearnWorkoutExercisesViewModel LearnWorkoutExercicesViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<LearnWorkoutExercisesViewModel>();
            }
        }

        public SessionWorkoutsListSelectorViewModel SessionWorkoutsListSelectorViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SessionWorkoutsListSelectorViewModel>();
            }
        }

        public WorkoutSessionViewModel WorkoutSessionViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WorkoutSessionViewModel>();
            }
        }

        public TrackPanelViewModel TrackPanelViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<TrackPanelViewModel>();
            }
        }

        public SupportViewModel SupportViewModel
        {
            get
            {
                // Because this is the shared instance, state such as IsDetailsView carries over to
                // the next page bound to it until its Cleanup runs.
                return ServiceLocator.Current.GetInstance<SupportViewModel>();
            }
        }

        public VoiceOverLanguageSelectorViewModel VoiceOverLanguageSelectorViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<VoiceOverLanguageSelectorViewModel>();
            }
        }

        public InstructorDetailsViewModel InstructorDetailsViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<InstructorDetailsViewModel>();
            }
        }

        public CustomWorkoutExerciseSelectorViewModel CustomWorkoutExerciseSelectorViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CustomWorkoutExerciseSelectorViewModel>();
            }
        }

        public HeartsRefillViewModel HeartsRefillViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<HeartsRefillViewModel>();
            }
        }

        /// <summary>
        /// Each call goes through the getters above, so a view model not yet created is first made
        /// by the container and then refreshed.
        /// </summary>
        public void Refresh()
        {
            this.TrackPanelViewModel.RefreshUI();
            this.CalendarPageViewModel.RefreshUI();
            this.HeartsRefillViewModel.RefreshUI();
        }
    }
}
