using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class Check_Net : MonoBehaviour
{
    /// <summary>
    /// Asks the game's server and calls back with whether it answered.
    /// </summary>
    public IEnumerator CheckInternetConnection(Action<bool> action)
    {
        using UnityWebRequest www = UnityWebRequest.Get("https://server.example/");
        yield return www.SendWebRequest();
        action(www.result == UnityWebRequest.Result.Success);
    }
}
