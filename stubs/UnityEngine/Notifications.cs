// Stand-in for Unity's Android notifications package: the device's notification centre records and prints what is registered and sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Notifications.Android
{
    public enum Importance { None, Low, Default, High }
    public class AndroidNotificationChannel
    {
        public string Id, Name, Description;
        public Importance Importance;
    }
    public class AndroidNotification
    {
        public string Title, Text;
        public DateTime FireTime;
    }

    public static class AndroidNotificationCenter
    {
        public static readonly List<string> Channels = new List<string>();
        public static readonly List<AndroidNotification> Scheduled = new List<AndroidNotification>();

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            Channels.Add(channel.Id);
            Engine.Print("notification channel: " + channel.Id + " (" + channel.Name + ")");
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            Scheduled.Add(notification);
            Engine.Print("notification: " + notification.Title + " | " + notification.Text + " at " + notification.FireTime.ToString("HH:mm:ss"));
            // The id returned is the count of the Scheduled list, so after CancelAllNotifications
            // clears it, ids start over at 1, whereas the package hands out a new id each time.
            return Scheduled.Count;
        }

        public static void CancelAllNotifications()
        {
            Scheduled.Clear();
            Engine.Print("notifications cancelled");
        }
    }
}

namespace Assets.SimpleAndroidNotifications
{
    // Stand-in for the SimpleAndroidNotifications store asset's example component.
    public class NotificationExample : MonoBehaviour
    {
        public void CancelAll() => Unity.Notifications.Android.AndroidNotificationCenter.CancelAllNotifications();
    }
}
