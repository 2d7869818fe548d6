/*
 * Draws a shrinking pie-shaped countdown for an exercise or rest interval and drives it with a
 * DispatcherTimer. The State dependency property is the control point: its change callback routes
 * to the internal start, pause and stop methods, which start or stop the main timer and switch
 * between the paused and running looks. Each main tick queues a one-second decrement on the
 * dispatcher. That decrement redraws the slice and label through RemainingSecondsInternal, and at
 * zero it raises Finished and resets; Tick is raised on every main tick. Tick marks and the inner
 * mask are rebuilt whenever the size or the interval type changes, because both depend on the
 * radius or on MaxSeconds.
 */
using Seven.Common;
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Shapes;

namespace Seven.Views.UIComponents
{
    public sealed partial class PieTickTimer : UserControl
    {
        /// <summary>
        /// Radial tick lines currently added to LayoutRoot, kept so the next rebuild can remove
        /// them from the layout.
        /// </summary>
        private List<Line> lines;

        /// <summary>
        /// Backing count of seconds left. Writing it through RemainingSecondsInternal redraws with
        /// animation, while resets write this field directly and redraw without animation.
        /// </summary>
        private int remainingSecondsInternal;

        /// <summary>
        /// Main per-second timer; SetupTimer sets its interval to just under one second.
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// One-second timer that holds the countdown at the half-way point when
        /// IsSwitchSidePauseRequired is set; its tick stops it and restarts the main timer.
        /// </summary>
        private DispatcherTimer switchSideTimer;

        /// <summary>
        /// Base label size computed in UpdateShape as a third of the diameter. It hides the
        /// inherited FontSize so the paused and running looks can restore it.
        /// </summary>
        private new double FontSize;

        /// <summary>
        /// The default is the exercise interval setting, read once when the type is initialized
        /// rather than per instance.
        /// </summary>
        public static DependencyProperty RemainingSecondsProperty = DependencyProperty.Register("RemainingSeconds", typeof(int), typeof(PieTickTimer), new PropertyMetadata(Settings.Instance.ExerciseInterval));

        /// <summary>
        /// Setting State from code or a binding runs StateChangedCallback, which performs the
        /// matching start, pause or stop.
        /// </summary>
        public static DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(WorkoutSessionInfo.TimerState), typeof(PieTickTimer), new PropertyMetadata(WorkoutSessionInfo.TimerState.Stopped, StateChangedCallback));

        /// <summary>
        /// Defaults to the exercise interval; a change rebuilds the ticks and resets the count.
        /// </summary>
        public static readonly DependencyProperty IsExerciseIntervalProperty = DependencyProperty.Register("IsExerciseInterval", typeof(bool), typeof(PieTickTimer), new PropertyMetadata(true, OnIsExerciseIntervalPropertyChanged));

        /// <summary>
        /// Read on each main tick; when true, the countdown halts for one second at half of
        /// MaxSeconds.
        /// </summary>
        public static DependencyProperty IsSwitchSidePauseRequiredProperty = DependencyProperty.Register("IsSwitchSidePauseRequired", typeof(bool), typeof(PieTickTimer), new PropertyMetadata(false));

        private void PieTickTimer_Loaded(object sender, RoutedEventArgs e)
        {
            // Sizes the pie from the declared Width and Height rather than from the measured size.
            UpdateShape(new Size(Width, Height));
        }

        private void LoadTickShapes()
        {
            // Removes the previous rebuild's lines from the layout before drawing a new set.
            foreach (var l in lines)
            {
                LayoutRoot.Children.Remove(l);
            }
            var center = new Point(MainPieSlice.Radius, MainPieSlice.Radius);
            // There is one tick per second of the interval. With MaxSeconds 30 the step is 12
            // degrees, giving lines at 0, 12, up to 348.
            var step = 360.0f / MaxSeconds;
            for (var a = 0.00; a < 360; a += step)
            {
                // Angle 0 points straight up and angles grow clockwise. Sine gives the horizontal
                // offset and minus cosine the vertical one, each scaled by the radius, with pixel
                // nudges of 1 and 0.5.
                var x = MainPieSlice.Radius + (Math.Sin(a * (Math.PI / 180.00)) * MainPieSlice.Radius) + 1;
                var y = MainPieSlice.Radius - (Math.Cos(a * (Math.PI / 180.00)) * MainPieSlice.Radius) + 0.5;

                // Each line runs from the centre to the rim in the background colour, so it shows
                // as a gap cutting through the coloured slice.
                var l = new Line()
                {
                    X1 = center.X,
                    Y1 = center.Y,
                    Stroke = (Brush)Application.Current.Resources["ApplicationBackgroundColor"],
                    StrokeThickness = 2,
                    X2 = x,
                    Y2 = y
                };
                lines.Add(l);
                LayoutRoot.Children.Add(l);
            }
            // Puts the inner mask above the tick lines and the label above the mask, so the ticks
            // only show in the outer ring.
            Canvas.SetZIndex(MainEllipseMask, 1);
            Canvas.SetZIndex(TextBorder, 2);
        }

