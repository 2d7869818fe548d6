/*
 * Persists the app's user preferences as typed properties over the Windows application data
 * stores, and hands out one lazily created shared instance. Most values live in the roaming
 * settings container, while the launch counter and the extracted files list live in local
 * settings. Each getter reads its key, and when nothing is stored it usually writes a default back
 * before returning, so the first read also seeds storage. Setters write straight through with no
 * caching. Reading Version compares the stored version with the package version and runs the
 * update step when they differ. Two switch-based lookups translate between language names and ISO
 * codes for the voice-over language.
 */
using Seven.DataSource;
using Seven.Model;
using Seven.WorkoutSessionInfo;
using System;
using System.Linq;
using System.Text;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Resources;
using Windows.Storage;
using Windows.UI.Popups;

namespace Seven
{
    public class Settings
    {
        #region instance

        /// <summary>
        /// Backing field for Instance; it is created on first access and then kept for the life of
        /// the process.
        /// </summary>
        private static Settings settings;
        public static Settings Instance
        {
            get
            {
                // The null-coalescing assignment builds the object only on the first call, and
                // every later call returns that same object.
                return settings ?? (settings = new Settings());
            }
        }

        #endregion

        /// <summary>
        /// Fetches the localized default texts for the two reminder messages.
        /// </summary>
        private ResourceLoader resourceLoader = new ResourceLoader();

        /// <summary>
        /// Gets or sets the instructor.
        /// </summary>
        /// <value>
        /// The instructor.
        /// </value>
        public Instructor Instructor
        {
            get
            {
                // The instructor is stored by its Id rather than as an object, and the full object
                // is looked up again on each read.
                object value = ApplicationData.Current.RoamingSettings.Values["InstructorId"];
                if (value == null)
                {
                    // When no id is stored, the voice-over instructor's id becomes the default and
                    // is persisted.
                    value = InstructorFactory.Default.VoiceOver.Id;
                    ApplicationData.Current.RoamingSettings.Values["InstructorId"] = value;
                }

                var instructors = InstructorFactory.Default.Instructors; 
                // Returns null when no instructor in the factory has the stored id. The cast
                // requires the stored value to be a boxed int.
                return instructors.FirstOrDefault(i => i.Id == (int)value);
            }
            set
            {
                // Assigning a null instructor stores null, which the getter then treats as missing
                // and replaces with the default id.
                object instructorId = null;
                if (value != null)
                {
                    instructorId = value.Id;
                }
                ApplicationData.Current.RoamingSettings.Values["InstructorId"] = instructorId;
            }
        }

