/*
 * Keeps four encoded counters in PlayerPrefs under the keys code12 to code15 (score, coin, gem,
 * live) and shows their decoded totals in the UI Text of every GameObject tagged with the same
 * key. add_item reads all four, adds the deltas, re-encodes and saves them, and refreshes the
 * labels. It may then start Update_data, which posts the encoded totals to the server, but only
 * when the device is reachable and the Check_Net component on ch_net confirms a connection.
 * Read_only only decodes and displays, and it also fills labels tagged code16 with the score.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using LitJson;
using SimpleJSON;
using System.Collections;

public class Items : MonoBehaviour
{
    [Header("Json")]
    JSONNode jd;
    UnityEngine.UI.Text[] Tex;

    [Header("Class")]
    toast Toast = new toast();
    readonly encode_data Beta = new encode_data();
    UClass Update_class = new UClass();

    public MonoBehaviour ch_net;

    /// <summary>
    /// Deltas may be negative, since LiveStore passes minus the price as coin or gem, and nothing
    /// here keeps a total at or above zero. Example: stored coin 120 with coin = -50 gives 70,
    /// which is encoded and saved. status only decides whether the server sync may run.
    /// </summary>
    public void add_item(int score, int coin, int gem,int live,bool status)
    {
        int V_score = Beta.decode(PlayerPrefs.GetInt("code12"));
        int V_coin = Beta.decode(PlayerPrefs.GetInt("code13"));
        int V_gem = Beta.decode(PlayerPrefs.GetInt("code14"));
        int V_live = Beta.decode(PlayerPrefs.GetInt("code15"));

        V_score += score;
        V_coin += coin;
        V_gem += gem;
        V_live += live;

        score = 0;
        coin = 0;
        gem = 0;
        live = 0;

        PlayerPrefs.SetInt("code12", Beta.encode(V_score));
        PlayerPrefs.SetInt("code13", Beta.encode(V_coin));
        PlayerPrefs.SetInt("code14", Beta.encode(V_gem));
        PlayerPrefs.SetInt("code15", Beta.encode(V_live));

        GameObject[] SCO = GameObject.FindGameObjectsWithTag("code12");
        foreach (var Tex in SCO)
        {
            Tex.GetComponent<Text>().text = V_score.ToString();
        }

        GameObject[] COI = GameObject.FindGameObjectsWithTag("code13");
        foreach (var Tex in COI)
        {
            Tex.GetComponent<Text>().text = V_coin.ToString();
        }

        GameObject[] GEM = GameObject.FindGameObjectsWithTag("code14");
        foreach (var Tex in GEM)
        {
            Tex.GetComponent<Text>().text = V_gem.ToString();
        }

        GameObject[] LI = GameObject.FindGameObjectsWithTag("code15");
        foreach (var Tex in LI)
        {
            Tex.GetComponent<Text>().text = V_live.ToString();
        }

        // There are two gates: the local reachability flag, then the asynchronous Check_Net test,
        // whose callback runs later. By then PlayerPrefs and the labels are already updated, so a
        // failed check only skips the upload.
        if (CheckInternetConnection())
        {
        StartCoroutine(ch_net.GetComponent<Check_Net>().CheckInternetConnection(isConnected => {
        // Handle internet connection status
        if (isConnected)
        {
            // The totals are encoded again and passed as score, gem, coin, live, which matches
            // Update_data's parameter order rather than the coin-before-gem order used elsewhere.
            if(status){StartCoroutine(Update_data(Beta.encode(V_score), Beta.encode(V_gem), Beta.encode(V_coin), Beta.encode(V_live)));}
        }
       }));
      }

       // Runs at once, before any network callback, and also covers the code16 labels that the
       // loops above skip.
       Read_only();
    }

    public bool CheckInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void Read_only()
    {
        int V_score = Beta.decode(PlayerPrefs.GetInt("code12"));
        int V_coin = Beta.decode(PlayerPrefs.GetInt("code13"));
        int V_gem = Beta.decode(PlayerPrefs.GetInt("code14"));
        int V_live = Beta.decode(PlayerPrefs.GetInt("code15"));

        GameObject[] SCO = GameObject.FindGameObjectsWithTag("code12");
        foreach (var Tex in SCO)
        {
            Tex.GetComponent<Text>().text = V_score.ToString();
        }

        GameObject[] COI = GameObject.FindGameObjectsWithTag("code13");
        foreach (var Tex in COI)
        {
            Tex.GetComponent<Text>().text = V_coin.ToString();
        }

        GameObject[] GEM = GameObject.FindGameObjectsWithTag("code14");
        foreach (var Tex in GEM)
        {
            Tex.GetComponent<Text>().text = V_gem.ToString();
        }

        GameObject[] LI = GameObject.FindGameObjectsWithTag("code15");
        foreach (var Tex in LI)
        {
            Tex.GetComponent<Text>().text = V_live.ToString();
        }

        // code16 labels also show the score; the Unity object test skips any GameObject that has
        // been destroyed.
        GameObject[] SCORE = GameObject.FindGameObjectsWithTag("code16");
        foreach (var Tex in SCORE)
        {
            if(Tex){Tex.GetComponent<Text>().text = V_score.ToString();}
        }
    }

    /// <summary>
    /// Takes values that are already encoded and writes them straight to PlayerPrefs without
    /// encoding again. The write happens before the request is sent, so the local store keeps them
    /// whether or not the post succeeds.
    /// </summary>
    public IEnumerator Update_data(int score, int gem, int coin ,int live)
    {
        yield return new WaitForSeconds(.01f);

        WWWForm form = new WWWForm();
        form.AddField("score", score);
        form.AddField("gem", gem);
        form.AddField("coin", coin);
        form.AddField("live", live);

        PlayerPrefs.SetInt("code12", score);
        PlayerPrefs.SetInt("code13", coin);
        PlayerPrefs.SetInt("code14", gem);
        PlayerPrefs.SetInt("code15", live);

        string Url = "https://game.example/app/update-item";
        string TKN = PlayerPrefs.GetString("TKN");

        using UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(Url, form);
        // The string stored under TKN is sent as the raw Authorization header value.
        www.SetRequestHeader("Authorization", TKN);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            yield return www.error;
        }
        else
        {
            // A successful response is parsed as JSON, and the status is read from info.status.
            jd = JSON.Parse(www.downloadHandler.text);
            string status = jd["info"]["status"].Value;

            if (status == "ok")
            {
            }
        }
    }
}
