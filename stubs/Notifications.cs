// Stand-in for the Simple Android Notifications plug-in (Assets.SimpleAndroidNotifications; src
// holds NotificationParams itself): nothing reaches a phone; each scheduled notification is logged
// (Debug.Log) and kept in NotificationManager.Scheduled until CancelAll.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Message }

    public record ScheduledNotification(int Id, TimeSpan Delay, string Title, string Message);

    public static class NotificationManager
    {
        public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
        static int lastId;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color iconColor, NotificationIcon icon)
        {
            var notification = new ScheduledNotification(++lastId, delay, title, message);
            Scheduled.Add(notification);
            Debug.Log("Notification " + notification.Id + " in " + delay + ": " + title + " / " + message);
            return notification.Id;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }
    }
}
