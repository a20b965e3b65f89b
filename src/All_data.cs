/*
 * Takes JSON text from the server and copies it into PlayerPrefs and into public lists that other
 * scene components read. Save_Data reads a full reply through JsonUtility into the nested classes
 * below. It always stores the information texts, but stores user, item and version data only when
 * the status is not "def". It merges the encoded counters by keeping the larger decoded value,
 * then refreshes the Items and GameRoom components. Read_Ticket and Read_User_Competition parse
 * with SimpleJSON into parallel string lists, where one index describes one entry. Lookups by
 * type, tag or path expect those objects in the scene and throw NullReferenceException otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using TMPro;
using LitJson;

public class All_data : MonoBehaviour
{
    [TextArea(0, 100)]
    public string json_defalut;

    LitJson.JsonData jd_Competition;
    [Header("Json")]
    SimpleJSON.JSONNode jd_Init;
    SimpleJSON.JSONNode jd_Ticket;

    public MonoBehaviour ch_net;
    int wifi;
    int net;
    public Transform s_server;

    [System.Serializable] public class Information
    {
        public string about_us;
        public string about_competition;
        public string website;
        public string instagram;
    }
    [System.Serializable]
    public class Game
    {
        public string version;
        public string name;
    }
    [System.Serializable]
    public class User
    {
        public string id;
        public string phone;
        public string identity_code;
        public string username;
        public string full_name;
        public string date_register;
    }
    [System.Serializable]
    public class UserGameItem
    {
        public string coin;
        public string coin_rank;
        public string gem;
        public string gem_rank;
        public string live;
        public string live_rank;
        public string score;
        public string score_rank;
    }

    [System.Serializable]
    public class Data
    {
        public Information information;
        public Game game;
        public User user;
        public UserGameItem user_game_item;
    }
    [System.Serializable]
    public class Info
    {
        public string status;
        public string message;
        public int code;

    }
    [System.Serializable]
    public class ServerMessage
    {
        public Data data;
        public Info info;

    }

    public void set_itemes_value()
    {
        GameObject.FindObjectOfType<Items>().Read_only();
    }
    /// <summary>
    /// Decodes and encodes the counters kept under code12 to code15. The server's coin, gem, live
    /// and score strings are decoded before comparison, so they are in the same encoded form as
    /// those stored ints.
    /// </summary>
    readonly encode_data Beta = new encode_data();
    //-------Read
    public void Save_Data(string data)
    {
        // JsonUtility fills only public fields of [Serializable] classes whose names match the
        // JSON keys, so renaming a field such as user_game_item silently leaves it unset.
        ServerMessage message_from_server = JsonUtility.FromJson<ServerMessage>(data);

        // With status "def" only the four information strings are saved, and Read_only at the end
        // still runs.
        bool check_def = message_from_server.info.status == "def";

        //Information
        PlayerPrefs.SetString("info_about_us", message_from_server.data.information.about_us);
        PlayerPrefs.SetString("info_about_com", message_from_server.data.information.about_competition);
        PlayerPrefs.SetString("instagram", message_from_server.data.information.instagram);
        PlayerPrefs.SetString("website", message_from_server.data.information.website);
        //User_data
        if (check_def == false)
        {
            PlayerPrefs.SetString("user_id", message_from_server.data.user.id);
            PlayerPrefs.SetString("phone", message_from_server.data.user.phone);
            PlayerPrefs.SetString("username", message_from_server.data.user.username);
            PlayerPrefs.SetString("full_name", message_from_server.data.user.full_name);
            // Needs an active object tagged Username that carries a legacy UI Text, or
            // GetComponent is called on null and throws.
            GameObject.FindWithTag("Username").GetComponent<Text>().text = message_from_server.data.user.username;
            PlayerPrefs.SetString("identity_code", message_from_server.data.user.identity_code);
        }
        //User_game_item
        if (check_def == false)
        {
            PlayerPrefs.SetString("coin", message_from_server.data.user_game_item.coin);
            PlayerPrefs.SetString("coin_rank", message_from_server.data.user_game_item.coin_rank);
            PlayerPrefs.SetString("gem", message_from_server.data.user_game_item.gem);
            PlayerPrefs.SetString("gem_rank", message_from_server.data.user_game_item.gem_rank);
            PlayerPrefs.SetString("live", message_from_server.data.user_game_item.live);
            PlayerPrefs.SetString("live_rank", message_from_server.data.user_game_item.live_rank);
            PlayerPrefs.SetString("score", message_from_server.data.user_game_item.score);
            PlayerPrefs.SetString("score_rank", message_from_server.data.user_game_item.score_rank);

            // Convert.ToInt32 throws FormatException when the stored string is not an integer, for
            // example an empty string from the server. That aborts the merge before any code key
            // is written.
            int coinget = Beta.decode(System.Convert.ToInt32(PlayerPrefs.GetString("coin")));
            int gemget = Beta.decode(System.Convert.ToInt32(PlayerPrefs.GetString("gem")));
            int liveget = Beta.decode(System.Convert.ToInt32(PlayerPrefs.GetString("live")));
            int scoreget = Beta.decode(System.Convert.ToInt32(PlayerPrefs.GetString("score")));
            // GetInt returns 0 for a key never written, so on a first sync each local value is
            // decode(0).
            int local_score = Beta.decode(PlayerPrefs.GetInt("code12"));
            int local_coins = Beta.decode(PlayerPrefs.GetInt("code13"));
            int local_gems = Beta.decode(PlayerPrefs.GetInt("code14"));
            int local_lives = Beta.decode(PlayerPrefs.GetInt("code15"));


            // Keeps the larger of the two decoded values. If the server decodes to 50 coins and
            // local to 40, the server's raw encoded int is stored as is. If the server gives 30,
            // the local 40 is encoded again and written back.
            if (coinget > local_coins)
            {
                PlayerPrefs.SetInt("code13", System.Convert.ToInt32(PlayerPrefs.GetString("coin")));
            }
            else
            {
                PlayerPrefs.SetInt("code13", Beta.encode(local_coins));

            }
            if (gemget > local_gems)
            {
                PlayerPrefs.SetInt("code14", System.Convert.ToInt32(PlayerPrefs.GetString("gem")));
            }
            else
            {
                PlayerPrefs.SetInt("code14", Beta.encode(local_gems));

            }
            if (liveget > local_lives)
            {
                PlayerPrefs.SetInt("code15", System.Convert.ToInt32(PlayerPrefs.GetString("live")));
            }
            else
            {
                PlayerPrefs.SetInt("code15", Beta.encode(local_lives));

            }
            if (scoreget > local_score)
            {
                PlayerPrefs.SetInt("code12", System.Convert.ToInt32(PlayerPrefs.GetString("score")));
            }
            else
            {
                PlayerPrefs.SetInt("code16", Beta.encode(local_score));

            }

            // Runs only after all four counters are merged, so Items sees the new stored values.
            GameObject.FindObjectOfType<Items>().add_item(0, 0, 0, 0, true);
            GameObject.FindObjectOfType<Items>().Read_only();
        }


        //Game_info
        if (check_def == false)
        {
            // The server writes the version with a dot, whatever the device's culture.
            PlayerPrefs.SetFloat("Version", float.Parse(message_from_server.data.game.version, System.Globalization.CultureInfo.InvariantCulture));

            // Requires a GameRoom in the scene, and only runs after Version has been written.
            GameObject.FindObjectOfType<GameRoom>().info_fun();
        }
        // Runs for every reply, so a non-def reply calls Read_only twice: once after the merge and
        // once here.
        GameObject.FindObjectOfType<Items>().Read_only();



    }


    public List<Sprite> Avatar = new List<Sprite>();
    [Header("List")]
    public List<string> Gifts = new List<string>();
    public void Read_com()
    {
        // The loop bound is read again on each pass; with competition_count missing or 0, nothing
        // is printed.
        for (int i = 0; i < PlayerPrefs.GetInt("competition_count"); i++)
            print(PlayerPrefs.GetString("co_items" + i.ToString()));
    }
    [Header("Ticket")]
    public System.Collections.Generic.List<string> Ticket_type = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Ticket_message = new System.Collections.Generic.List<string>();
    public List<string> Ticket_date = new List<string>();

    public void Read_Ticket(string Message)
    {
        // Clearing all three lists first keeps them the same length and index-aligned, and makes
        // repeated calls replace rather than append.
        Ticket_type.Clear();
        Ticket_date.Clear();
        Ticket_message.Clear();

        jd_Ticket = SimpleJSON.JSON.Parse(Message);
        // Entries whose message is the text "null" are skipped; the empty-inbox label is set once,
        // from the messages kept.
        for (int j = 0; j < jd_Ticket["data"].Count; j++)
            if (jd_Ticket["data"][j]["message"].Value != "null")
            {
                Ticket_type.Add(jd_Ticket["data"][j]["sender"].Value);
                Ticket_message.Add(jd_Ticket["data"][j]["message"].Value);
                Ticket_date.Add(jd_Ticket["data"][j]["time"].Value);
            }
        // The path must match the scene hierarchy exactly. The empty-inbox text appears only when
        // no message was kept.
        GameObject.Find("Canvas/social/_Ticket/Null").GetComponent<Text>().text = Ticket_message.Count > 0 ? "" : "صندوق پیام شما خالی است!";

        // Stores the number of messages kept after filtering, not the number of entries received.
        PlayerPrefs.SetInt("ticket_read", Ticket_message.Count);
        // The coroutine is started on this component, so it stops if this object is disabled or
        // destroyed, even though it belongs to Ticket.
        StartCoroutine(GameObject.FindObjectOfType<Ticket>().Read_Message());
    }

    [Header("User_Competition")]
    public System.Collections.Generic.List<string> Uco_id = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_number_of_winner = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_start_time = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_end_time = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_rank = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_date = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_items_coin = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_items_score = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_items_gem = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_items_live = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_time = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> Uco_number_of_participants = new System.Collections.Generic.List<string>();
    public void Read_User_Competition(string Data)
    {
        // Clears every list that the loop fills, so after each call they hold only this reply's
        // entries.
        Uco_id.Clear();
        Uco_number_of_winner.Clear();
        Uco_start_time.Clear();
        Uco_end_time.Clear();
        Uco_rank.Clear();
        Uco_date.Clear();
        Uco_items_coin.Clear();
        Uco_number_of_participants.Clear();


        SimpleJSON.JSONNode jd = SimpleJSON.JSON.Parse(Data);
        // Expects a top-level JSON array. Each element appends one value to each of five lists, so
        // index i refers to the same entry in all of them.
        for (int i = 0; i < jd.Count; i++)
        {
            Uco_id.Add(jd[i]["user_id"].Value);

            Uco_start_time.Add(jd[i]["start_time"].Value);
            Uco_end_time.Add(jd[i]["time"].Value);
            Uco_rank.Add(jd[i]["rank"].Value);
            Uco_number_of_participants.Add(jd[i]["competition_id"].Value);
        }
    }
}
