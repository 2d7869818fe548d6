using Seven.DataSource;
using Seven.Model;
using Seven.ViewModel;
using Seven.Views;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Store;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Seven
{
    /// <summary>
    /// The application: holds the shared view model locator and store licence, and shows the hub
    /// when launched.
    /// </summary>
    public sealed partial class App : Application
    {
        public App()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The locator declared in App.xaml's resources, so code and bindings share its view models.
        /// </summary>
        public static ViewModelLocator Locator
        {
            get { return (ViewModelLocator)Current.Resources["Locator"]; }
        }

        public static LicenseInformation LicenseInformation
        {
            get { return CurrentApp.LicenseInformation; }
        }

        /// <summary>
        /// Set when a tap on an achievement toast launched the app; the hub reads and clears it.
        /// </summary>
        public static bool LaunchedFromAchievementToast { get; set; }

        protected override async void OnLaunched(LaunchActivatedEventArgs e)
        {
            // The achievement toast passes "achievementToast" as its launch argument.
            LaunchedFromAchievementToast = e.Arguments == "achievementToast";

            await User.LoadDefaultUser();
            // Keeps the week chart in step with new workouts.
            Locator.TrackPanelViewModel.Load();
            await WorkoutFactory.Default.LoadCustomWorkouts();

            var rootFrame = Window.Current.Content as Frame;
            if (rootFrame == null)
            {
                rootFrame = new Frame();
                Window.Current.Content = rootFrame;
            }

            if (rootFrame.Content == null)
            {
                rootFrame.Navigate(typeof(HubPage), e.Arguments);
            }

            Window.Current.Activate();

            await InAppPurchaseManager.Instance.CheckAndDownloadUnlockedFeatures();
        }
    }
}
