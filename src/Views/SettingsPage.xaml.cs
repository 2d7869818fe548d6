/*
 * Shows app settings: the constructor copies the randomize and vibrate flags from the shared
 * Settings singleton into toggle switches, each toggle handler writes its switch state straight
 * back, and button handlers navigate the frame to sub-settings pages. Navigation events go to the
 * base Page first, then to NavigationHelper.
 */
using Seven.Common;
using System;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
namespace Seven.Views
{
	public sealed partial class SettingsPage
	{
		private NavigationHelper navigationHelper;

		public SettingsPage()
		{
			this.InitializeComponent();
			// Required caching keeps this page instance on return, so the constructor's reads from
			// Settings run only when a new instance is built.
			this.NavigationCacheMode = Windows.UI.Xaml.Navigation.NavigationCacheMode.Required;
			navigationHelper = new NavigationHelper(this);
			navigationHelper.LoadState += navigationHelper_LoadState;
			navigationHelper.SaveState += navigationHelper_SaveState;
			lblCopyrightNotice.Text = "Seven " + Settings.Instance.Version + Environment.NewLine + "© 2015 Example Fitness";
			btnRandomize.IsOn = Settings.Instance.Randomize;
			btnVibrate.IsOn = Settings.Instance.Vibrate;
		}

		void navigationHelper_SaveState(object sender, SaveStateEventArgs e)
		{
		}

		void navigationHelper_LoadState(object sender, LoadStateEventArgs e)
		{
		}

		protected override void OnNavigatedTo(Windows.UI.Xaml.Navigation.NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);
			navigationHelper.OnNavigatedTo(e);
		}

		protected override void OnNavigatedFrom(Windows.UI.Xaml.Navigation.NavigationEventArgs e)
		{
			base.OnNavigatedFrom(e);
			navigationHelper.OnNavigatedFrom(e);
		}
		private void BtnRandomize_OnToggled(object sender, RoutedEventArgs e)
		{
			// Written on every toggle, with no separate save step.
			Settings.Instance.Randomize = btnRandomize.IsOn;
		}

		private void BtnVibrate_OnToggled(object sender, RoutedEventArgs e)
		{
			Settings.Instance.Vibrate = btnVibrate.IsOn;
		}
		/// <summary>
		/// Each button pushes a new page onto the frame's back stack, and going back returns to
		/// this cached instance.
		/// </summary>
		private void BtnRemindersSettings_OnClick(object sender, RoutedEventArgs e)
		{
			Frame.Navigate(typeof(RemindersSettingsPage));
		}

		private void BtnIntervals_OnClick(object sender, RoutedEventArgs e)
		{
			Frame.Navigate(typeof (IntervalsSettingsPage));
		}

		private void BtnSounds_OnClick(object sender, RoutedEventArgs e)
		{
			Frame.Navigate(typeof(SoundsSettingsPage));
		}

		private void BtnInstructors_OnClick(object sender, RoutedEventArgs e)
		{
			Frame.Navigate(typeof(InstructorsPage));
		}

		private void BtnWorkout_OnClick(object sender, RoutedEventArgs e)
		{
			Frame.Navigate(typeof(SessionWorkoutsSelectorPage));
		}

		private void BtnHearts_OnClick(object sender, RoutedEventArgs e)
		{
			Frame.Navigate(typeof(HeartsRefillPage));
		}
	}
}
