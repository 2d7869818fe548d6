/*
 * Offers a fixed set of eight voice-over languages as two parallel lists: English keys in
 * Languages and resource-localized names in LocalizedLanguages, which share the same indexes.
 * SelectedLanguageIndex ties the selection to Settings, and any index other than -1 stores that
 * language key and switches the instructor to voice-over. Refresh resets the selection to -1,
 * rebuilds both lists, and selects the stored language only when voice-over is already the active
 * instructor.
 */
using GalaSoft.MvvmLight;
using Seven.DataSource;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Windows.ApplicationModel.Resources;

namespace Seven.ViewModel
{
    public class VoiceOverLanguageSelectorViewModel : ViewModelBase
    {
        ObservableCollection<string> localizedLanguages = null;
        ResourceLoader resourceLoader = new ResourceLoader();
        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        int selectedLanguageIndex = -1;

        public VoiceOverLanguageSelectorViewModel()
        {
            this.Refresh();
        }

        public int SelectedLanguageIndex
        {
            get
            {
                return this.selectedLanguageIndex;
            }

            set
            {
                // The false argument turns off the messenger broadcast, so only PropertyChanged is
                // raised for this property.
                this.Set(ref this.selectedLanguageIndex, value, false, "SelectedLanguageIndex");

                // Setting -1 leaves Settings untouched, so the reset in Refresh does not change
                // the stored language.
                if (value != -1)
                {
                    // The stored value is the English key from Languages, not the localized
                    // display name at that index.
                    Settings.Instance.VoiceOverLanguage = this.Languages[value];
                    Settings.Instance.Instructor = InstructorFactory.Default.VoiceOver;
                }
            }
        }

        public ObservableCollection<string> LocalizedLanguages
        {
            get
            {
                return this.localizedLanguages;
            }

            private set
            {
                this.Set(ref this.localizedLanguages, value, false, "LocalizedLanguages");
            }
        }

        public ObservableCollection<string> Languages
        {
            get;
            private set;
        }

        public string SelectedLanguage
        {
            get
            {
                try
                {
                    // An index of -1 or one that is out of range throws, and the getter then falls
                    // back to the first entry, "Chinese".
                    return this.Languages[this.SelectedLanguageIndex];
                }
                catch (Exception)
                {
                    return this.Languages.First();
                }
            }
        }

        public void Refresh()
        {
            this.SelectedLanguageIndex = -1;

            var languages = new ObservableCollection<string>();
            languages.Add("Chinese");
            languages.Add("English");
            languages.Add("French");
            languages.Add("German");
            languages.Add("Italian");
            languages.Add("Portuguese");
            languages.Add("Russian");
            languages.Add("Spanish");
            // Languages raises no change notification when it is replaced, unlike
            // LocalizedLanguages.
            this.Languages = languages;

            var localizedLanguages = new ObservableCollection<string>();
            // The order must match the Languages list, since an index into the localized list is
            // used to read the key.
            localizedLanguages.Add(this.resourceLoader.GetString("Chinese"));
            localizedLanguages.Add(this.resourceLoader.GetString("English"));
            localizedLanguages.Add(this.resourceLoader.GetString("French"));
            localizedLanguages.Add(this.resourceLoader.GetString("German"));
            localizedLanguages.Add(this.resourceLoader.GetString("Italian"));
            localizedLanguages.Add(this.resourceLoader.GetString("Portuguese"));
            localizedLanguages.Add(this.resourceLoader.GetString("Russian"));
            localizedLanguages.Add(this.resourceLoader.GetString("Spanish"));
            this.LocalizedLanguages = localizedLanguages;

            if (Settings.Instance.Instructor == InstructorFactory.Default.VoiceOver)
            {
                // IndexOf returns -1 for a stored language missing from the list, leaving nothing
                // selected; otherwise the setter writes the same key back and reassigns the
                // instructor.
                this.SelectedLanguageIndex = this.Languages.IndexOf(Settings.Instance.VoiceOverLanguage);
            }
        }            
    }
}
