using System;
using System.Collections.Generic;
using Windows.Networking.Connectivity;
using Windows.UI.Xaml.Controls;

namespace Seven.Common
{
    public static class HelperExtensions
    {
        private static readonly Random randomizer = new Random();

        public static bool IsInternetAvailable()
        {
            var profile = NetworkInformation.GetInternetConnectionProfile();
            return profile != null && profile.GetNetworkConnectivityLevel() == NetworkConnectivityLevel.InternetAccess;
        }

        public static bool EqualsRegardlessTime(DateTime first, DateTime second)
        {
            return first.Date == second.Date;
        }

        /// <summary>
        /// Midnight of the same day.
        /// </summary>
        public static DateTime WithoutTime(this DateTime date)
        {
            return date.Date;
        }

        /// <summary>
        /// Midnight of the first day of the same month.
        /// </summary>
        public static DateTime WithoutDayTime(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = randomizer.Next(i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }

        /// <summary>
        /// Takes a package path ("Assets/...") or an "ms-appdata:///local/..." path; MediaOpened
        /// follows once the source is set.
        /// </summary>
        public static void LoadFromFile(this MediaElement mediaElement, string path)
        {
            mediaElement.Source = path.StartsWith("ms-appdata:") ? new Uri(path) : new Uri("ms-appx:///" + path);
        }
    }
}
