/*
 * Lets the user set up reminders that are stored in Settings.Instance. The constructor copies each
 * stored toggle, time and text value into the page's controls. Each toggle and time picker handler
 * writes the control's current value straight back to Settings.Instance. The two text buttons
 * share one input dialog, which is built the first time it is needed, and a new text is saved only
 * when the user confirms. On leaving the page, the configured reminders are rebuilt through
 * NotificationHelper, but only if the user has a current challenge.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Seven.Challenge;
using Seven.Common;
using Seven.Model;
using Windows.UI;
using Windows.UI.Xaml.Media;


// The Basic Page item template is documented at http://go.microsoft.com/fwlink/?LinkId=234237

namespace Seven.Views
{
    /// <summary>
    /// A basic page that provides characteristics common to most applications.
    /// </summary>
    public sealed partial class RemindersSettingsPage : Page
    {
        private NavigationHelper navigationHelper;
        

        #region inputDialog

        /// <summary>
        /// The dialog and its text box are created once, on the first call to ShowInputDialog, and
        /// reused after that. The click handlers read txtInput once the dialog has closed.
        /// </summary>
        private ContentDialog inputDialog;
        private TextBox txtInput;
        /// <summary>
        /// Supplies the localized captions for the dialog's buttons and title.
        /// </summary>
        Windows.ApplicationModel.Resources.ResourceLoader resourceLoader = new Windows.ApplicationModel.Resources.ResourceLoader();

        #endregion

        public RemindersSettingsPage()
        {
            this.InitializeComponent();
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += this.navigationHelper_LoadState;
            this.navigationHelper.SaveState += this.navigationHelper_SaveState;

            // If these assignments raise the Toggled or TimeChanged handlers, those handlers only
            // write the same values back to Settings.Instance.
            this.btnLostAHeartReminder.IsOn = Settings.Instance.LostAHeartReminder;

            this.lblEverydayReminderText.Text = Settings.Instance.EverydayReminderText;
            this.btnEveydayReminder.IsOn = Settings.Instance.EverydayReminder;
            this.everydayReminderTimePicker.Time = Settings.Instance.EverydayReminderTime;

            this.lblWhenIMLazyText.Text = Settings.Instance.WhenIMLazyReminderText;
            this.btnWhenIMLazyReminder.IsOn = Settings.Instance.WhenIMLazyReminder;
            this.whenIMLazyTimePicker.Time = Settings.Instance.WhenIMLazyReminderTime;
        }

        /// <summary>
        /// Gets the <see cref="NavigationHelper"/> associated with this <see cref="Page"/>.
        /// </summary>
        public NavigationHelper NavigationHelper
        {
            get { return this.navigationHelper; }
        }

        private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
        }
        /// <summary>
        /// Invoked when the <see cref="Page"/> is a target of navigation.
        /// </summary>
        /// <param name="e">Event data that describes how this page was reached.  The Parameter
        /// property is typically used to configure the page.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            navigationHelper.OnNavigatedFrom(e);
            
            // Reminders are rescheduled once, when the page is left, rather than on each change.
            // With no current challenge, the changed settings are stored but nothing is
            // rescheduled.
            if(User.Default.CurrentChallenge != null)
                NotificationHelper.UpdateConfiguredReminders();
            
        }
        private void BtnLostAHeartReminder_OnToggled(object sender, RoutedEventArgs e)
        {
            // The write is skipped while the named control field is still null, so the setting is
            // only ever taken from an existing control.
            if (btnLostAHeartReminder != null)
            {
                Settings.Instance.LostAHeartReminder = btnLostAHeartReminder.IsOn;
            }
        }
        
        private void BtnEveydayReminder_OnToggled(object sender, RoutedEventArgs e)
        {
            if (btnEveydayReminder != null)
            {
                Settings.Instance.EverydayReminder = btnEveydayReminder.IsOn;
            }
        }

        private void EverydayReminderTimePicker_OnTimeChanged(object sender, TimePickerValueChangedEventArgs e)
        {
            if (everydayReminderTimePicker != null)
            {
                Settings.Instance.EverydayReminderTime = everydayReminderTimePicker.Time;
            }
        }

        private void BtnWhenIMLazyReminder_OnToggled(object sender, RoutedEventArgs e)
        {
            if (btnWhenIMLazyReminder != null)
            {
                Settings.Instance.WhenIMLazyReminder = btnWhenIMLazyReminder.IsOn;
            }
        }

        private void WhenIMLazyTimePicker_OnTimeChanged(object sender, TimePickerValueChangedEventArgs e)
        {
            if (whenIMLazyTimePicker != null)
            {
                Settings.Instance.WhenIMLazyReminderTime = whenIMLazyTimePicker.Time;
            }
        }

        private async void BtnWhenImLazyReminderText_OnClick(object sender, RoutedEventArgs e)
        {
            // The dialog opens with the stored text. On Done, the edited text goes both to
            // Settings.Instance and to the label. On Cancel, ShowInputDialog returns false, and
            // both stay as they were.
            var dialogResult = await ShowInputDialog(Settings.Instance.WhenIMLazyReminderText);
            if (dialogResult)
            {
                Settings.Instance.WhenIMLazyReminderText = txtInput.Text;
                lblWhenIMLazyText.Text = txtInput.Text;
            }
        }

        private async void BtnEverydayReminderText_OnClick(object sender, RoutedEventArgs e)
        {
            var dialogResult = await ShowInputDialog(Settings.Instance.EverydayReminderText);
            if (dialogResult)
            {
                Settings.Instance.EverydayReminderText = txtInput.Text;
                lblEverydayReminderText.Text = txtInput.Text;
            }
        }
        

        /// <summary>
        /// Returns true only when the primary (Done) button closed the dialog. In every case the
        /// caller reads the entered text from txtInput afterwards.
        /// </summary>
        private async Task<bool> ShowInputDialog(string defaultInput)
        {
            if (inputDialog == null)
            {
                inputDialog = new ContentDialog();
                // All captions are shown in upper case.
                var cancelCaption = resourceLoader.GetString("Cancel").ToUpper();
                var doneCaption = resourceLoader.GetString("Done").ToUpper();
                inputDialog.PrimaryButtonText = doneCaption;
                inputDialog.SecondaryButtonText = cancelCaption;
                // The application resources must hold Brush values under these keys, because the
                // casts are direct.
                inputDialog.Background = (Brush)App.Current.Resources["ApplicationBackgroundColor"];
                inputDialog.Foreground = (Brush)App.Current.Resources["ApplicationHeaderColor"];
                var dialogCaption = resourceLoader.GetString("Reminder Text").ToUpper();
                inputDialog.Title = dialogCaption;
                // On creation, the initial text is set here. On later calls, the else branch
                // replaces the text left over from the previous edit.
                txtInput = new TextBox() { Text = defaultInput };
                // Selecting all the text on focus means that typing replaces the old reminder text
                // instead of adding to it.
                txtInput.GotFocus += (s, args) => txtInput.SelectAll();
                inputDialog.Content = txtInput;
            }
            else
            {
                txtInput.Text = defaultInput;
            }

            ContentDialogResult result = await inputDialog.ShowAsync();

            // Cancel gives Secondary, so this returns false. Any other way of closing the dialog
            // without Done also returns false.
            return result == ContentDialogResult.Primary;
        }
    }
}
