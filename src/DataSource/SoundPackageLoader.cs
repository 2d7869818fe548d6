/*
 * Builds the file paths of workout sounds, and the index arrays that list which numbered sounds a
 * session uses. Three whistle and rotation clips have fixed paths. Every other path comes from a
 * format template filled with the instructor's stem name, a prefix chosen from voiceFilePrefixes
 * by the sound type's integer value, an optional number and, for the Voice Over instructor, a
 * language suffix from Settings. GeneratePackage only counts: it turns each count into a run of
 * indexes starting at zero and hands the runs to SoundPackage. Both services are reached through
 * the lazily created Default instance.
 */
using Seven.Common;
using Seven.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seven.DataSource
{
    internal class SoundPackageLoader
    {
        #region Constant

        public const string SessionStartingWhistleLong = "Assets/Audio/General/whistleLong.wav";
        public const string SessionStartingWhistleShort = "Assets/Audio/General/whistleShort.wav";
        public const string SessionRotation = "Assets/Audio/General/cycleRotation.wav";
        
        #endregion

        #region Local Variables

        static SoundPackageLoader defaultLoader;
        /// <summary>
        /// GetSoundFilePath indexes this array with (int)SoundType, so its order must follow the
        /// enum's values; entry 0 is the literal prefix "not_used".
        /// </summary>
        static string[] voiceFilePrefixes = {"not_used", "start", "finish", "time", "switchSide", "voice","long", "short","selected"};


        #endregion

        #region Singleton

        public static SoundPackageLoader Default
        {
            // Creates the instance on the first read and returns that same instance afterwards.
            get { return defaultLoader ?? ( defaultLoader = new SoundPackageLoader() ); }
        }
        #endregion

        #region Local Service

        public string GetSoundFilePath(Instructor instructor, SoundType soundType, int soundIndex)
        {
            // The rotation and whistle types return fixed bundled .wav paths before instructor is
            // read, so for these three types the instructor and index are ignored.
            if ( soundType == SoundType.CycleRotation )
            {
                return SessionRotation;
            }
            if ( soundType == SoundType.WhistleLong )
            {
                return SessionStartingWhistleLong;
            }
            if ( soundType == SoundType.WhistleShort )
            {
                return SessionStartingWhistleShort;
            }

            string soundFileIndex = string.Empty;

            // An index of -1 means the file name carries no number, which leaves {2} empty.
            if ( soundIndex != -1 )
            {
                soundFileIndex = soundIndex.ToString();
            }

            string soundLocation = string.Empty;
            // Ids of 1 or below use files bundled under Assets, and higher ids use files under
            // Instructors in the app's local data folder. Neither template has {3}, so the
            // language suffix goes unused here.
            if ( instructor.Id <= 1 )
            {
                soundLocation = "Assets/Audio/{0}/{1}{2}_{0}.mp3";
            }
            else
            {
                soundLocation = "ms-appdata:///local/Instructors/{0}/{1}{2}_{0}.mp3";
            }

            var langIsoCode = Settings.Instance.VoiceOverLanguageIsoCode;
            // A non-empty code gains a leading underscore, so "de" becomes "_de"; an empty code
            // stays empty, so no separator is added.
            if ( langIsoCode != string.Empty )
                langIsoCode = "_" + langIsoCode;

            // The Voice Over instructor swaps in a template with a language folder, drops the
            // trailing stem name and appends the language suffix; switch side, workout start and
            // workout complete also drop the number.
            if ( instructor.StemName == "Voice Over" )
            {
                // voice over path and sounds
                if ( soundType == SoundType.SwitchSide || soundType == SoundType.WorkoutStart || soundType == SoundType.WorkoutComplete)
                    soundLocation = "Assets/Audio/{0}/" + Settings.Instance.VoiceOverLanguage + "/{1}{3}.mp3";
                else
                    soundLocation = "Assets/Audio/{0}/" + Settings.Instance.VoiceOverLanguage + "/{1}{2}{3}.mp3";
            }

            // Example: stem "Coach", Id 1, prefix "start" and index 3 give
            // "Assets/Audio/Coach/start3_Coach.mp3"; index -1 gives
            // "Assets/Audio/Coach/start_Coach.mp3".
            String soundFilePath = String.Format(soundLocation, instructor.StemName,
                voiceFilePrefixes[(int)soundType], soundFileIndex,langIsoCode);
            return soundFilePath;
        }

        /// <summary>
        /// Each count becomes the array 0..count-1 for its category, and a count of zero or less
        /// gives an empty array. SoundPackage receives the arrays in a different order than the
        /// counts arrive here, so the positional order of the constructor call matters.
        /// </summary>
        public SoundPackage GeneratePackage( int switchSideCount,
           int finishCount, int longCount, int shortCount, int startCount, int timeCount,
             int demosCount, int voiceCount, bool has10SecondsSound = false)
        {
            List<int> demos = new List<int>();
            for(int i = 0; i < demosCount;i++)
            {
                demos.Add(i);
            }
            List<int> starts = new List<int>(); // 3,2,1,Go
            for ( int i = 0; i < startCount; i++ )
            {
                starts.Add( i );
            }
            List<int> ends = new List<int>(); // Good work!
            for ( int i = 0; i < finishCount; i++ )
            {
                ends.Add( i );
            }
            List<int> times = new List<int>(); // 10,20,30,40,50 in 'time' directory
            for ( int i = 0; i < timeCount; i++ )
            {
                times.Add( i );
            }
            // Appends index 9 after the run, so timeCount 5 gives 0,1,2,3,4,9.
            if ( has10SecondsSound )
            {
                times.Add( 9);
            }
            List<int> sideChanged = new List<int>(); // ::: '123' 'Switch Sides' '123'
            for ( int i = 0; i < switchSideCount; i++ )
            {
                sideChanged.Add( i );
            }
            List<int> voiceOver = new List<int>(); // (Tempo) 'Slow Down' , '{The rest of the words in the step text}'
            for ( int i = 0; i < voiceCount; i++ )
            {
                voiceOver.Add( i );
            }
            List<int> longWhistles = new List<int>(); // Whistle.wav
            for ( int i = 0; i < longCount; i++ )
            {
                longWhistles.Add( i );
            }
            List<int> shortWhistles = new List<int>(); // Whistle.wav
            for ( int i = 0; i < shortCount; i++ )
            {
                shortWhistles.Add( i );
            }

            // The final constructor argument is passed as null.
            SoundPackage package = new SoundPackage(demos.ToArray(), starts.ToArray(), ends.ToArray(), 
                times.ToArray(), sideChanged.ToArray(), voiceOver.ToArray(), longWhistles.ToArray(),shortWhistles.ToArray(), null);
            return package;
        }
        #endregion
    }
}
