using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The menu's calls to the server, with the stored "TKN" as Authorization.
/// </summary>
public class API : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(FindObjectOfType<Check_Net>().CheckInternetConnection(isConnected =>
        {
            if (isConnected)
            {
                StartCoroutine(Read("https://server.example/app/user-info", FindObjectOfType<All_data>().Save_Data));
                StartCoroutine(Read("https://server.example/app/user-competition", FindObjectOfType<All_data>().Read_User_Competition));
            }
            else
            {
                FindObjectOfType<All_data>().Save_Data(FindObjectOfType<All_data>().json_defalut);
            }
        }));
    }

    /// <summary>
    /// With clear, the bubbles already shown are removed first, so opening the inbox twice does
    /// not list them twice.
    /// </summary>
    public IEnumerator Ticket(bool clear)
    {
        if (clear)
        {
            foreach (Transform child in FindObjectOfType<Ticket>().Content_Place.transform) Destroy(child.gameObject);
        }
        yield return Read("https://server.example/app/ticket-list", FindObjectOfType<All_data>().Read_Ticket);
    }

    IEnumerator Read(string Url, System.Action<string> Use)
    {
        using UnityWebRequest www = UnityWebRequest.Post(Url, new WWWForm());
        www.SetRequestHeader("Authorization", PlayerPrefs.GetString("TKN"));
        yield return www.SendWebRequest();
        if (www.result == UnityWebRequest.Result.Success)
        {
            Use(www.downloadHandler.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }
}
