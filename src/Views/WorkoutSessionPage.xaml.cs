using System;
using System.Linq;
using System.Threading.Tasks;
using Seven.Common;
using Seven.Views.UIComponents;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Phone.Devices.Notification;
using Windows.System.Display;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Seven.WorkoutSessionInfo;
using WinRTXamlToolkit.Controls.Extensions;
using Seven.ViewModel;

// The Basic Page item template is documented at http://go.microsoft.com/fwlink/?LinkId=234237

namespace Seven.Views
{
    /// <summary>
    /// A basic page that provides characteristics common to most applications.
    /// </summary>
    public sealed partial class WorkoutSessionPage
    {
        private NavigationHelper navigationHelper;

        private DisplayRequest displayRequest;

        private bool sizeFixed;

        private bool firstCall;

        private bool finalStep;

        private bool startTimerForFinalStepSwipe;

	    private WorkoutSessionStep oldStep;

	    //To fix bug for unlock not firing while lock screen.
	    private DisplayOrientations lastOrientation;

        #region Page State Fields.
        private bool orientationChanged;
        private bool isScrollingFromCode;
        private bool navigationActionRequestedFromButtons;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkoutSessionPage"/> class.
        /// </summary>
        public WorkoutSessionPage()
        {
            this.InitializeComponent();
            this.navigationHelper = new NavigationHelper(this);
            this.navigationHelper.LoadState += this.navigationHelper_LoadState;
            this.navigationHelper.SaveState += this.navigationHelper_SaveState;
            displayRequest = new DisplayRequest();
            // Built before Loaded: ContentRootOnLoaded scrolls to CurrentStep and the countdown starts the session.
            LoadViewModel();
        }


        private void WorkoutSessionPage_Loaded(object sender, RoutedEventArgs e)
        {
            displayRequest.RequestActive();
            ViewModel.ScrollingNeeded += OnScrollingNeeded;
            ViewModel.PlaySoundRequested += ViewModel_PlaySoundRequested;
        }

        private void CountDownTimer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Width is fixed once, from the first non-zero measured size, with 2 extra pixels;
            // later size changes are ignored.
            if (!sizeFixed && e.NewSize.Width > 0)
            {
                CountDownTimer.Width = e.NewSize.Width + 2;
                sizeFixed = true;
            }
        }

        private void CountDownTimerContainer_Loaded(object sender, RoutedEventArgs e)
        {
            // The following code is used to stop the stackpanel from "flashing"
            // on top of the map on every state change.
            CountDownTimer.Visibility = Visibility.Collapsed;
            // Hidden for 500 ms, then shown; IsStarting is set only after that delay.
            Dispatcher.RunAsync(CoreDispatcherPriority.High, async () =>
            {
                await Task.Delay(500);

                CountDownTimer.Visibility = Visibility.Visible;
				ViewModel.IsStarting = true;
            });
        }

        private void WorkoutSessionPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Restores the rotation preferences saved when the content loaded, so other pages keep
            // their own orientation rules.
            DisplayInformation.AutoRotationPreferences = lastOrientation;
            // Pairs with RequestActive in Loaded; every activation must be released or the screen
            // stays on after leaving.
            displayRequest.RequestRelease();
            DisplayInformation.DisplayContentsInvalidated -= DisplayInformation_DisplayContentsInvalidated;
            ViewModel.ScrollingNeeded -= OnScrollingNeeded;
            ViewModel.PlaySoundRequested -= ViewModel_PlaySoundRequested;
        }

        private void MediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
			ViewModel.NotifyOnSoundCompleted();
        }

        private void ContentRootOnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            LoadScrollViewerListner();
            OnOrientationChanged();
            // Saved before overriding so Unloaded can put the previous preference back.
            lastOrientation = DisplayInformation.AutoRotationPreferences;
            DisplayInformation.AutoRotationPreferences = DisplayOrientations.Landscape | DisplayOrientations.Portrait | DisplayOrientations.LandscapeFlipped;
            
            DisplayInformation.DisplayContentsInvalidated += DisplayInformation_DisplayContentsInvalidated;
        }

        private void DisplayInformation_DisplayContentsInvalidated(DisplayInformation sender, object args)
        {
            OnOrientationChanged();
        }

        private void LoadScrollViewerListner()
        {
            var scrollViewer = ContentRoot.GetScrollViewer();
            scrollViewer.HorizontalSnapPointsType = SnapPointsType.MandatorySingle;
            scrollViewer.HorizontalSnapPointsAlignment = SnapPointsAlignment.Near;
            scrollViewer.IsScrollInertiaEnabled = true;
            scrollViewer.ViewChanging += OnViewChanging;
        }

        private void OnViewChanging(object sender, ScrollViewerViewChangingEventArgs e)
        {
            // Scrolls started by OnScrollingNeeded raise ViewChanging too; without this guard they
            // would be treated as swipes and move the view model again.
            if (isScrollingFromCode)
            {
                return;
            }
            // ViewChanging fires in pairs for one user swipe here; the second call of each pair is
            // ignored, so firstCall alternates and must stay in step with the events.
            if (firstCall)
            {
                firstCall = false;
                return;
            }
            firstCall = true;
            MediaPlayer.Stop();
            ScrollViewer scrollViewer = sender as ScrollViewer;

            // Index is one-based for the step under the next view. Example: viewport 400, offset
            // 800 gives 800/400 + 1 = 3, which is step index 2 below. Offsets that are not exact
            // multiples round to the nearest step.
            int actualIndex = 1;
            if (e.NextView.HorizontalOffset > 0)
            {
                var horizontalPosition = (e.NextView.HorizontalOffset / StepScrollViewer.ViewportWidth) + 1;
                actualIndex = Convert.ToInt32(horizontalPosition);
            }
            // Past the last item, snapping aligns to the far edge so the final step lines up with
            // the right side of the viewport.
            bool isFinalStep = actualIndex > ContentRoot.Items.Count - 1;

            if (isFinalStep)
            {
                scrollViewer.HorizontalSnapPointsAlignment = SnapPointsAlignment.Far;
            }
            else
            {
                scrollViewer.HorizontalSnapPointsAlignment = SnapPointsAlignment.Near;
            }

		    // The step before the move is recorded only when the scroll is not heading further
		    // than the next view; the final-step check below compares against it.
		    if (e.FinalView.HorizontalOffset <= e.NextView.HorizontalOffset)
		    {
			    oldStep = ViewModel.CurrentStep; 
		    }

            // The scroll already shows the target, so the view model is told not to request
            // scrolling back.
            ViewModel.MoveToStep(actualIndex - 1, false);

            // NOTE: This Hack handles the case when the user swipes to the final step; in which case we want to pause it
            // so that when the user swipes back to the first step, the timer is already paused, ready to be started as opposed
            // to the case when it is running...

            startTimerForFinalStepSwipe ^= isFinalStep && oldStep == ViewModel.CurrentStep  && !ViewModel.CanMoveForward && ViewModel.CurrentStep.IsPaused;

            if (startTimerForFinalStepSwipe && !ViewModel.CanMoveForward)
            {
                ViewModel.CurrentStep.Start();
                startTimerForFinalStepSwipe = false;
            }
        }

