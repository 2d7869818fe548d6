/*
 * Backs the calendar page with a selected date and the number of circuits the user's current
 * challenge assigns to that date. It offers that count both as a number and as upper-cased
 * localized text. Changing the date announces the formatted text, which reads the count again. A
 * lazily created command shows a localized info dialog.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Seven.Model;
using System;
using System.Windows.Input;
using Windows.ApplicationModel.Resources;
using Windows.Storage;
using Windows.UI.Popups;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Imaging;

namespace Seven.ViewModel
{
    public class CalendarPageViewModel : ViewModelBase
    {
        private DateTime selectedDate;
        ResourceLoader resourceLoader = new ResourceLoader();

        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }
            set
            {
                Set<DateTime>(ref selectedDate, value);
                RaisePropertyChanged(() => FormattedCircuitsCount);
            }
        }

        public string FormattedCircuitsCount
        {
            get
            {
                // Exactly one uses the singular resource. Zero or more than one use the plural, so
                // 0 and 3 both use "Circuits".
                int circuitsCount = CircuitsCount;
                string toReturn = string.Empty;

                if (circuitsCount == 1)
                {
                    toReturn = circuitsCount + " " + resourceLoader.GetString("Circuit");
                }
                else
                {
                    toReturn = circuitsCount + " " + resourceLoader.GetString("Circuits");
                }

                // The whole string is upper-cased, including the localized word.
                return toReturn.ToUpper();
            }
        }

        public int CircuitsCount
        {
            get
            {
                // Stays zero when the user has no current challenge.
                int circuitsCount = 0;
                if(User.Default.CurrentChallenge != null)
                {
                    circuitsCount = User.Default.CurrentChallenge.GetCircuits(SelectedDate);
                }
                return circuitsCount;
            }
        }

        ICommand showInfoCommand;
        public ICommand ShowInfoCommand
        {
            get
            {
                // Created on first use and reused afterwards.
                if (showInfoCommand == null)
                {
                    showInfoCommand = new RelayCommand(ShowInfoAction);
                }
                return showInfoCommand;
            }
        }

        public void ShowInfoAction()
        {
            string title = resourceLoader.GetString("Calendar");
            string content = resourceLoader.GetString("CalendarDescription");
            // The resource text holds literal backslash-n pairs, and this turns them into real
            // line breaks.
            content = content.Replace("\\n", Environment.NewLine);
            MessageDialog message = new MessageDialog(content, title);
            // The dialog task is not awaited, so the method returns while the dialog is still
            // open.
            message.ShowAsync();
        }

        public void RefreshUI()
        {
        }
    }
}
