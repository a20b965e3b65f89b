// Stand-in for the NotificationStuff store asset's component: one notification with a title and a description.
using UnityEngine;
using Unity.Notifications.Android;

public class NotificationStuff : MonoBehaviour
{
    public string Title;
    public string Description;

    public void ContentTitleAndContentDescription()
    {
        AndroidNotificationCenter.SendNotification(new AndroidNotification { Title = Title, Text = Description, FireTime = System.DateTime.Now }, "default_channel");
    }
}
