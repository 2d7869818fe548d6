/*
 * Base type for achievements: the constructor stores the Id and looks up the matching
 * AchievementInfo in AchievementFactory.Default, and subclasses override one IsRewardedOn overload
 * to set IsRewarded. AddAchievement records a newly earned id in User.Default.Achievements and
 * shows a toast built from that id's info. OnAchievementsUpdated raises the static
 * AchievementsUpdated event for listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Seven.Challenge;
using Seven.Common;
using Seven.DataSource;
using Seven.Model;
using Seven.UI;
using Windows.Data.Xml.Dom;
using Windows.UI.Xaml.Controls;
using Windows.UI.Notifications;

namespace Seven.Achievements
{
    [DataContract]
    public class Achievement
    {
        public static event EventHandler AchievementsUpdated;

        [DataMember]
        public virtual int Id { get; protected set; }

        [IgnoreDataMember]
        public virtual bool IsRewarded { get; protected set; }

        [IgnoreDataMember]
        public virtual AchievementInfo Info { get; private set; }

        protected Achievement(int id)
        {
            Id = id;
            // Info stays null when no factory entry has this Id, and ToString then falls back to
            // printing IsRewarded.
            Info = AchievementFactory.Default.AvailableAchievementsInfo.FirstOrDefault(a => a.Id == Id);
        }

        /// <summary>
        /// Raised with a null sender and empty args, so handlers get no detail about the change and
        /// must read the achievement state themselves.
        /// </summary>
        internal static async void OnAchievementsUpdated()
        {
            if (AchievementsUpdated != null)
                AchievementsUpdated(null, EventArgs.Empty);
        }

        /// <summary>
        /// The base checks report false and leave IsRewarded unchanged; subclasses override the
        /// overload that matches the data they test.
        /// </summary>
        public virtual bool IsRewardedOn(Seven.Challenge.Challenge currentChallenge)
        {
            return false;
        }

        public virtual bool IsRewardedOn(WorkoutId workoutId)
        {
            return false;
        }

        public virtual bool IsRewardedOn(List<int> achievementsIds)
        {
            return false;
        }

        public override string ToString()
        {
            if (Info == null)
                return IsRewarded.ToString();
            return Info.ToString();
        }

        public static bool AddAchievement(int achievementId)
        {
            // A duplicate id is ignored and returns false with no toast, so each achievement is
            // stored and announced only once.
            if (User.Default.Achievements.All(a => a != achievementId))
            {
                User.Default.Achievements.Add(achievementId);
                ShowAchievementNotification(achievementId);
                return true;
            }
            return false;
        }

        private static async void ShowAchievementNotification(int achievementId)
        {
            var achievementInfo = AchievementFactory.Default.GetAchievementInfoById(achievementId);

            //Using raw xml instead of template as it offers better support with captions and images.
            //For toast template please visit http://msdn.microsoft.com/en-us/library/windows/apps/hh761494.aspx.
            var toastXmlContent = new XmlDocument();

            // The toast is a toast, visual, binding tree holding one image and one text. The
            // launch value is handed back to the app if the user taps the toast.
            var toast = toastXmlContent.CreateElement("toast");
            toast.SetAttribute("launch", "achievementToast");
            var visual = toastXmlContent.CreateElement("visual");
            visual.SetAttribute("version", "1");
            visual.SetAttribute("lang", "en-US");
            var binding = toastXmlContent.CreateElement("binding");
            binding.SetAttribute("template", "ToastImageAndText02");
            var image = toastXmlContent.CreateElement("image");
            image.SetAttribute("id", "1");
            var filePath = "ms-appx://" + achievementInfo.IconUrl;
            image.SetAttribute("src", filePath);
            var text = toastXmlContent.CreateElement("text");
            text.SetAttribute("id", "1");
            text.InnerText = achievementInfo.Name;
            toast.AppendChild(visual);
            visual.AppendChild(binding);
            binding.AppendChild(image);
            binding.AppendChild(text);
            toastXmlContent.AppendChild(toast);

            var toastNotification = new ToastNotification(toastXmlContent);
            // Shown at once through the app's default toast notifier.
            ToastNotificationManager.CreateToastNotifier().Show(toastNotification);
        }
    }
}
