/*
 * Registers one Android notification channel on start and schedules a single local notification on
 * it. The channel must be registered first, because the send call names it through the shared
 * channelId constant.
 */
using UnityEngine;
using Unity.Notifications.Android;
using System;

public class AndroidNotificationManager : MonoBehaviour
{
    private const string channelId = "default_channel";

    void Start()
    {
        // Register a notification channel (for Android)
        var channel = new AndroidNotificationChannel()
        {
            Id = channelId,
            Name = "Default Channel",
            Description = "Generic notifications",
            Importance = Importance.Default
        };
        AndroidNotificationCenter.RegisterNotificationChannel(channel);

        // Send a notification after 5 seconds
        SendSimpleNotification();
    }

    void SendSimpleNotification()
    {
        var notification = new AndroidNotification
        {
            Title = "Hello!",
            Text = "This is a simple notification.",
            FireTime = System.DateTime.Now.AddSeconds(5),
        };

        AndroidNotificationCenter.SendNotification(notification, channelId);

    }


}
