/*
 * Shows the exercise and rest interval lengths from the shared Settings singleton as seconds
 * labels, and lets the user change each one through a single slider dialog that is built on first
 * use and reused afterwards. Each button handler awaits ShowSliderDialog with its own range and
 * step. Only when the Done button closes the dialog does it read the shared slider field, store
 * the whole-second value in Settings and refresh the labels through LoadSettings. Reset stores the
 * WorkoutSessionConfig defaults and refreshes the same way. Navigation events are forwarded to a
 * NavigationHelper whose load and save handlers are empty.
 */
using Seven.Common;
using Seven.WorkoutSessionInfo;
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Seven.Views
{
    public sealed partial class IntervalsSettingsPage : Page
    {
        private NavigationHelper navigationHelper;
        /// <summary>
        /// These dialog controls are created lazily by ShowSliderDialog. The slider stays null
        /// until the first dialog is shown, and the button handlers read its value after the dialog
        /// closes.
        /// </summary>
        private TextBlock lblSliderValue;
        private ContentDialog sliderDialog;
        private Slider slider;
        ResourceLoader resourceLoader = new ResourceLoader();
        
        public IntervalsSettingsPage()
        {
            this.InitializeComponent();
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += this.navigationHelper_LoadState;
            this.navigationHelper.SaveState += this.navigationHelper_SaveState;

            // The labels are filled once here. Later changes reach them only because the button
            // handlers call LoadSettings again.
            LoadSettings();
        }

        /// <summary>
        /// Writes each Settings interval as the number, the localized "Sec" string and a period, so
        /// an interval of 30 shows as 30 followed by that string and a dot.
        /// </summary>
        private void LoadSettings()
        {
            // Exercise Interval
            string strExerciseInterval = $"{Settings.Instance.ExerciseInterval} {resourceLoader.GetString("Sec")}.";
            lblExerciseTime.Text = strExerciseInterval;

            // Rest Interval
            string strRestInterval = $"{Settings.Instance.RestInterval} {resourceLoader.GetString("Sec")}.";
            lblRestTime.Text = strRestInterval;
        }


        private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
          
        }

        private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {

        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            this.navigationHelper.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            this.navigationHelper.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Overwrites both stored intervals with the config defaults, then re-reads them into the
        /// labels.
        /// </summary>
        private void BtnResetToDefault_OnClick(object sender, RoutedEventArgs e)
        {
            Settings.Instance.ExerciseInterval = WorkoutSessionConfig.DefaultExerciseInterval;
            Settings.Instance.RestInterval = WorkoutSessionConfig.DefaultRestInterval;

            LoadSettings();
        }

        private async void BtnRestTime_OnClick(object sender, RoutedEventArgs e)
        {
            string title = resourceLoader.GetString("Rest").ToUpper();

            // Rest time ranges from 5 to 30 seconds in steps of 1, and the slider starts at the
            // stored value.
            bool bOk = await ShowSliderDialog(title, 5, 30, 1, Settings.Instance.RestInterval);

            if (bOk)
            {
                // The cast drops any fraction of the slider's double value before it is stored as
                // whole seconds.
                Settings.Instance.RestInterval = (int)slider.Value;
                LoadSettings();
            }
        }

        private async void BtnExerciseTime_OnClick(object sender, RoutedEventArgs e)
        {
            string title = resourceLoader.GetString("Exercise").ToUpper();

            // Exercise time ranges from 15 to 90 seconds in steps of 5.
            bool bOk = await ShowSliderDialog(title, 15, 90, 5, Settings.Instance.ExerciseInterval);

            if (bOk)
            {
                Settings.Instance.ExerciseInterval = (int)slider.Value;
                LoadSettings();
            }
        }

        /// <summary>
        /// Returns true only when the primary Done button closes the dialog; Cancel or any other
        /// dismissal gives false.
        /// </summary>
        private async Task<bool> ShowSliderDialog(string title, int minimum, int maximum, int increments, int currentSliderValue)
        {
            // The first call builds the dialog, label and slider. Later calls only reconfigure
            // them, so both buttons share one dialog and one slider.
            if (sliderDialog == null)
            {
                sliderDialog = new ContentDialog();
                sliderDialog.RequestedTheme = ElementTheme.Light;
                sliderDialog.Title = title.ToUpper();
                sliderDialog.Background = (Brush)Application.Current.Resources["ApplicationBackgroundColor"];
                sliderDialog.Foreground = (Brush)Application.Current.Resources["ApplicationHeaderColor"];
                sliderDialog.PrimaryButtonText = resourceLoader.GetString("Done").ToUpper();
                sliderDialog.SecondaryButtonText = resourceLoader.GetString("Cancel").ToUpper();

                StackPanel stackPanel = new StackPanel();
                lblSliderValue = new TextBlock
                {
                    HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Center,
                    TextAlignment = TextAlignment.Center,
                    Text = $"{currentSliderValue} {resourceLoader.GetString("Sec")}.",
                    FontFamily = (FontFamily)Windows.UI.Xaml.Application.Current.Resources["ApplicationFontFamily"],
                    FontSize = 24,
                    Foreground= (Brush)Windows.UI.Xaml.Application.Current.Resources["SecondaryOrangeColor"]
                };
                stackPanel.Children.Add(lblSliderValue);

                slider = new Slider
                {
                    Maximum = maximum,
                    Minimum = minimum,
                    StepFrequency = increments,
                    Value = currentSliderValue,
                };
                slider.Value = currentSliderValue;
                // Keeps the label in step with the slider while it is dragged. The handler is
                // attached only once, because the slider is created only once.
                slider.ValueChanged += (s, args) =>
                {
                    lblSliderValue.Text = $"{args.NewValue} {resourceLoader.GetString("Sec")}.";
                };

                stackPanel.Children.Add(slider);

                sliderDialog.Content = stackPanel;
            }
            else
            {
                // The range is set before Value so the new value is not clamped to the previous
                // range. For example, a rest value of 10 would be raised to 15 if the exercise
                // minimum were still in place.
                slider.Minimum = minimum;
                slider.Maximum = maximum;
                slider.StepFrequency = increments;

                sliderDialog.Title = title.ToUpper();
                // If the new value differs from the old one, setting it raises ValueChanged, which
                // rewrites the label.
                slider.Value = currentSliderValue;
            }

            ContentDialogResult result = await sliderDialog.ShowAsync();

            return (result == ContentDialogResult.Primary);
        }
    }
}
