// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): local notifications are not shown here;
// each one scheduled is kept in NotificationManager.Scheduled with its delay, and CancelAll empties that list; each call
// logs one line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Star }

    public class ScheduledNotification
    {
        public int Id;
        public TimeSpan Delay;
        /// <summary>The clock time it was scheduled at (DateTime.Now when Send was called).</summary>
        public DateTime ScheduledAt;
        public string Title;
        public string Message;
        public Color SmallIconColor;
        public NotificationIcon SmallIcon;
    }

    public static class NotificationManager
    {
        static int lastId;
        /// <summary>The notifications waiting to be shown (stand-in record for tests).</summary>
        public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
        /// <summary>How many times CancelAll was called.</summary>
        public static int CancelAllCount;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            var n = new ScheduledNotification
            {
                Id = ++lastId, Delay = delay, ScheduledAt = DateTime.Now, Title = title, Message = message,
                SmallIconColor = smallIconColor, SmallIcon = smallIcon
            };
            Scheduled.Add(n);
            Debug.Log("Notification scheduled in " + delay + ": " + title);
            return n.Id;
        }

        public static void CancelAll()
        {
            CancelAllCount++;
            Scheduled.Clear();
            Debug.Log("Notifications cancelled");
        }
    }
}