        /// <summary>
        /// Gets or sets the last error message.
        /// </summary>
        /// <value>
        /// The last error message.
        /// </value>
        public string LastErrorMessage
        {
            get
            {
                // Unlike most properties here, a missing value is not written back; the getter
                // just returns an empty string.
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(LastErrorMessage)];

                if (value != null)
                {
                    return value.ToString();
                }
                return string.Empty;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(LastErrorMessage)] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether [randomize].
        /// </summary>
        /// <value>
        /// <c>true</c> if [randomize]; otherwise, <c>false</c>.
        /// </value>
        public bool Randomize
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(Randomize)];
                if (value == null)
                {
                    
                    // Defaults to false and is persisted, so later reads find a stored value.
                    value = false;
                    ApplicationData.Current.RoamingSettings.Values[nameof(Randomize)] = value;
                }
                return (bool)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(Randomize)] = value;
            }
        }

        /// <summary>
        /// Gets or sets the circuits count for a session.
        /// </summary>
        /// <value>
        /// The circuits count.
        /// </value>
        public int CircuitsCount
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(CircuitsCount)];
                if (value == null)
                {
                    // A session defaults to one circuit. CircuitsSelectorViewModel preselects its
                    // list entry by matching this count.
                    value = 1;
                    ApplicationData.Current.RoamingSettings.Values[nameof(CircuitsCount)] = value;
                }
                return (int)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(CircuitsCount)] = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected workout.
        /// </summary>
        /// <value>
        /// The selected workout.
        /// </value>
        public Seven.Model.Workout SelectedWorkout
        {
            get
            {
                // Stored by StorageId under a key that differs from the property name.
                object workoutId = ApplicationData.Current.RoamingSettings.Values["SelectedWorkoutId"];
                if (workoutId == null)
                {
                    // Storage id 0 is the default when nothing is stored.
                    workoutId = 0;
                    ApplicationData.Current.RoamingSettings.Values["SelectedWorkoutId"] = workoutId;
                }

                // Searches built-in and custom workouts together. Union drops duplicates by
                // default equality, and FirstOrDefault yields null when no workout carries the
                // stored id.
                var result = WorkoutFactory.Default.AvailableWorkouts.Union(WorkoutFactory.Default.CustomWorkouts).FirstOrDefault(w => w.StorageId == (int)workoutId);
                return result;
            }
            set
            {
                object workoutId = null;
                if (value != null)
                {
                    workoutId = value.StorageId;
                }
                ApplicationData.Current.RoamingSettings.Values["SelectedWorkoutId"] = workoutId;
            }
        }

        /// <summary>
        /// Gets or sets the exercise interval.
        /// </summary>
        /// <value>
        /// The exercise interval.
        /// </value>
        public int ExerciseInterval
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(ExerciseInterval)];
                if (value == null)
                {
                    value = WorkoutSessionConfig.DefaultExerciseInterval; // default duration: 30 seconds;
                    ApplicationData.Current.RoamingSettings.Values[nameof(ExerciseInterval)] = value;
                }
                return (int)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(ExerciseInterval)] = value;
            }
        }

        /// <summary>
        /// Gets or sets the rest interval.
        /// </summary>
        /// <value>
        /// The rest interval.
        /// </value>
        public int RestInterval
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(RestInterval)];
                if (value == null)
                {
                    value = WorkoutSessionConfig.DefaultRestInterval; // default duration: 10 seconds;
                    ApplicationData.Current.RoamingSettings.Values[nameof(RestInterval)] = value;
                }
                return (int)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(RestInterval)] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [vibrate].
        /// </summary>
        /// <value>
        /// <c>true</c> if [vibrate]; otherwise, <c>false</c>.
        /// </value>
        public bool Vibrate
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(Vibrate)];
                if (value == null)
                {                    
                    value = false;
                    ApplicationData.Current.RoamingSettings.Values[nameof(Vibrate)] = value;
                }
                return (bool)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(Vibrate)] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [instructor sound].
        /// </summary>
        /// <value>
        /// <c>true</c> if [instructor sound]; otherwise, <c>false</c>.
        /// </value>
        public bool InstructorSound
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(InstructorSound)];
                if (value == null)
                {
                    value = true;
                    ApplicationData.Current.RoamingSettings.Values[nameof(InstructorSound)] = value;
                }
                return (bool)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(InstructorSound)] = value;
            }
        }

        /// <summary>
        /// Gets or sets the volume.
        /// </summary>
        /// <value>
        /// The volume.
        /// </value>
        public int Volume
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(Volume)];
                if (value == null)
                {
                    // Full volume, 100, is the default.
                    value = 100;
                    ApplicationData.Current.RoamingSettings.Values[nameof(Volume)] = value;
                }
                // Parsing the text form accepts either a stored int or a numeric string: a stored
                // "80" returns 80. A non-numeric value throws FormatException.
                return int.Parse(value.ToString());
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(Volume)] = value;
            }
        }

        public int LaunchCounter
        {
            get
            {
                // Kept in local rather than roaming settings, so each device counts its own
                // launches.
                object value = ApplicationData.Current.LocalSettings.Values[nameof(LaunchCounter)];
                if (value == null)
                {
                    value = 0;
                    ApplicationData.Current.LocalSettings.Values[nameof(LaunchCounter)] = value;
                }
                // Parses the text form the same way as Volume, so a stored numeric string also
                // works.
                return int.Parse(value.ToString());
            }
            set
            {
                ApplicationData.Current.LocalSettings.Values[nameof(LaunchCounter)] = value;
            }
        }

        public bool RateUsReminder
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(RateUsReminder)];
                if (value == null)
                {
                    value = true;
                    ApplicationData.Current.RoamingSettings.Values[nameof(RateUsReminder)] = value;
                }
                return (bool)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(RateUsReminder)] = value;
            }
        }

        public bool LostAHeartReminder
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(LostAHeartReminder)];
                if (value == null)
                {
                    value = true;
                    ApplicationData.Current.RoamingSettings.Values[nameof(LostAHeartReminder)] = value;
                }
                return (bool)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(LostAHeartReminder)] = value;
            }
        }

        public bool EverydayReminder
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(EverydayReminder)];
                if (value == null)
                {
                    value = false;
                    ApplicationData.Current.RoamingSettings.Values[nameof(EverydayReminder)] = value;
                }
                return (bool)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(EverydayReminder)] = value;
            }
        }

        public bool WhenIMLazyReminder
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(WhenIMLazyReminder)];
                if (value == null)
                {
                    value = true;
                    ApplicationData.Current.RoamingSettings.Values[nameof(WhenIMLazyReminder)] = value;
                }
                return (bool)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(WhenIMLazyReminder)] = value;
            }
        }

        public TimeSpan EverydayReminderTime
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(EverydayReminderTime)];
                if (value == null)
                {
                    // The arguments are days, hours, minutes and seconds: 0 days and 7 hours, that
                    // is 07:00.
                    value = new TimeSpan(0, 7, 0, 0);
                    ApplicationData.Current.RoamingSettings.Values[nameof(EverydayReminderTime)] = value;
                }
                return (TimeSpan)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(EverydayReminderTime)] = value;
            }
        }

        public TimeSpan WhenIMLazyReminderTime
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(WhenIMLazyReminderTime)];
                if (value == null)
                {
                    // 0 days and 20 hours, that is 20:00.
                    value = new TimeSpan(0, 20, 0, 0);
                    ApplicationData.Current.RoamingSettings.Values[nameof(WhenIMLazyReminderTime)] = value;
                }
                return (TimeSpan)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(WhenIMLazyReminderTime)] = value;
            }
        }

        public string WhenIMLazyReminderText
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(WhenIMLazyReminderText)];
                if (value == null)
                {
                    // The default comes from the resource entry under this key, so it matches the
                    // UI language at the moment of the first read. Once stored, the text no longer
                    // follows later language changes.
                    value = resourceLoader.GetString("Got 7 minutes");
                    ApplicationData.Current.RoamingSettings.Values[nameof(WhenIMLazyReminderText)] = value;
                }
                return (string)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(WhenIMLazyReminderText)] = value;
            }
        }

        public string EverydayReminderText
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(EverydayReminderText)];
                if (value == null)
                {
                    // Uses the same one-time localized default as the other reminder text.
                    value = resourceLoader.GetString("It's workout time");
                    ApplicationData.Current.RoamingSettings.Values[nameof(EverydayReminderText)] = value;
                }
                return (string)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(EverydayReminderText)] = value;
            }
        }

        public string ExtractedFilesList
        {
            get
            {
                // Kept in local settings, so the list belongs to this device. It defaults to an
                // empty string.
                object value = ApplicationData.Current.LocalSettings.Values[nameof(ExtractedFilesList)];
                if (value == null)
                {
                    value = string.Empty;
                    ApplicationData.Current.LocalSettings.Values[nameof(ExtractedFilesList)] = value;
                }
                return (string)value;
            }
            set
            {
                ApplicationData.Current.LocalSettings.Values[nameof(ExtractedFilesList)] = value;
            }
        }

        public string Version
        {
            get
            {
                // On the first read the current package version is recorded and nothing else
                // happens.
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(Version)];
                if (value == null)
                {
                    value = ExecutingAssemblyVersion;
                    ApplicationData.Current.RoamingSettings.Values[nameof(Version)] = value;
                }
                else if ((string)value != ExecutingAssemblyVersion)
                {
                    // A stored version that differs from the package version runs the update step,
                    // which overwrites the stored version. The local value is not refreshed, so
                    // this call still returns the older string and the next read returns the new
                    // one.
                    PerformUpdate();
                }

                return (string)value;
            }
        }

        public string VoiceOverLanguage
        {
            get
            {
                object value = ApplicationData.Current.RoamingSettings.Values[nameof(VoiceOverLanguage)];
                // Empty or whitespace-only values count as unset, just like missing ones.
                if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
                {
                    // Derives the language name from the UI culture's two-letter code. Codes
                    // without a mapping fall back to English.
                    value = GetLanguageFromIsoCode(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
                    ApplicationData.Current.RoamingSettings.Values[nameof(VoiceOverLanguage)] = value;
                }
                return (string)value;
            }
            set
            {
                ApplicationData.Current.RoamingSettings.Values[nameof(VoiceOverLanguage)] = value;
            }
        }

        public void UpdateSettingsLanguage()
        {
            // Unlike the getter, which only fills a blank value, this overwrites any stored choice
            // with the current UI culture's language.
            VoiceOverLanguage = GetLanguageFromIsoCode(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        public string VoiceOverLanguageIsoCode
        {
            get
            {
                // Converts the stored name back to a code. English gives an empty string because
                // GetIsoCodeFromLanguage has no case for it.
                return GetIsoCodeFromLanguage(this.VoiceOverLanguage);
            }
        }

        /// <summary>
        /// Maps a language name to the voice-over code. Unknown names, including English, give an
        /// empty string. Chinese maps to zh-Hans, so a round trip starting from the two-letter code
        /// zh does not come back as zh.
        /// </summary>
        public string GetIsoCodeFromLanguage(string language)
        {
            string isoCode;

            switch (language)
            {
                case "French":
                    isoCode = "fr";
                    break;
                case "German":
                    isoCode = "de";
                    break;
                case "Spanish":
                    isoCode = "es";
                    break;
                case "Chinese":
                    isoCode = "zh-Hans";
                    break;
                case "Italian":
                    isoCode = "it";
                    break;
                case "Portuguese":
                    isoCode = "pt";
                    break;
                case "Russian":
                    isoCode = "ru";
                    break;
                default:
                    isoCode = string.Empty;
                    break;
            }
            return isoCode;
        }

        /// <summary>
        /// Reverse lookup from a two-letter ISO code to a language name. Any unlisted code, and
        /// null, falls to the default case and gives English.
        /// </summary>
        public string GetLanguageFromIsoCode(string isoCode)
        {
            string language;

            switch (isoCode)
            {
                case "fr":
                    language = "French";
                    break;
                case "de":
                    language = "German";
                    break;
                case "es":
                    language = "Spanish";
                    break;
                case "zh":
                    language = "Chinese";
                    break;
                case "it":
                    language = "Italian";
                    break;
                case "pt":
                    language = "Portuguese";
                    break;
                case "ru":
                    language = "Russian";
                    break;
                default:
                    language = "English";
                    break;
            }

            return language;
        }

        /// <summary>
        /// Runs when the stored version differs from the package version. It turns the rate-us
        /// reminder back on and records the new version, so the step runs once per version change.
        /// </summary>
        private void PerformUpdate()
        {
            RateUsReminder = true;
            ApplicationData.Current.RoamingSettings.Values[nameof(Version)] = ExecutingAssemblyVersion;
        }

        private static string ExecutingAssemblyVersion
        {
            get
            {
                PackageVersion version = Package.Current.Id.Version;
                return $"{version.Major}.{version.Minor}.{version.Revision}";
            }
        }
    }
}
