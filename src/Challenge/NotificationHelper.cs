/*
 * Schedules toast reminders and live-tile updates for the current challenge after clearing the
 * ones scheduled before. UpdateConfiguredReminders is the entry point: it turns on the tile queue,
 * calls ClearOldReminders, stops if there is no current challenge, then schedules the everyday,
 * lazy and lost-a-heart reminders that Settings enables, and finally the day tiles. Toasts carry
 * SevenRemindersGroup and an Id prefix, and tiles carry an Id prefix, which is how
 * ClearOldReminders finds them again. Each reminder kind is scheduled once per remaining heart,
 * starting from tomorrow.
 */
using GalaSoft.MvvmLight.Threading;

using System;
using System.Linq;

using Seven.Common;

using Windows.ApplicationModel.Resources;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace Seven.Challenge
{
    class NotificationHelper
    {
        public const string SevenRemindersGroup = "SevenReminders";
        public const string EverydayReminderId = "SevenEdayRmd";
        public const string WhenIMLazyReminderId = "SevenWMLazyRmd";
        public const string LostAHeartDayReminderId = "SevenLAHrtRmd";
		public const string ChallengeDayTileIdPrefix = "CHD";
        public const string LostAHeartSmallTileIdPrefix = "LSH2Tile";
        public const string LostAHeartWideTileIdPrefix = "LSH2Tile";

		private static ResourceLoader resourceLoader = new ResourceLoader();

	    /// <summary>
	    /// Removes every scheduled toast whose group contains SevenRemindersGroup, except one due
	    /// today that is either a lost-a-heart toast or any reminder when the flag is false. For
	    /// example, with the flag true an everyday toast due today is removed but a lost-a-heart
	    /// toast due today stays.
	    /// </summary>
	    private static void ClearOldReminders(bool eraseOldRemindersStartingFromToday = true)
		{
            ToastNotifier toastNotifier = Windows.UI.Notifications.ToastNotificationManager.CreateToastNotifier();

		    var scheduledToasts = toastNotifier.GetScheduledToastNotifications();

		    foreach (var scheduledToast in scheduledToasts)
		    {
		        if (!String.IsNullOrWhiteSpace(scheduledToast.Group) && scheduledToast.Group.Contains(SevenRemindersGroup))
		        {
		            if (scheduledToast.Id.Contains(LostAHeartDayReminderId) || !eraseOldRemindersStartingFromToday)
		            {
		                if (scheduledToast.DeliveryTime.DateTime.WithoutTime() == DateTime.Now.WithoutTime())
		                {
		                    continue;
		                }
		            }

		            toastNotifier.RemoveFromSchedule(scheduledToast);
		        }
		    }

            TileUpdater tileUpdater = Windows.UI.Notifications.TileUpdateManager.CreateTileUpdaterForApplication();
            {
		        var scheduledTiles = tileUpdater.GetScheduledTileNotifications();
		        foreach (ScheduledTileNotification scheduledTile in scheduledTiles)
		        {
                    // Ids are matched by substring, so "CHD3" and its wide twin "CHD32" both
                    // match; challenge-day tiles are removed whatever their date.
                    if (scheduledTile.Id.Contains(ChallengeDayTileIdPrefix))
			        {
					        tileUpdater.RemoveFromSchedule(scheduledTile);
			        }

                    // Lost-heart tiles survive only when they are delivered today, so today's tile
                    // keeps showing while later ones are rebuilt.
                    if (scheduledTile.Id.Contains(LostAHeartSmallTileIdPrefix) || scheduledTile.Id.Contains(LostAHeartWideTileIdPrefix))
			        {
				        var now = DateTime.Now.WithoutTime();
				        if (now != scheduledTile.DeliveryTime.Date.WithoutTime())
				        {
					        tileUpdater.RemoveFromSchedule(scheduledTile);
				        }
			        }
		        }
		    }
        }

	    public static void UpdateConfiguredReminders()
		{
			// The notification queue lets several tile notifications rotate on the tile instead of
			// each one replacing the previous one.
			TileUpdateManager.CreateTileUpdaterForApplication().EnableNotificationQueue(true);

			// The flag is false only when a challenge exists and today has no workouts; in that
			// case reminders due today are kept rather than erased.
			var eraseOldRemindersStartingFromToday = Model.User.Default.CurrentChallenge == null || Model.User.Default.CurrentChallenge.HasWorkoutsOnDate(DateTime.Today.WithoutTime());
			// Clearing must happen before scheduling, or the new toasts and tiles would sit beside
			// the old ones with the same Ids.
			ClearOldReminders(eraseOldRemindersStartingFromToday);

			if (Model.User.Default.CurrentChallenge == null)
				return;

			if (Settings.Instance.EverydayReminder)
                ConfigureEverydayReminder();

            if (Settings.Instance.WhenIMLazyReminder)
                ConfigureWhenIMLazyReminder();

            if (Settings.Instance.LostAHeartReminder)
                ConfigureLostAHeartReminder();

			ConfigureDaysTiles();
        }

        /// <summary>
        /// Configures special tile for every day of current challenge.
        /// </summary>
        static void ConfigureDaysTiles()
        {
            DateTime scheduledDate;

            TileUpdater tileUpdater = Windows.UI.Notifications.TileUpdateManager.CreateTileUpdaterForApplication();

            // Today's tile (i = 0) is scheduled only on the first progress day; otherwise the loop
            // starts from tomorrow.
            bool scheduleTodayTile = Model.User.Default.CurrentChallenge.ProgressDays == 1;

            //scheduled days on 0-th day are just for demo purposes that challenges have days-starttime based days
            for (int i = scheduleTodayTile? 0 : 1; i <= Model.User.Default.CurrentChallenge.Hearts; ++i)
            {
                var templateType = TileTemplateType.TileSquareBlock;
                XmlDocument tileXml = TileUpdateManager.GetTemplateContent(templateType);
                XmlDocument tileWideXml = TileUpdateManager.GetTemplateContent(TileTemplateType.TileWideBlockAndText02);
                   
                // Each tile is delivered at midnight of day i and expires a day later. For
                // example, ProgressDays 3 and Hearts 2 give tiles showing 4 and 5, delivered
                // tomorrow and the day after.
                scheduledDate = DateTime.Now.WithoutTime().AddDays(i);
                DateTimeOffset expirationDate = scheduledDate.AddDays(1);

                // The tile shows the challenge day number, the current progress day plus the
                // offset i.
                int dayNumber = Model.User.Default.CurrentChallenge.ProgressDays + i;
                XmlNodeList squareTextElements = tileXml.GetElementsByTagName("text");
                XmlNodeList wideTextElements = tileWideXml.GetElementsByTagName("text");

                squareTextElements[0].InnerText = dayNumber.ToString();
                wideTextElements[0].InnerText = dayNumber.ToString();

                /////here i disable branding Win8.1-like
                XmlAttribute attribute = tileXml.CreateAttribute("branding");
                attribute.Value = "none";
                var xmlNode = tileXml.GetElementsByTagName("binding")[0];

                xmlNode.Attributes.SetNamedItem(attribute);
                /////here i disable branding Win8.1-like

                //not sure why, but otherwise it's not updating tile (at least on the 6th day of the challenge)
                if (scheduleTodayTile)
                {
                    // Midnight today is already past, so today's tile is delivered 30 seconds from
                    // now instead; clearing the flag limits this to the first pass.
                    scheduledDate = DateTime.Now.AddSeconds(30);
                    scheduleTodayTile = false;
                }

                ScheduledTileNotification scheduledTileNotificationSq = new ScheduledTileNotification(tileXml, scheduledDate);
                ScheduledTileNotification scheduledTileNotificationWd = new ScheduledTileNotification(tileWideXml, scheduledDate);

                // Square and wide tiles get distinct Ids, "CHD" plus i and the same with a
                // trailing "2", both still caught by the prefix check in ClearOldReminders.
                scheduledTileNotificationSq.Id = ChallengeDayTileIdPrefix + i;
                scheduledTileNotificationWd.Id = ChallengeDayTileIdPrefix + i + "2";

                scheduledTileNotificationSq.ExpirationTime = expirationDate;
                scheduledTileNotificationWd.ExpirationTime = expirationDate;

                tileUpdater.AddToSchedule(scheduledTileNotificationSq);
                tileUpdater.AddToSchedule(scheduledTileNotificationWd);
            }
	    }

	    /// <summary>
	    /// Schedules a 10:00 toast and matching lost-heart tiles for each remaining heart, starting
	    /// two days from today.
	    /// </summary>
	    private static void ConfigureLostAHeartReminder()
		{
			var reminderHour = new TimeSpan(10, 0, 0);
			var reminderTexts = new[] { resourceLoader.GetString("LostAHeartDay1Reminder"), resourceLoader.GetString("LostAHeartDay2Reminder"), resourceLoader.GetString("LostAHeartDay3Reminder") };

			// The loop runs Hearts times with i ending at HeartsForPayment. For example,
			// HeartsForPayment 3 and Hearts 2 give i = 2 and 3 with daysCounter 1 and 2.
			int firstNotificationNumber = Challenge.HeartsForPayment - Model.User.Default.CurrentChallenge.Hearts + 1;
			for (int i = firstNotificationNumber, daysCounter = 1; i <= Challenge.HeartsForPayment; ++i, ++daysCounter)
			{
			    var now = DateTime.Now;
			    // daysCounter + 1 days ahead, so the first toast falls at 10:00 the day after
			    // tomorrow.
			    var scheduledDate = now.WithoutTime().AddDays(daysCounter + 1) + reminderHour;

			    var toast = new ToastNotification(ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText01));
			    var toastText = toast.Content.GetElementsByTagName("text");

			    // i - 1 indexes the three resource texts, so it stays in range only while
			    // HeartsForPayment is at most 3.
			    var reminderText = reminderTexts.ElementAt(i - 1);
			    toastText[0].AppendChild(toast.Content.CreateTextNode(reminderText));
                
                ScheduledToastNotification scheduledToast = new ScheduledToastNotification(toast.Content, scheduledDate);
                scheduledToast.Group = SevenRemindersGroup;
                scheduledToast.Id = LostAHeartDayReminderId + i;

			    ToastNotificationManager.CreateToastNotifier().AddToSchedule(scheduledToast);

			    // The tile shares the toast's text and start time and expires at 23:59:59 that
			    // same day; daysCounter + 1 keeps its day offset aligned with the toast's date.
			    CreateLostHeartTile(reminderText, scheduledDate, scheduledDate.Date + new TimeSpan(23, 59, 59), daysCounter + 1);
			}
		}

	    /// <summary>
	    /// Creates lost a heart tiles.
	    /// </summary>
	    /// <param name="text">The text of the tile</param>
	    /// <param name="startDate">The start date of the tile.</param>
	    /// <param name="endDate">The end date of the tile.</param>
	    /// <param name="daysCounter">The counter of days starting from tomorrow.</param>
	    static void CreateLostHeartTile(string text, DateTime startDate, DateTime endDate, int daysCounter)
	    {
	        TileUpdater tileUpdater = TileUpdateManager.CreateTileUpdaterForApplication();
	        XmlDocument tileXml = TileUpdateManager.GetTemplateContent(TileTemplateType.TileSquareText04);
	        XmlNodeList texElements = tileXml.GetElementsByTagName("text");
	        texElements[0].InnerText = text;

	        ScheduledTileNotification scheduledTileNotification = new ScheduledTileNotification(tileXml, startDate);
	        scheduledTileNotification.Id = LostAHeartSmallTileIdPrefix + daysCounter;
	        scheduledTileNotification.ExpirationTime = endDate;

	        tileUpdater.AddToSchedule(scheduledTileNotification);

	        tileXml = TileUpdateManager.GetTemplateContent(TileTemplateType.TileWideBlockAndText02);
	        // daysCounter here is already the offset from today, so the day number matches the
	        // tile's delivery date.
	        int dayNumber = Model.User.Default.CurrentChallenge.ProgressDays + daysCounter;

	        texElements = tileXml.GetElementsByTagName("text");
	        texElements[0].InnerText = dayNumber.ToString();
	        texElements[1].InnerText = resourceLoader.GetString("Day");
	        texElements[2].InnerText = text;

	        scheduledTileNotification = new ScheduledTileNotification(tileXml, startDate);
	        scheduledTileNotification.Id = LostAHeartWideTileIdPrefix + daysCounter;
	        // The wide tile expires at the end of that day, as the square tile does.
	        scheduledTileNotification.ExpirationTime = endDate;

	        tileUpdater.AddToSchedule(scheduledTileNotification);
	    }

        /// <summary>
        /// Builds one toast content from the user's lazy-reminder text and schedules it daily at
        /// the user's chosen time for each remaining heart, starting tomorrow, with Ids
        /// WhenIMLazyReminderId plus i.
        /// </summary>
        static void ConfigureWhenIMLazyReminder()
        {
            var reminderHour = Settings.Instance.WhenIMLazyReminderTime;
            var text = Settings.Instance.WhenIMLazyReminderText;

            var toast = new ToastNotification(ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText01));
            var toastText = toast.Content.GetElementsByTagName("text");
            toastText[0].AppendChild(toast.Content.CreateTextNode(text));

            // Same count as the other reminders: i runs from HeartsForPayment - Hearts + 1 to
            // HeartsForPayment, so exactly Hearts toasts are scheduled when Hearts is positive.
            int firstNotificationNumber = Challenge.HeartsForPayment - Model.User.Default.CurrentChallenge.Hearts + 1;
            for (int i = firstNotificationNumber, daysCounter = 1; i <= Challenge.HeartsForPayment; ++i, ++daysCounter)
            {
                var scheduledDate = DateTime.Now.WithoutTime().AddDays(daysCounter) + reminderHour;
                
                ScheduledToastNotification scheduledToast = new ScheduledToastNotification(toast.Content, scheduledDate);
                scheduledToast.Group = SevenRemindersGroup;
                scheduledToast.Id = WhenIMLazyReminderId + i;

                Windows.UI.Notifications.ToastNotificationManager.CreateToastNotifier().AddToSchedule(scheduledToast);
            }
        }

        /// <summary>
        /// Same scheduling pattern as the lazy reminder, using the everyday time and text settings
        /// and EverydayReminderId plus i as Ids.
        /// </summary>
        static void ConfigureEverydayReminder()
        {
            var reminderHour = Settings.Instance.EverydayReminderTime;
            var text = Settings.Instance.EverydayReminderText;

            var toast = new ToastNotification(ToastNotificationManager.GetTemplateContent(ToastTemplateType.ToastText01));
            var toastText = toast.Content.GetElementsByTagName("text");
            toastText[0].AppendChild(toast.Content.CreateTextNode(text));

            int firstNotificationNumber = Challenge.HeartsForPayment - Model.User.Default.CurrentChallenge.Hearts + 1;
            for (int i = firstNotificationNumber, daysCounter = 1; i <= Challenge.HeartsForPayment; ++i, ++daysCounter)
            {
                var scheduledDate = DateTime.Now.WithoutTime().AddDays(daysCounter) + reminderHour;

                ScheduledToastNotification scheduledToast = new ScheduledToastNotification(toast.Content, scheduledDate);
                scheduledToast.Group = SevenRemindersGroup;
                scheduledToast.Id = EverydayReminderId + i;

                Windows.UI.Notifications.ToastNotificationManager.CreateToastNotifier().AddToSchedule(scheduledToast);
            }
        }
    }
}