#region NavigationHelper registration

        /// The methods provided in this section are simply used to allow
        /// NavigationHelper to respond to the page's navigation methods.
        /// 
        /// Page specific logic should be placed in event handlers for the  
        /// <see cref="Seven.Common.NavigationHelper.LoadState"/>
        /// and <see cref="Seven.Common.NavigationHelper.SaveState"/>.
        /// The navigation parameter is available in the LoadState method 
        /// in addition to page state preserved during an earlier session.

        private void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
        {
        }

        private void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
        {
        }

        /// <summary>
        /// Invoked when this page is about to be displayed in a Frame.
        /// </summary>
        /// <param name="e">Event data that describes how this page was reached.  The Parameter
        /// property is typically used to configure the page.</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedTo(e);
        }
#endregion

#region Custom event handlers.

        private void OnOrientationChanged()
        {
            ViewModel.OnOrientationChanged();

            // Layout adjustments for the current orientation
            if (ViewModel.IsPortraitMode)
            {
                Grid.SetRow(WorkoutFlowGrid, 1);
                Grid.SetRowSpan(WorkoutFlowGrid, 1);

	            WorkoutFlowGrid.Margin = new Thickness(0);

                Grid.SetRow(btnNext, 1);
                Grid.SetRowSpan(btnNext, 1);
                btnNext.VerticalAlignment = VerticalAlignment.Center;
                btnNext.Margin = new Thickness(0);

                Grid.SetRow(btnPrevious, 1);
                Grid.SetRowSpan(btnPrevious, 1);
                btnPrevious.VerticalAlignment = VerticalAlignment.Center;
                btnPrevious.Margin = new Thickness(0);

                Grid.SetColumn(TimersPanel, 1);
                Grid.SetRow(TimersPanel, 1);
                TimersPanel.HorizontalAlignment = HorizontalAlignment.Center;
                TimersPanel.VerticalAlignment = VerticalAlignment.Center;
            }
            else
            {
                Grid.SetRow(WorkoutFlowGrid, 0);
                Grid.SetRowSpan(WorkoutFlowGrid, 2);

	            WorkoutFlowGrid.Margin = new Thickness(0, 10, 0, 10);

                Grid.SetRow(btnNext, 0);
                Grid.SetRowSpan(btnNext, 2);
                btnNext.VerticalAlignment = VerticalAlignment.Bottom;
				btnNext.Margin = new Thickness(0, 0, 0, 20);

                Grid.SetRow(btnPrevious, 0);
                Grid.SetRowSpan(btnPrevious, 2);
                btnPrevious.VerticalAlignment = VerticalAlignment.Bottom;
	            btnPrevious.Margin = new Thickness(0, 0, 0, 20);

                Grid.SetColumn(TimersPanel, 0);
                Grid.SetRow(TimersPanel, 0);
                TimersPanel.VerticalAlignment = VerticalAlignment.Top;
                TimersPanel.HorizontalAlignment = HorizontalAlignment.Left;
            }
            // Makes the next OnScrollingNeeded jump without animation and then clears the flag.
            orientationChanged = true;

			// center a step if the screen orientation changed while we were in the first step
			// this can happen when the user navigates to the first step, then takes the phone out of lock screen
	        Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
	        {
				await Task.Delay(150);
				OnScrollingNeeded(this, ViewModel.CurrentStep);
	        });
        }

        private async void ViewModel_PlaySoundRequested(object sender, EventArgs e)
        {
            // Determine which sound needs to be played first...
            // play whistle based on what is provided as the soundsource
            var isShortWhistle = ViewModel.CurrentSoundSource.Contains("whistleShort");
            var isLongWhistle = ViewModel.CurrentSoundSource.Contains("whistleLong");
            // 300 ms for the short whistle, 1000 ms otherwise; vibration runs only for whistle
            // sources.
            var vibrationTimespan = isShortWhistle ? new TimeSpan(0, 0, 0, 0, 300): new TimeSpan(0, 0, 0, 0, 1000);

            if (Settings.Instance.Vibrate)
            {
                if (isShortWhistle || isLongWhistle)
                {
                    VibrationDevice.GetDefault().Vibrate(vibrationTimespan);
                }
            }

            // When the first player is still busy, the second one takes the new cue so an
            // overlapping whistle is not cut off.
            if (MediaPlayer.CurrentState == MediaElementState.Playing
                || MediaPlayer.CurrentState == MediaElementState.Opening
                || MediaPlayer.CurrentState == MediaElementState.Buffering)
            {
                MediaPlayer2.LoadFromFile(ViewModel.CurrentSoundSource);
            }
            else
            {
                MediaPlayer.LoadFromFile(ViewModel.CurrentSoundSource);
            }
        }
