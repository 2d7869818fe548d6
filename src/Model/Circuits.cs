/*
 * Describes the circuit choices offered for a workout, one to five rounds, each with a localized
 * count label, an estimated duration and an icon path. Durations come from the exercise and rest
 * intervals in Settings and are recomputed on every read of AllCircuits.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Windows.ApplicationModel.Resources;

#endregion

namespace Seven.Model {
    public class Circuits {
        /// <summary>
        /// The number of count
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// The count label
        /// </summary>
        public string CountLabel { get; set; }

        /// <summary>
        /// The total workout duration
        /// </summary>
        public string TotalDuration { get; set; }

        /// <summary>
        /// The icon path the circuit
        /// </summary>
        public string IconPath { get; set; }

        private static IEnumerable<Circuits> allCircuits;
        /// <summary>
        /// Each get rebuilds the list from the current Settings, so interval changes show up on the
        /// next read; the static field only keeps the latest result.
        /// </summary>
        public static IEnumerable<Circuits> AllCircuits {
            get {
                allCircuits = LoadDefaultCircuits();
                return allCircuits;
            }
        }

        private static IEnumerable<Circuits> LoadDefaultCircuits() {
            List<Circuits> circuits = new List<Circuits>();
            ResourceLoader loader = new ResourceLoader();

            // One circuit is 12 exercises and 11 rests, and n circuits are 12n exercises and 12n -
            // 1 rests, which counts the rests between circuits. The TimeSpan receives seconds only
            // and normalizes them, so with 30-second exercises and 10-second rests this is 360 +
            // 110 = 470 seconds.
            var time1 = new TimeSpan(0, 0, 0, Settings.Instance.ExerciseInterval * 12 + (Settings.Instance.RestInterval * 11));
            // The %1$d and %2$d tokens in the localized template are replaced by whole minutes and
            // leftover seconds; 470 seconds gives TotalMinutes 7.83, truncated to 7, and Seconds
            // 50.
            circuits.Add(new Circuits {
                Count = 1,
                CountLabel = loader.GetString("One").ToUpper(),
                TotalDuration = loader.GetString("XtoYMinutes").Replace("%1$d", ((Int32)time1.TotalMinutes).ToString()).Replace("%2$d", time1.Seconds.ToString()),
                IconPath = "/Assets/Images/Workout/Circuits/icon_circuit_1@2x.png"
            });

            // Two circuits are 24 exercises and 23 rests; the same 30 and 10 seconds give 720 +
            // 230 = 950 seconds, shown as 15 and 50.
            var time2 = new TimeSpan(0, 0, 0, Settings.Instance.ExerciseInterval * 24 + (Settings.Instance.RestInterval * 23));
            circuits.Add(new Circuits {
                Count = 2,
                CountLabel = loader.GetString("Two").ToUpper(),
                TotalDuration = loader.GetString("XtoYMinutes").Replace("%1$d", ((Int32)time2.TotalMinutes).ToString()).Replace("%2$d", time2.Seconds.ToString()),
                IconPath = "/Assets/Images/Workout/Circuits/icon_circuit_2@2x.png"
            });

            var time3 = new TimeSpan(0, 0, 0, Settings.Instance.ExerciseInterval * 36 + (Settings.Instance.RestInterval * 35));
            circuits.Add(new Circuits {
                Count = 3,
                CountLabel = loader.GetString("Three").ToUpper(),
                TotalDuration = loader.GetString("XtoYMinutes").Replace("%1$d", ((Int32)time3.TotalMinutes).ToString()).Replace("%2$d", time3.Seconds.ToString()),
                IconPath = "/Assets/Images/Workout/Circuits/icon_circuit_3@2x.png"
            });

            var time4 = new TimeSpan(0, 0, 0, Settings.Instance.ExerciseInterval * 48 + (Settings.Instance.RestInterval * 47));
            circuits.Add(new Circuits {
                Count = 4,
                CountLabel = loader.GetString("Four").ToUpper(),
                TotalDuration = loader.GetString("XtoYMinutes").Replace("%1$d", ((Int32)time4.TotalMinutes).ToString()).Replace("%2$d", time4.Seconds.ToString()),
                IconPath = "/Assets/Images/Workout/Circuits/icon_circuit_4@2x.png"
            });

            // At five circuits the 30 and 10 second intervals give 1800 + 590 = 2390 seconds,
            // shown as 39 and 50.
            var time5 = new TimeSpan(0, 0, 0, Settings.Instance.ExerciseInterval * 60 + (Settings.Instance.RestInterval * 59));
            circuits.Add(new Circuits {
                Count = 5,
                CountLabel = loader.GetString("Five").ToUpper(),
                TotalDuration = loader.GetString("XtoYMinutes").Replace("%1$d", ((Int32)time5.TotalMinutes).ToString()).Replace("%2$d", time5.Seconds.ToString()),
                IconPath = "/Assets/Images/Workout/Circuits/icon_circuit_5@2x.png"
            });

            // Returned in ascending order of Count, from one to five.
            return circuits;
        }
    }
}
