/*
 * Shows an Android toast. It gets the current activity from UnityPlayer, then on that activity's
 * UI thread creates the toast with makeText and shows it. The duration 0 is Toast.LENGTH_SHORT.
 */
using UnityEngine;

class toast
{
    public void Show(string message)
    {

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        if (unityActivity != null)
        {
            AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
            // Android requires toasts to be created on the UI thread, so the work is posted
            // through runOnUiThread.
            unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {

                AndroidJavaObject toastObject = toastClass.CallStatic<AndroidJavaObject>("makeText", unityActivity, message, 0);

                toastObject.Call("show");

            }));
        }

    }
}
