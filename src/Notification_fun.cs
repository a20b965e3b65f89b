/*
 * Calls CancelAll on the scene's NotificationExample, then has the NotificationStuff on not post a
 * notification only when the co_remaining pref exceeds 180, so 181 notifies and 180 does not.
 */
using UnityEngine;
using Assets.SimpleAndroidNotifications;

public class Notification_fun : MonoBehaviour
{
    [TextArea]
    public string Title;
    [TextArea]
    public string Text;
    [TextArea]
    public string Tik;
    public Transform not;
    public void remaining_competition()
    {
        FindObjectOfType<NotificationExample>().CancelAll();
        // A missing pref reads as an empty string, which Convert.ToInt32 rejects with a
        // FormatException.
        int remaining_time = System.Convert.ToInt32(PlayerPrefs.GetString("co_remaining"));
        if (remaining_time - 180 > 0)
        {
            not.GetComponent<NotificationStuff>().ContentTitleAndContentDescription();
        }
    }
}
