/*
 * Shows a short countdown before a workout, playing a sound on each step and hiding itself at the
 * end. Setting IsRunning to true shows the control, rewinds RemainingTime to SecondsInterval,
 * fills the label and loads the sound. The 1.1-second timer only starts once the media has opened.
 * Each tick decrements the count, relabels and replays the sound until zero, which clears
 * IsRunning and collapses the control.
 */
using Seven.Common;
using Windows.ApplicationModel.Resources;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Seven.Views.UIComponents
{
    public sealed partial class SimpleCountDownTimer : UserControl
    {
        private ResourceLoader resourceLoader = new ResourceLoader();

        private DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// This is the number of steps per run. With 4, the label shows 4 on start, then 3, 2 and 1
        /// on the ticks, and the fourth tick ends the run.
        /// </summary>
        private int secondsInterval = 4;

        private int remainingTime = 0;

        public SimpleCountDownTimer()
        {
            InitializeComponent();

            timer.Interval = new System.TimeSpan(0, 0, 0, 0, 1100);
            timer.Tick += OnTimerTick;

            // The settings volume uses a 0 to 100 scale, so 75 becomes 0.75.
            MediaPlayer.Volume = Settings.Instance.Volume / 100.0f;

            MediaPlayer.Loaded += MediaPlayer_Loaded;
            MediaPlayer.MediaOpened += MediaPlayer_MediaOpened;
        }

        void MediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            // The first sound and the countdown begin together here, so nothing counts until the
            // file has opened.
            MediaPlayer.Play();
            timer.Start();
        }

        void MediaPlayer_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void OnTimerTick(object sender, object e)
        {
            RemainingTime -= 1;
            // Reaching zero clears IsRunning, which stops the timer, hides the control and resets
            // RemainingTime to SecondsInterval; no label or beep follows.
            if (RemainingTime == 0)
            {
                IsRunning = false;
                return;
            }
            lblStartingIn.Text = resourceLoader.GetString("Starting in").Replace("%d", RemainingTime.ToString());
            MediaPlayer.Play();
        }

        public static DependencyProperty IsRunningProperty = DependencyProperty.Register("IsRunning", typeof(bool), typeof(SimpleCountDownTimer), new PropertyMetadata(false, OnIsRunningChanged));

        public bool IsRunning
        {
            get { return (bool)GetValue(IsRunningProperty); }
            set
            {
                // Both this setter and OnIsRunningChanged call the internal start or stop method
                // when the value changes.
                SetValue(IsRunningProperty, value);
                if (value)
                {
                    StartInternal();
                }
                else
                {
                    StopInternal();
                }
            }
        }

        private static void OnIsRunningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as SimpleCountDownTimer;
            // Bindings and SetValue bypass the CLR setter, so in those cases this callback is what
            // starts or stops the countdown.
            if ((bool)e.NewValue)
            {
                self.StartInternal();
            }
            else
            {
                self.StopInternal();
            }
        }

        public int SecondsInterval
        {
            get { return secondsInterval; }
            set
            {
                secondsInterval = value;
            }
        }

        public int RemainingTime
        {
            get { return remainingTime; }
            set
            {
                remainingTime = value;
            }
        }

        public void Start()
        {
            if (IsRunning)
            {
                return;
            }
            IsRunning = true;
            StartInternal();
        }

        private void StartInternal()
        {
            RemainingTime = SecondsInterval;
            // Replaces the %d placeholder in the localized text with the count.
            lblStartingIn.Text = resourceLoader.GetString("Starting in").Replace("%d", RemainingTime.ToString());
            MediaPlayer.Volume = Settings.Instance.Volume / 100.0f;
            Visibility = Visibility.Visible;

            // MediaOpened, not this call, plays the sound and starts the timer.
            MediaPlayer.LoadFromFile("Assets/Audio/General/cycleRotation.wav");
        }

        public void Stop()
        {
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
            StopInternal();
        }

        private void StopInternal()
        {
            MediaPlayer.Stop();
            timer.Stop();
            // Rewinds the count and hides the control, whether the run reached zero or was stopped
            // early.
            RemainingTime = SecondsInterval;
            Visibility = Visibility.Collapsed;
        }
    }
}
