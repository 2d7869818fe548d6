/*
 * Exposes the current challenge's state and a seven-day chart of workout circuits for a tracking
 * panel, reading every value from User.Default. Challenge properties fall back to fixed defaults
 * when there is no current challenge: 3 hearts, 0 progress and 0 days. The chart collection is
 * created lazily on first read and filled by RefreshChartData. Load subscribes to
 * User.Default.DataUpdated, so each update rebuilds the chart, and RefreshUI then raises change
 * notifications on the window dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Windows.UI;
using Windows.UI.Xaml.Media;
using GalaSoft.MvvmLight;

using Seven.Model;
using Seven.Model.Charting;
using GalaSoft.MvvmLight.Command;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.ApplicationModel.Resources;

namespace Seven.ViewModel
{
    public class TrackPanelViewModel : ViewModelBase
    {
        private ObservableCollection<DataPoint<string, int>> workoutCircuitsForLastWeek;
        private ResourceLoader loader = new ResourceLoader();

        public TrackPanelViewModel()
        {

        }

        public SolidColorBrush DaysColor 
        {
            get 
            {
                // Zero or fewer hearts selects the failure brush; with no challenge the count is
                // 3, so the green brush is returned.
                if (ChallengeHeartsCount <= 0)
                {
                    return (SolidColorBrush)Application.Current.Resources["ChallengeFailRedColor"];
                }

                return (SolidColorBrush)Application.Current.Resources["PrimaryGreenColor"];
            }
        }

        public int ChallengeHeartsCount
        {
            get
            {
                if (User.Default.CurrentChallenge == null)
                {
                    return 3;
                }

                return   User.Default.CurrentChallenge.Hearts; 
            }
        }

        public double WorkoutChallangePercentage
        {
            get 
            {
                if (User.Default.CurrentChallenge == null)
                {
                    return 0;
                }

                return  User.Default.CurrentChallenge.Progress;
            }
        }

        public string FormattedWorkoutChallengePercentage
        {
            get
            {
                // The cast truncates rather than rounds, so a progress of 99.7 is shown as "99%".
                string progressPercentage = string.Format("{0}%", (int)WorkoutChallangePercentage);

                return progressPercentage;
            }
        }

        
        public int WorkoutChallangeDays
        {
            get 
            {
                if (User.Default.CurrentChallenge == null)
                {
                    return 0;
                }

                return User.Default.CurrentChallenge.ProgressDays; 
            }
        }

        public string FormattedWorkoutChallengeDays
        {
            get
            {
                string progressDays = string.Empty;

                // Only exactly 1 takes the singular "Day" resource; 0 and every other count use
                // the plural "Days" resource.
                if (WorkoutChallangeDays != 1)
                {
                    progressDays =  string.Format("{0} {1}", WorkoutChallangeDays, loader.GetString("Days"));
                }
                else
                {
                    progressDays =  string.Format("{0} {1}", WorkoutChallangeDays, loader.GetString("Day"));
                }

                return progressDays.ToUpper();
            }
        }

        public double WorkoutPercentageAngle
        {
            get
            {
                // Maps percent to degrees, for example 50 becomes 180 and 25 becomes 90.
                double value = (WorkoutChallangePercentage * 360) / 100;
                // A full 100% is held at 359.99 instead of 360, so the angle always stays below a
                // full turn.
                if (value == 360)
                {
                    value = 359.99;
                }
                return value;
            }
        }

        public ObservableCollection<DataPoint<string, int>> WorkoutCircuitsForLastWeek
        {
            get
            {
                // The field is assigned before RefreshChartData runs, because that method reads
                // this property; refreshing first would re-enter this branch without end.
                if (workoutCircuitsForLastWeek == null)
                {
                    workoutCircuitsForLastWeek = new ObservableCollection<DataPoint<string, int>>();
                    RefreshChartData();
                }

                return workoutCircuitsForLastWeek;
            }
        }

 
        
        public void RefreshChartData()
        {
            WorkoutCircuitsForLastWeek.Clear();
            // The window covers today and the six days before it, oldest first; if today is
            // Wednesday, the points run from last Thursday to this Wednesday.
            var firstDay = DateTime.Now.AddDays(-6);

            for (int i = 0; i < 7; i++)
            {
                var day = firstDay.AddDays(i);
                int circuits = User.Default.GetCircuits(day);
                WorkoutCircuitsForLastWeek.Add(new DataPoint<string, int>(GetLocalizedShortNameOfDayOfWeek(day.DayOfWeek), circuits));
            }

            // Each rebuild is followed by property notifications, including for the collection
            // itself.
            RefreshUI();
        }

        void OnUserDataUpdated(object sender, EventArgs args)
        {
            RefreshChartData();
        }

        public void RefreshUI()
        {
            // The returned async operation is not awaited, so RefreshUI returns before the
            // notifications are raised on the UI thread.
            Window.Current.Dispatcher.RunAsync(
                CoreDispatcherPriority.Normal,
                () =>
                {
                    RaisePropertyChanged(() => FormattedWorkoutChallengeDays);
                    RaisePropertyChanged(() => FormattedWorkoutChallengePercentage);
                    RaisePropertyChanged(() => ChallengeHeartsCount);

                    RaisePropertyChanged(() => WorkoutCircuitsForLastWeek);
                    RaisePropertyChanged(() => WorkoutPercentageAngle);
                    RaisePropertyChanged(() => DaysColor);
             
                });
        }

        private string GetLocalizedShortNameOfDayOfWeek(DayOfWeek dayofWeek)
        {
            // The label is the current UI culture's abbreviated day name in upper case, for
            // example "WED" under an English culture.
            string localizedDayName = CultureInfo.CurrentUICulture.DateTimeFormat.GetAbbreviatedDayName(dayofWeek).ToUpper();
            return localizedDayName;
        }

        public void Load()
        {
            // Each call adds one more handler, so calling Load twice makes every data update
            // rebuild the chart twice.
            User.Default.DataUpdated += OnUserDataUpdated;
        }
    }

}
