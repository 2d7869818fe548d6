/*
 * Shows one month calendar for each month from the current challenge's start up to now, stacked in
 * a panel, and briefly flashes a circuits count panel when a date is picked. The calendars are
 * built after the page loads, behind a progress indicator. The view scrolls to the end when the
 * challenge began in an earlier month. Selection events raised while the calendars initialise, or
 * while the page clears them on leaving, are ignored. The focus handlers track the last calendar
 * touched so that only its selection has to be cleared.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Seven.Common;
using Seven.Model;
using WinRTXamlToolkit.Controls.Extensions;
using WPControls;
using SelectionChangedEventArgs = WPControls.SelectionChangedEventArgs;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

namespace Seven.Views
{
    public sealed partial class ChallengeCalendarPage
    {
        readonly NavigationHelper navigationHelper;

        public ChallengeCalendarPage()
        {
            InitializeComponent();
            navigationHelper = new NavigationHelper(this);
            navigationHelper.LoadState += navigationHelper_LoadState;
            navigationHelper.SaveState += navigationHelper_SaveState;
            Loaded += ChallengeCalendarPage_Loaded;
        }

        private void ChallengeCalendarPage_Loaded(object sender, RoutedEventArgs e)
        {
            #pragma warning disable 4014
            // Queued on the dispatcher so the handler returns at once and the building and delays
            // run as UI work. The 600 ms wait lets the page's entry transition finish before
            // calendars are added.
            Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, async () =>
            {
                // Delay so the initial page load transition could complete
                ProgressIndicator.Visibility = Visibility.Visible;
                await Task.Delay(600);

                var currentMonth = LoadMonths();

                // Wait for grid update and set scroll
                await Task.Delay(200);

                // LoadMonths returns true only when the challenge starts in today's month and
                // year. Otherwise earlier months sit above, so the view scrolls down to the latest
                // ones.
                if (!currentMonth)
                {
                    ScrollToCurrentMonth();
                }
                ProgressIndicator.Visibility = Visibility.Collapsed;
            });
            #pragma warning restore 4014
        }

        private double monthIndex;

        private void ScrollToCurrentMonth()
        {
            // ExtentHeight is the full content height, so this lands at the bottom of the stack.
            ContentRoot.ScrollToVerticalOffset(ContentRoot.ExtentHeight);
        }

        private bool LoadMonths()
        {
            var challenge = User.Default.CurrentChallenge;
            // With no current challenge, the range starts this month, so only the current and next
            // month are shown.
            var chStartDate = challenge == null ? DateTime.Now.WithoutDayTime() : challenge.StartDate.GetValueOrDefault().WithoutDayTime();
            DateTime chEndDate = DateTime.Now.WithoutDayTime();

            var todayInCh = chEndDate.Month == chStartDate.Month && chEndDate.Year == chStartDate.Year;

            if (todayInCh)
            {
                // We want to see past this month so add one month to end date
                chEndDate = chEndDate.AddMonths(1);
            }

            DateTime month = chStartDate;
            calendarsCount = 0;

            Calendar calender;
            // Advances one month at a time while month is not past chEndDate. calendarsCount,
            // reset just above, counts the calendars made here, and OnDateSelectionChanged uses it
            // to skip start-up events.
            for (; month <= chEndDate; month = month.AddMonths(1))
            {
                calendarsCount++;
                calender = new Calendar()
                {
                    SelectedDate = DateTime.Now,
                    ShowNavigationButtons = false,
                    Margin = new Thickness(0, 0, 0, 24),
                    CalendarItemStyle = Application.Current.Resources["CalendarItemStyle"] as Style,
                };

                // Binds two-way to SelectedDate on the inherited data context. This replaces the
                // local value set in the initializer, so every calendar reflects the same bound
                // date.
                calender.SetBinding(Calendar.SelectedDateProperty, new Binding() {Path = new PropertyPath("SelectedDate"), Mode = BindingMode.TwoWay});
                calender.SelectedMonth = month.Month;
                calender.SelectedYear = month.Year;
                calender.GotFocus += OnCalendarGotFocus;
                calender.LostFocus += OnCalendarLostFocus;
                calender.SelectionChanged += OnDateSelectionChanged;
                CalendarsPanel.Children.Add(calender);

                // The calendar whose month value equals today's WithoutDayTime value becomes the
                // initial lastFocusedCalendar. ResetCalendars can then clear it even if no
                // calendar ever got focus.
                if (month == DateTime.Now.WithoutDayTime())
                {
                    monthIndex = calendarsCount;
                    lastFocusedCalendar = calender;   
                }
            }
            return todayInCh;
        }

        private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedTo(e);
            App.Locator.CalendarPageViewModel.RefreshUI();
        }

        bool resettingCalendarSelectedItems;
        private int firstCallCounter;
        private int calendarsCount;
        private Calendar lastFocusedCalendar;

        /// <summary>
        /// Clears the selection of the last tracked calendar only. The flag makes
        /// OnDateSelectionChanged ignore the events this raises, and setting MinValue also pushes
        /// that value through the two-way binding.
        /// </summary>
        private void ResetCalendars()
        {
            if (lastFocusedCalendar != null)
            {
                resettingCalendarSelectedItems = true;
                if (lastFocusedCalendar.SelectedItem != null && lastFocusedCalendar.SelectedItem.IsSelected)
                {
                    lastFocusedCalendar.SelectedItem.IsSelected = false;
                }
                lastFocusedCalendar.SelectedDate = DateTime.MinValue;
                resettingCalendarSelectedItems = false;
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedFrom(e);
            ResetCalendars();
        }

        private void OnDateSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (resettingCalendarSelectedItems)
                return;
            // Skips the first calendarsCount * 2 selection events before any animation runs; with
            // three calendars, the first six calls return here.
            if (firstCallCounter < calendarsCount*2)
            {
                firstCallCounter++;
                return;
            }
            #pragma warning disable 4014
            Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, async () =>
            {
                // Fades the panel in over 1.2 s, holds it for 700 ms, then fades it out over 1.45
                // s, about 3.35 s in all. The handler does not wait for this sequence.
                await CircuitsCountPanel.FadeInCustom(TimeSpan.FromSeconds(1.2), new ExponentialEase());
                await Task.Delay(700);
                await CircuitsCountPanel.FadeOutCustom(TimeSpan.FromSeconds(1.45), new ExponentialEase());
            });
            #pragma warning restore 4014
        }

        private void OnCalendarLostFocus(object sender, RoutedEventArgs e)
        {
            var calendar = sender as Calendar;
            lastFocusedCalendar = calendar;
        }

        private void OnCalendarGotFocus(object sender, RoutedEventArgs e)
        {
            // Before the newly focused calendar takes over, the previously tracked calendar's
            // selected item is unselected, so only one calendar shows a selection.
            if (lastFocusedCalendar != null && lastFocusedCalendar.SelectedItem != null && lastFocusedCalendar.SelectedItem.IsSelected)
            {
                lastFocusedCalendar.SelectedItem.IsSelected = false;
            }
            lastFocusedCalendar = sender as Calendar;
        }
    }
}
