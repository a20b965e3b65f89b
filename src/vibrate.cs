using UnityEngine;

public class vibrate : MonoBehaviour
{
    /// <summary>
    /// Vibrates the phone for milliseconds through Android's VibrationEffect, only while the
    /// "Vibrate" setting is "enable". -1 is VibrationEffect.DEFAULT_AMPLITUDE.
    /// </summary>
    public void CreateOneShot(long milliseconds)
    {
        if (PlayerPrefs.GetString("Vibrate") == "enable")
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject vibrator = unityActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
            AndroidJavaClass effectClass = new AndroidJavaClass("android.os.VibrationEffect");
            AndroidJavaObject effect = effectClass.CallStatic<AndroidJavaObject>("createOneShot", milliseconds, -1);
            vibrator.Call("vibrate", effect);
        }
    }
}
