// Stand-in for the Windows Runtime: Windows.UI.Notifications. Templates are the platform's XML with
// their binding and text elements; the schedules live in memory for the running app; a toast shown
// now is a line on the host's screen ("toast: <texts>").
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Data.Xml.Dom;

namespace Windows.UI.Notifications
{
    public enum ToastTemplateType { ToastText01 }

    public enum TileTemplateType { TileSquareBlock, TileSquareText04, TileWideBlockAndText02 }

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
            Content = content;
        }

        public XmlDocument Content { get; }
    }

    public sealed class ScheduledToastNotification
    {
        public ScheduledToastNotification(XmlDocument content, DateTimeOffset deliveryTime)
        {
            Content = content;
            DeliveryTime = deliveryTime;
        }

        public XmlDocument Content { get; }
        public DateTimeOffset DeliveryTime { get; }
        public string Id { get; set; }
        public string Group { get; set; }
    }

    public sealed class ScheduledTileNotification
    {
        public ScheduledTileNotification(XmlDocument content, DateTimeOffset deliveryTime)
        {
            Content = content;
            DeliveryTime = deliveryTime;
        }

        public XmlDocument Content { get; }
        public DateTimeOffset DeliveryTime { get; }
        public DateTimeOffset? ExpirationTime { get; set; }
        public string Id { get; set; }
    }

    public static class ToastNotificationManager
    {
        public static ToastNotifier CreateToastNotifier()
        {
            return new ToastNotifier();
        }

        public static XmlDocument GetTemplateContent(ToastTemplateType type)
        {
            return Template("<toast><visual><binding template=\"" + type + "\"><text id=\"1\"></text></binding></visual></toast>");
        }

        internal static XmlDocument Template(string xml)
        {
            var document = new XmlDocument();
            document.Doc.LoadXml(xml);
            return document;
        }
    }

    public sealed class ToastNotifier
    {
        private static readonly List<ScheduledToastNotification> schedule = new List<ScheduledToastNotification>();

        public void Show(ToastNotification notification)
        {
            StandIn.Screen.Show("toast", string.Join(" | ", notification.Content.Doc.GetElementsByTagName("text").Cast<global::System.Xml.XmlNode>().Select(t => t.InnerText)));
        }

        /// <summary>
        /// The toast is only stored, and nothing here shows it when its DeliveryTime comes. Windows
        /// delivers a scheduled toast at that time.
        /// </summary>
        public void AddToSchedule(ScheduledToastNotification scheduledToast)
        {
            lock (schedule) schedule.Add(scheduledToast);
        }

        public IReadOnlyList<ScheduledToastNotification> GetScheduledToastNotifications()
        {
            lock (schedule) return schedule.ToArray();
        }

        public void RemoveFromSchedule(ScheduledToastNotification scheduledToast)
        {
            lock (schedule) schedule.Remove(scheduledToast);
        }
    }

    public static class TileUpdateManager
    {
        private static readonly Dictionary<TileTemplateType, int> texts = new Dictionary<TileTemplateType, int>
        {
            { TileTemplateType.TileSquareBlock, 2 }, { TileTemplateType.TileSquareText04, 1 }, { TileTemplateType.TileWideBlockAndText02, 3 }
        };

        public static TileUpdater CreateTileUpdaterForApplication()
        {
            return new TileUpdater();
        }

        public static XmlDocument GetTemplateContent(TileTemplateType type)
        {
            string text = string.Concat(Enumerable.Range(1, texts[type]).Select(i => "<text id=\"" + i + "\"></text>"));
            return ToastNotificationManager.Template("<tile><visual><binding template=\"" + type + "\">" + text + "</binding></visual></tile>");
        }
    }

    public sealed class TileUpdater
    {
        private static readonly List<ScheduledTileNotification> schedule = new List<ScheduledTileNotification>();

        /// <summary>
        /// This does nothing here. On Windows, true lets the tile cycle through several queued
        /// notifications instead of showing only the latest.
        /// </summary>
        public void EnableNotificationQueue(bool enable)
        {
        }

        /// <summary>
        /// The tile is only stored: it is never updated at DeliveryTime or cleared at
        /// ExpirationTime, as Windows would do.
        /// </summary>
        public void AddToSchedule(ScheduledTileNotification scheduledTile)
        {
            lock (schedule) schedule.Add(scheduledTile);
        }

        public IReadOnlyList<ScheduledTileNotification> GetScheduledTileNotifications()
        {
            lock (schedule) return schedule.ToArray();
        }

        public void RemoveFromSchedule(ScheduledTileNotification scheduledTile)
        {
            lock (schedule) schedule.Remove(scheduledTile);
        }
    }
}
