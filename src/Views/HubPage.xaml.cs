/*
 * Code-behind for the hub page. The constructor locks the page to portrait, scrolls to the
 * achievements section when the app was opened from an achievement toast, and wires up the
 * NavigationHelper. Each navigation to the page styles the status bar, shows the bottom app bar
 * and refreshes the view models. Leaving for the workout session page hides the app bar after a
 * short delay. On load, once per app process, a launch counter is bumped and a rate-us dialog may
 * appear.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Seven.Common;
using Windows.Graphics.Display;
using Windows.System;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Controls;
using GalaSoft.MvvmLight.Command;

namespace Seven.Views
{
    public sealed partial class HubPage
    {
        private readonly NavigationHelper navigationHelper;
        /// <summary>
        /// Static, so the rate-us check runs at most once per app process even if the page is
        /// constructed again.
        /// </summary>
        private static bool rateUsCheckPerformed;
        private Windows.ApplicationModel.Resources.ResourceLoader resourceLoader = new Windows.ApplicationModel.Resources.ResourceLoader();

        public HubPage()
        {
            this.InitializeComponent();

            DisplayInformation.AutoRotationPreferences = DisplayOrientations.Portrait;

            //Check if launched from achievement toast
            if (App.LaunchedFromAchievementToast)
            {
                // The flag is cleared before scrolling so that later constructions of the page
                // open normally instead of jumping to achievements again.
                App.LaunchedFromAchievementToast = false;
                Hub.ScrollToSection(AchievementsSection);
            }

            // Forwards navigation events and fires the LoadState and SaveState handlers.
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += this.NavigationHelper_LoadState;
            this.navigationHelper.SaveState += this.NavigationHelper_SaveState;
        }

        /// <summary>
        /// Gets the <see cref="NavigationHelper"/> associated with this <see cref="Page"/>.
        /// </summary>
        public NavigationHelper NavigationHelper
        {
            get { return this.navigationHelper; }
        }

        private async void NavigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
        }

        private void NavigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedTo(e);
            LoadStatusBar();
            BottomAppBar.Visibility = Visibility.Visible;

            //Refresh UI
            App.Locator.MainViewModel.RefreshUI();

            //Update views
            App.Locator.Refresh();
        }

        private void LoadStatusBar()
        {
            var statusBar = StatusBar.GetForCurrentView();

            statusBar.BackgroundColor = ((SolidColorBrush)Windows.UI.Xaml.Application.Current.Resources["AppBackgroundColor"]).Color;
            statusBar.BackgroundOpacity = 1;
            // Foreground equals background, so status bar text and icons blend into the app
            // background color.
            statusBar.ForegroundColor = statusBar.BackgroundColor;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            this.navigationHelper.OnNavigatedFrom(e);

            if (e.Content is WorkoutSessionPage)
            {
                // The dispatcher call is not awaited, so the method returns at once; the app bar
                // is collapsed after 90 ms.
                Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
                {
                    await Task.Delay(90);
                    BottomAppBar.Visibility = Visibility.Collapsed;
                });
            }
        }

        private void OnSectionInViewChanged(object sender, SectionsInViewChangedEventArgs e)
        {
        }

        private void HubPage_OnLoaded(object sender, RoutedEventArgs e)
        {
            PerformRateUsCheck();
        }

        private void PerformRateUsCheck()
        {
            // Exits if this process already ran the check or the user has turned reminders off.
            if (rateUsCheckPerformed || !Settings.Instance.RateUsReminder)
                return;

            rateUsCheckPerformed = true;

            Settings.Instance.LaunchCounter += 1;
            // Example: a counter of 5 becomes 6 and the dialog shows; it is then reset to 1, so
            // five more launches (2 to 6) pass before it shows again.
            if (Settings.Instance.LaunchCounter >= 6)
            {
                string message = resourceLoader.GetString("RateUsMessage");
                // Puts the app name and the current launch count into the two placeholders of the
                // localized message.
                message = message.Replace("%1$@", "Seven").Replace("%2$d", Settings.Instance.LaunchCounter.ToString());

                var dialog = new MessageDialog(message, resourceLoader.GetString("Feedback").ToUpper());
                dialog.Commands.Add(new UICommand(resourceLoader.GetString("Don't Remind Me").ToUpper(), command =>
                {
                    // Turning the setting off makes every later check return at the first guard.
                    Settings.Instance.RateUsReminder = false;
                }));

                dialog.Commands.Add(new UICommand(resourceLoader.GetString("Rate Now").ToUpper(), command =>
                {
                    Launcher.LaunchUriAsync(new Uri("ms-windows-store:reviewapp?appid=YOUR_STORE_APP_ID"));
                }));

                dialog.ShowAsync();

                // The reset happens right after the dialog is shown, without waiting for a choice,
                // so it applies whichever button is pressed.
                Settings.Instance.LaunchCounter = 1;
            }
        }
    }
}