        public int RemainingSeconds
        {
            get { return (int)GetValue(RemainingSecondsProperty); }
            set
            {
                // Equal values are skipped, so an unchanged count raises no property change.
                if (value == RemainingSeconds)
                {
                    return;
                }
                SetValue(RemainingSecondsProperty, value);
            }
        }

        private int RemainingSecondsInternal
        {
            get { return remainingSecondsInternal; }
            set
            {
                remainingSecondsInternal = value;
                // Mirrors the count into the public property, then animates the slice by one
                // second's sweep.
                RemainingSeconds = value;
                UpdateUI(true);
            }
        }

        /// <summary>
        /// Full length of the current interval, read from settings on every access, so a changed
        /// setting takes effect at the next reset.
        /// </summary>
        public int MaxSeconds
        {
            get
            {
                if (IsExerciseInterval)
                {
                    return Settings.Instance.ExerciseInterval;
                }
                else
                {
                    return Settings.Instance.RestInterval;
                }
            }
        }

        public int ElapsedSeconds
        {
            get { return MaxSeconds - RemainingSecondsInternal; }
        }

        private static void StateChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if ((WorkoutSessionInfo.TimerState)e.NewValue == (WorkoutSessionInfo.TimerState)e.OldValue)
            {
                return;
            }
            var self = sender as PieTickTimer;
            var newState = (WorkoutSessionInfo.TimerState)e.NewValue;
            // Only a transition out of Started animates; other transitions snap straight to the
            // new look.
            var animate = ((WorkoutSessionInfo.TimerState)e.OldValue == WorkoutSessionInfo.TimerState.Started);

