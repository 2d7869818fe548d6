// Stand-in for WPControls' Calendar (only the members ChallengeCalendarPage uses): a month view with
// real date selection. Setting SelectedDate selects that day when it lies in the month shown and raises
// SelectionChanged; nothing is drawn.
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace WPControls
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(DateTime selectedDate)
        {
            SelectedDate = selectedDate;
        }

        public DateTime SelectedDate { get; private set; }
    }

    public class CalendarItem : Button
    {
        public bool IsSelected { get; set; }
    }

    public class Calendar : Control
    {
        public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register("SelectedDate", typeof(DateTime), typeof(Calendar),
            new PropertyMetadata(DateTime.MinValue, (d, e) => ((Calendar)d).OnSelectedDateChanged()));

        private int selectedMonth = DateTime.Today.Month;
        private int selectedYear = DateTime.Today.Year;

        public DateTime SelectedDate
        {
            get { return (DateTime)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        public int SelectedMonth
        {
            get { return selectedMonth; }
            set { selectedMonth = value; SelectDay(); }
        }

        public int SelectedYear
        {
            get { return selectedYear; }
            set { selectedYear = value; SelectDay(); }
        }

        public bool ShowNavigationButtons { get; set; }
        public Style CalendarItemStyle { get; set; }
        public CalendarItem SelectedItem { get; private set; }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        private void OnSelectedDateChanged()
        {
            SelectDay();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(SelectedDate));
        }

        // The selected date's day item, when that day lies in the month shown.
        private void SelectDay()
        {
            if (SelectedItem != null)
            {
                SelectedItem.IsSelected = false;
            }
            bool shown = SelectedDate.Month == selectedMonth && SelectedDate.Year == selectedYear;
            SelectedItem = shown ? new CalendarItem { IsSelected = true } : null;
        }
    }
}
