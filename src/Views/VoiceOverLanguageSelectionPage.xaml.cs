/*
 * Hosts the voice-over language list: each navigation to the page passes the event to a
 * NavigationHelper and refreshes the view model, and tapping the list while an item is selected
 * loads a start clip for the view model's selected language into MediaPlayer.
 */
using Seven.Common;
using Seven.ViewModel;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;

namespace Seven.Views
{
    public sealed partial class VoiceOverLanguageSelectionPage : Page
    {
        #region Private Fields

        private NavigationHelper navigationHelper;

        #endregion

        #region Constructor

        public VoiceOverLanguageSelectionPage()
        {
            this.InitializeComponent();
            this.navigationHelper = new NavigationHelper(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Null when DataContext is unset or not this view model type; OnNavigatedTo calls Refresh
        /// on it without a check, so the DataContext must be set before navigation.
        /// </summary>
        public VoiceOverLanguageSelectorViewModel ViewModel
        {
            get { return DataContext as VoiceOverLanguageSelectorViewModel; }
        }
        #endregion

        #region Private Fields

        private bool firstLaunch = false;
        #endregion

        #region Private Methods

        private void VoiceOverLanguageSelectionPage_Loaded(object sender, RoutedEventArgs e)
        {
            firstLaunch = true;
        }

        #endregion

        #region Event Handlers
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // The helper built in the constructor receives both the to and from navigation events
            // from this page.
            navigationHelper.OnNavigatedTo(e);
            ViewModel.Refresh();
        
          }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            navigationHelper.OnNavigatedFrom(e);
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion

        #region Audio Preview

        #endregion

        private void LstLanguages_OnTapped(object sender, TappedRoutedEventArgs e)
        {
            // Taps that leave nothing selected play nothing.
            if (lstLanguages.SelectedItem != null)
            {
                var audioSource = string.Empty;
                // A blank ISO code picks the plain start.mp3 in the language folder; otherwise the
                // code is appended, so language en with code fr gives Assets/Audio/Voice
                // Over/en/start_fr.mp3.
                if (string.IsNullOrWhiteSpace(Settings.Instance.VoiceOverLanguageIsoCode))
                {
                    audioSource = "Assets/Audio/Voice Over/" + ViewModel.SelectedLanguage + "/start.mp3";
                }
                else
                {
                    audioSource = string.Format("Assets/Audio/Voice Over/" + ViewModel.SelectedLanguage + "/start_{0}.mp3", Settings.Instance.VoiceOverLanguageIsoCode);
                }   
                MediaPlayer.LoadFromFile(audioSource);
            }
        }
    }
}