            switch (newState)
            {
                case WorkoutSessionInfo.TimerState.Paused:
                    self.PauseInternal(animate);
                    break;

                case WorkoutSessionInfo.TimerState.Started:
                    // Only a resume from Paused animates into the running look. A state with no
                    // case here, such as Timeout, changes nothing.
                    self.StartInternal((WorkoutSessionInfo.TimerState)e.OldValue == WorkoutSessionInfo.TimerState.Paused);
                    break;

                case WorkoutSessionInfo.TimerState.Stopped:
                    self.StopInternal(animate);
                    break;
            }
        }

        public WorkoutSessionInfo.TimerState State
        {
            get { return (WorkoutSessionInfo.TimerState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        private static void OnIsExerciseIntervalPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var self = dependencyObject as PieTickTimer;
            if ((bool)e.NewValue == (bool)e.OldValue)
            {
                return;
            }
            // Redraws the ticks for the new MaxSeconds and resets the count to the full new
            // interval.
            self.LoadTickShapes();
            self.SetupTimer();
        }

        public bool IsExerciseInterval
        {
            get { return (bool)GetValue(IsExerciseIntervalProperty); }
            set { SetValue(IsExerciseIntervalProperty, value); }
        }

        private void SetupTimer()
        {
            int timerFix;
            if (IsExerciseInterval)
            {
                timerFix = 36;
            }
            else
            {
                timerFix = 18;
            }
            // Exercise ticks fire every 964 ms and rest ticks every 982 ms.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 1000 - timerFix);
            // Written to the field so the full pie is drawn without animation.
            remainingSecondsInternal = MaxSeconds;
            UpdateUI(false);
        }

        public bool IsSwitchSidePauseRequired
        {
            get { return (bool)GetValue(IsSwitchSidePauseRequiredProperty); }
            set
            {
                SetValue(IsSwitchSidePauseRequiredProperty, value);
            }
        }

        private double CurrentAngle
        {
            get
            {
                try
                {
                    // This is the share of the circle still left: 15 of 30 seconds gives 180
                    // degrees. A full 360 is held at 359.999.
                    var angle = 360.0 * RemainingSecondsInternal / MaxSeconds;

                    if (angle == 360)
                    {
                        angle = 359.999;
                    }

                    return angle;
                }
                catch (Exception)
                {
                    return 0.00;
                }
            }
        }

        private double OldAngle
        {
            get
            {
                try
                {
                    // This is the angle one second earlier, used as the animation start. With 30
                    // seconds and 14 left, the sweep runs from 180 to 168.
                    var angle = CurrentAngle + (360.0 / MaxSeconds);
                    if (angle == 360)
                    {
                        angle = 359.999;
                    }

                    return angle;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public void Start()
        {
            if (State == WorkoutSessionInfo.TimerState.Started)
            {
                return;
            }
            // Coming from Paused animates back into the running look; setting State below also
            // runs the callback's start path.
            var animate = State == WorkoutSessionInfo.TimerState.Paused;
            State = WorkoutSessionInfo.TimerState.Started;
            StartInternal(animate);
        }

        private void StartInternal(bool animate)
        {
            if (!this.IsEnabled)
            {
                return;
            }
            SwitchToRunningUI(animate);
            timer.Start();
        }

        public void Pause()
        {
            if (State == WorkoutSessionInfo.TimerState.Paused || State == WorkoutSessionInfo.TimerState.Stopped)
            {
                return;
            }
            // This line is reached only from Started or Timeout, so only a running timer animates
            // into the paused look.
            var animate = State == WorkoutSessionInfo.TimerState.Started;
            State = WorkoutSessionInfo.TimerState.Paused;
            PauseInternal(animate);
        }

        private void PauseInternal(bool animate)
        {
            if (!this.IsEnabled)
            {
                return;
            }
            timer.Stop();
            SwitchToPausedUI(animate);
        }

        public void Stop()
        {
            if (State == WorkoutSessionInfo.TimerState.Stopped)
            {
                return;
            }
            // A disabled control ignores Stop and leaves State unchanged.
            if (!this.IsEnabled)
            {
                return;
            }
            State = WorkoutSessionInfo.TimerState.Stopped;
            StopInternal(false);
        }

        /// <summary>
        /// Rewinds to the full interval and redraws a full pie. showPausedState selects either an
        /// animated paused look, which the callback uses when stopping a running timer, or a plain
        /// running look.
        /// </summary>
        private void StopInternal(bool showPausedState)
        {
            timer.Stop();
            remainingSecondsInternal = MaxSeconds;
            UpdateUI(false);
            if (showPausedState)
            {
                SwitchToPausedUI(true);
            }
            else
            {
                SwitchToRunningUI(false);
            }
        }

        private void OnSwitchSideTimerTick(object sender, object e)
        {
            // The side-switch pause lasts exactly one tick of this timer.
            switchSideTimer.Stop();
            var self = this;
            #pragma warning disable 4014
            // The queued work restores the running look, counts the second spent paused and raises
            // Tick after the decrement. The main timer restarts before this queued work runs.
            Dispatcher.RunAsync(CoreDispatcherPriority.High, () => {
                SwitchToRunningUI(true);
                self.RemainingSecondsInternal -= 1;
                self.OnTick();
            });
            #pragma warning restore 4014
            timer.Start();
        }

        private void OnTimerTick(object sender, object e)
        {
            var self = this;
            #pragma warning disable 4014
            // DispatcherTimer ticks on the UI thread, so this work runs only after the handler
            // returns. The Tick raised at the end therefore fires before the decrement is applied.
            Dispatcher.RunAsync(CoreDispatcherPriority.High, () => {
                self.RemainingSecondsInternal -= 1;
                if (self.RemainingSecondsInternal == 0)
                {
                    timer.Stop();
                    // Timeout has no case in StateChangedCallback, so the reset is done explicitly
                    // after Finished is raised.
                    self.State = WorkoutSessionInfo.TimerState.Timeout;
                    self.OnFinished();
                    self.StopInternal(false);
                }
                else if (self.IsSwitchSidePauseRequired && self.RemainingSecondsInternal == (self.MaxSeconds / 2))
                {
                    // The half-way check uses integer division, so with MaxSeconds 45 the pause
                    // starts at 22 seconds left. The main timer waits while switchSideTimer runs
                    // for its one second.
                    timer.Stop();
                    switchSideTimer.Start();
                    self.SwitchToPausedUI(true);
                }
            });
            #pragma warning restore 4014
            OnTick();
        }

        public event EventHandler Finished;

        private void OnFinished()
        {
            // Copies the delegate so a handler removed between the check and the call cannot leave
            // it null.
            var handler = Finished;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler Tick;

        private void OnTick()
        {
            var handler = Tick;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void SwitchToPausedUI(bool animate)
        {
            // The animated path restarts PauseStoryboard from its beginning; Stop is wrapped so a
            // failure there does not prevent Begin.
            if (animate)
            {
                try
                {
                    PauseStoryboard.Stop();
                }
                catch (Exception)
                {
                }
                PauseStoryboard.Begin();
            }
            else
            {
                // The plain paused look uses the timer colour at alpha 127, about half opacity,
                // with the base label size.
                var c = FillColor.Color;
                c.A = 127;
                MainPieSlice.Fill = new SolidColorBrush(c);
                RemainingSecondsTextBlock.FontSize = FontSize;
            }
        }

        public void SwitchToRunningUI(bool animate)
        {
            if (animate)
            {
                try
                {
                    ResumeStoryboard.Stop();
                }
                catch (Exception)
                {
                }
                ResumeStoryboard.Begin();
            }
            else
            {
                // The plain running look uses the opaque timer brush and the base label size.
                MainPieSlice.Fill = FillColor;
                RemainingSecondsTextBlock.FontSize = FontSize;
            }
        }

        private SolidColorBrush FillColor
        {
            get { return Application.Current.Resources["TimerColor"] as SolidColorBrush; }
        }

        private void UpdateUI(bool animate)
        {
            try
            {
                // Halts any slice animation still in progress before a new one starts or the angle
                // is set directly.
                if (SliceStoryboard.GetCurrentState() != ClockState.Stopped)
                {
                    SliceStoryboard.Stop();
                }
            }
            catch (Exception)
            {
            }

            // The animated path sweeps from OldAngle to CurrentAngle, one second's wedge.
            if (animate && OldAngle != CurrentAngle)
            {
                SliceStoryboardAnimation.From = OldAngle;
                SliceStoryboardAnimation.To = CurrentAngle;
                SliceStoryboard.Begin();
            }
            else
            {
                // The non-animated path always draws a nearly full pie. It is only called after
                // resets, where the count equals MaxSeconds.
                MainPieSlice.Angle = 359.9999;
            }
            RemainingSecondsTextBlock.Text = RemainingSecondsInternal.ToString();
        }

        private void UpdateShape(Size newSize)
        {
            // The larger side sets the diameter: 200 by 150 gives radius 99, a font size of about
            // 66.7 and a mask about 134.7 wide.
            var actualWidth = newSize.Width;
            if (actualWidth < newSize.Height)
            {
                actualWidth = newSize.Height;
            }

            var radius = (actualWidth / 2.00) - 1;
            if (radius >= 0)
            {
                MainPieSlice.Radius = radius;
            }
            // A zero size keeps the previous font size.
            if (actualWidth != 0)
            {
                FontSize = actualWidth / 3;
                RemainingSecondsTextBlock.FontSize = FontSize;
            }

            // The pause and resume animations grow the label from its base size to 12 larger.
            ResumeTextSizeAnimation.From = FontSize;
            ResumeTextSizeAnimation.To = (RemainingSecondsTextBlock.FontSize + 12);
            PauseTextSizeAnimation.From = FontSize;
            PauseTextSizeAnimation.To = (RemainingSecondsTextBlock.FontSize + 12);

            MainEllipseMask.Width = (radius / 1.47f) * 2;
            MainEllipseMask.Height = MainEllipseMask.Width;

            // The ticks depend on the radius, so they are rebuilt after it changes.
            LoadTickShapes();
        }

        public PieTickTimer()
        {
            this.InitializeComponent();
            lines = new List<Line>();
            timer = new DispatcherTimer();
            // SetupTimer below replaces this one-second interval; switchSideTimer keeps exactly
            // one second.
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += OnTimerTick;
            switchSideTimer = new DispatcherTimer();
            switchSideTimer.Interval = TimeSpan.FromSeconds(1);
            switchSideTimer.Tick += OnSwitchSideTimerTick;
            SetupTimer();
        }
    }
}