#endregion

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            MediaPlayer.Stop();
            MediaPlayer2.Stop();
            
            base.OnNavigatingFrom(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            navigationHelper.OnNavigatedFrom(e);

            // Progress is saved and the session torn down only on back navigation; forward
            // navigation leaves the session running. Progress is saved only when at least one circuit
            // is done and the session is not completed.
            if (e.NavigationMode == NavigationMode.Back)
            {
                // we are going back in time, so we need to stop the session...before moving on to the mainpage
                if (!ViewModel.IsCompleted && ViewModel.CompletedCircuitsCount > 0)
                {
                    ViewModel.SaveCurrentProgress();
                    Seven.Model.User.Default.Save();
                }

                ViewModel.Cleanup();
                CountDownTimer.Stop();
            }
        }

        private void OnScrollingNeeded(object sender, WorkoutSessionStep step)
        {
            MediaPlayer.Stop();

            if (ContentRoot == null)
                return;

            isScrollingFromCode = true;
            var index = ViewModel.SessionSteps.IndexOf(step);
            // Steps are one viewport wide each, so the offset is the step index times the viewport
            // width. An index of -1 for a step not in the list gives a negative offset.
            var offset = index * (StepScrollViewer.ViewportWidth);
            if ((step.IsExerciseStep && ((step as WorkoutSessionExerciseStep).IsFirstStep)) || orientationChanged)
            {
                orientationChanged = false;
                // A zero-length scroll is used for the first exercise step and after rotation,
                // where an animated slide would show steps passing by. isScrollingFromCode is
                // cleared only when the scroll task finishes, and it runs on whatever thread
                // continues the task.
                ContentRoot.GetScrollViewer().ScrollToHorizontalOffsetWithAnimation(offset, TimeSpan.FromSeconds(0)).ContinueWith((state => isScrollingFromCode = false));
            }
            else
            {
                ContentRoot.GetScrollViewer().ScrollToHorizontalOffsetWithAnimation(offset, new TimeSpan(0, 0, 0, 0, 150), new SineEase()).ContinueWith(s => isScrollingFromCode = false);
            }
        }



#region Properties

        public WorkoutSessionViewModel ViewModel
        {
            // Null when the DataContext is not a WorkoutSessionViewModel; every handler here
            // assumes it is set.
            get { return DataContext as WorkoutSessionViewModel; }
        }
#endregion

#region Event Handlers

        private void OnScreenTapped(object sender, TappedRoutedEventArgs e)
        {
            // A tap on the Next/Previous buttons also bubbles up as a screen tap; the flag set by
            // the click swallows that one tap so it does not also start or pause the step.
            if (navigationActionRequestedFromButtons)
            {
                // navigation button was tapped and a navigation action has been requested.
                // need to reset this flag and return.
                navigationActionRequestedFromButtons = false;
                return;
            }
            e.Handled = true;
            ViewModel.StartPauseCurrentStep();
            MediaPlayer.Stop();
        }

        private void OnNextPreviousButtonsClicked(object sender, RoutedEventArgs e)
        {
            navigationActionRequestedFromButtons = true;
            MediaPlayer.Stop();
        }
#endregion

		private void LoadViewModel()
		{
			ViewModel.Load();
		}


	}
}
