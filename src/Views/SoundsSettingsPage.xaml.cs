/*
 * Code-behind for the sound settings page. The constructor loads the toggle and the slider from
 * Settings.Instance, and their handlers write every change back. Navigation is forwarded to a
 * NavigationHelper for the back key.
 */
using Seven.Common;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Navigation;
namespace Seven.Views
{
	public sealed partial class SoundsSettingsPage
	{
		private NavigationHelper navigationHelper;

		public SoundsSettingsPage()
		{
			this.InitializeComponent();
			navigationHelper = new NavigationHelper(this);
			// As in SettingsPage, the controls start from the stored values and each change is
			// written straight back.
			btnInstructorSound.IsOn = Settings.Instance.InstructorSound;
			sliderVolume.Value = Settings.Instance.Volume;
		}

		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);
			navigationHelper.OnNavigatedTo(e);
		}

		protected override void OnNavigatedFrom(NavigationEventArgs e)
		{
			base.OnNavigatedFrom(e);
			navigationHelper.OnNavigatedFrom(e);
		}

		private void BtnInstructorSound_OnToggled(object sender, RoutedEventArgs e)
		{
			Settings.Instance.InstructorSound = btnInstructorSound.IsOn;
		}

		private void SliderVolume_OnValueChanged(object sender, RangeBaseValueChangedEventArgs e)
		{
			// The cast truncates toward zero, so a slider value of 42.7 is stored as 42.
			Settings.Instance.Volume = (int)e.NewValue;
		}
	}
}
