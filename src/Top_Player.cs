/*
 * Loads and shows a leaderboard for the item chosen in a dropdown. load_top clears the lists and
 * existing rows, stops any running coroutine and starts Top_player. Top_player maps the dropdown
 * index to an item name, posts it with the TKN Authorization header, and on status "ok" hands the
 * raw text to Top_Player_List. Top_Player_List fills the lists from the parsed data by the same
 * index and starts Top_player_fun. That coroutine adds one row every 0.05 seconds, then shows the
 * player's own value and rank for the same item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using SimpleJSON;

public class Top_Player : MonoBehaviour
{
    [HeaderAttribute("Top_player")]
    public List<string> user_phone = new List<string>();
    public List<string> user_username = new List<string>();
    public List<string> user_full_name = new List<string>();
    public List<string> item_value = new List<string>();
    public List<string> device = new List<string>();

    public GameObject Content;
    public GameObject Prefab;
    private SimpleJSON.JSONNode jd_Top_Player;

    private readonly encode_data Beta = new encode_data();

    private string Item_Name;

    public Dropdown item;

    public void Start()
    {
    }

    public void load_top()
    {

        user_full_name.Clear();
        user_phone.Clear();
        user_username.Clear();
        item_value.Clear();

        foreach (Transform child in Content.transform)
        {
            Destroy(child.gameObject);
        }
        
        // Stopping all coroutines ends both a pending request and a row build still in progress,
        // so a second load does not add rows to the new list.
        StopAllCoroutines();
        StartCoroutine(Top_player());
    }

    IEnumerator Top_player()
    {

        yield return new WaitForSecondsRealtime(0.1f);
        WWWForm form = new WWWForm();

        
        // Index 0–3 maps to coin, gem, score and live. Any other index keeps the previous
        // Item_Name, which is null on the first call.
        switch (item.value)
        {
            case 0:
                Item_Name = "coin";
                break;
            case 1:
                Item_Name = "gem";
                break;
            case 2:
                Item_Name = "score";
                break;
            case 3:
                Item_Name = "live";
                break;
        }

        form.AddField("sorting_index", Item_Name);

        using UnityWebRequest www = UnityWebRequest.Post("https://server.example/app/top-player", form);
        www.SetRequestHeader("Authorization", PlayerPrefs.GetString("TKN"));
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            FindObjectOfType<Message>().Show("خطا در ارتباط با سرور!","error");
        }

        else
        {

            print(www.downloadHandler.text);

            // JsonUtility fills ResponseData by field name. Only "ok" and "error" are handled; any
            // other status does nothing.
            ResponseData response = JsonUtility.FromJson<ResponseData>(www.downloadHandler.text);
            string status = response.info.status;

            switch (status)
            {
                case "ok":
                    Top_Player_List(www.downloadHandler.text);
                    break;

                case "error":
                    print(response.info.message);
                    break;
            }



        }
    }

    /// <summary>
    /// Writes the decoded stored value of the item into the object tagged My_record, and the stored
    /// rank string into the one tagged My_rank. Convert.ToInt32 throws if the stored text is not a
    /// number. Names other than the four cases change nothing.
    /// </summary>
    public void show_my_rank(string Name)
    {

        switch (Name)
        {
            case "coin":
                GameObject.FindWithTag("My_record").GetComponent<Text>().text = Beta.decode(System.Convert.ToInt32(PlayerPrefs.GetString("coin"))).ToString();
                GameObject.FindWithTag("My_rank").GetComponent<Text>().text = PlayerPrefs.GetString("coin_rank");
                break;
            case "score":
                GameObject.FindWithTag("My_record").GetComponent<Text>().text = Beta.decode(System.Convert.ToInt32(PlayerPrefs.GetString("score"))).ToString();
                GameObject.FindWithTag("My_rank").GetComponent<Text>().text = PlayerPrefs.GetString("score_rank");
                break;
            case "gem":
                GameObject.FindWithTag("My_record").GetComponent<Text>().text = Beta.decode(System.Convert.ToInt32(PlayerPrefs.GetString("gem"))).ToString();
                GameObject.FindWithTag("My_rank").GetComponent<Text>().text = PlayerPrefs.GetString("gem_rank");
                break;
            case "live":
                GameObject.FindWithTag("My_record").GetComponent<Text>().text = Beta.decode(System.Convert.ToInt32(PlayerPrefs.GetString("live"))).ToString();
                GameObject.FindWithTag("My_rank").GetComponent<Text>().text = PlayerPrefs.GetString("live_rank");
                break;
        }
    }

    IEnumerator Top_player_fun()
    {
        for (int i = 0; i < user_username.Count; i++)
        {
            GameObject Toper = Instantiate(Prefab, Content.transform.position, Quaternion.identity);
            Toper.transform.SetParent(Content.transform, false);

            Text TopNum = Toper.transform.Find("Num").GetComponent<Text>();
            // The "00" format pads to two digits: the first row shows 01 and the tenth shows 10.
            TopNum.text = (i + 1).ToString("00");

            // Masks the phone as its first four characters, "***", then four characters starting
            // at index 7. For example, 12345678901 gives 1234***8901. A value shorter than 11
            // characters throws ArgumentOutOfRangeException.
            string one = user_phone[i].Substring(0, 4);
            string two = user_phone[i].Substring(7, 4);

            Toper.transform.Find("device").GetComponent<Text>().text = one + "***" + two;

            // An empty username gets a placeholder name in a pink tone; real names are white.
            if (user_username[i] == "")
            {
                Toper.transform.Find("Username").GetComponent<Text>().color = new Color32(201, 133, 154, 255);
                Toper.transform.Find("Username").GetComponent<Text>().text = "Beta PLayer";
            }
            else
            {
                Toper.transform.Find("Username").GetComponent<Text>().color = new Color32(255, 255, 255, 255);
                Toper.transform.Find("Username").GetComponent<Text>().text = user_username[i];
            }

            Text TopValue = Toper.transform.Find("Value").GetComponent<Text>();
            TopValue.text = Beta.decode(System.Convert.ToInt32(item_value[i])).ToString();

            // WaitForSeconds uses scaled time, so the row pace follows Time.timeScale.
            yield return new WaitForSeconds(0.05f);
        }
        // The player's own row is filled only after every list row has been added.
        show_my_rank(Item_Name);
    }

    public void Top_Player_List(string Top)
    {
        //Load Json of Players

        ResponseData response = JsonUtility.FromJson<ResponseData>(Top);

        // Entries are appended, so this relies on load_top having cleared the lists first.
        for (int i = 0; i < response.data.Count; i++)
        {
            user_phone.Add(response.data[i].user_phone);
            user_username.Add(response.data[i].user_username);
            user_full_name.Add(response.data[i].user_full_name);
            item_value.Add(response.data[i].item_value);

        }
        StartCoroutine(Top_player_fun());
    }

    /// <summary>
    /// Field names must match the JSON keys, since JsonUtility maps by name. item_value stays a
    /// string here and is converted and decoded only when shown.
    /// </summary>
    [Serializable]
    public class UserData
    {
        public string item_value;
        public string user_phone;
        public string user_username;
        public string user_full_name;

    }

    [Serializable]
    public class Info
    {
        public string status;
        public string message;
        public int code;
    }

    [Serializable]
    public class ResponseData
    {
        public List<UserData> data;
        public Info info;

    }



}
