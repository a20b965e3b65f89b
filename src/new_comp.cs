using System.Collections;
using  System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using NativeWebSocket;

using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

public class new_comp : MonoBehaviour
{
    public List<string> phoneNumbers = new List<string>();
    public List<string> userName = new List<string>();

    public List<string> tempphone = new List<string>();
    public List<string> tempuser = new List<string>();
    public Text user_count;
    public Text server_status;
    public Animator online_counter;
    public Animator loadingserver;
    public AudioSource refree;
    public List<AudioClip> refree_clip;
    public history histor;
    private WebSocket websocket;
    public bool isWebSocketConnected = false; // متغیر برای بررسی وضعیت اتصال وب‌سوکت
    public Image s;
    public List<Sprite> f;
    public Transform settime;
    public Transform ball;

    public Transform pref;

    public Transform temp;

    public Transform place;


    private void Start()
    {
        if (PlayerPrefs.GetString("Game_Mode") == "online")
        {
            start_server();
        }
    }
    async void start_server()
    {
        string ws_url = "wss://203.0.113.10:5000/socket.io/?EIO=4&transport=websocket";
        server_status.text = "در حال اتصال ...";
        server_status.color = Color.white;
        websocket = new WebSocket(ws_url);

        websocket.OnOpen += () =>
        {
            Debug.Log("Connection open!");
            SendMessageToServer(PlayerPrefs.GetString("phone"));
            server_status.text = "متصل شده";
            server_status.color = Color.green;
            isWebSocketConnected = true; // به‌روز رسانی وضعیت اتصال
        };
        websocket.OnError += (e) =>
        {
            Debug.LogError("Error! " + e);
            server_status.text = "عدم اتصال";
            server_status.color = Color.red;
            isWebSocketConnected = false; // به‌روز رسانی وضعیت اتصال
            // The connection is tried again a second later, not at once.
            StartCoroutine(reconnect());
        };
        websocket.OnClose += (e) =>
        {
            Debug.Log("Connection closed!");
            server_status.text = "قطع اتصال";
            server_status.color = Color.red;
            endGame();
            isWebSocketConnected = false; // به‌روز رسانی وضعیت اتصال
        };
        websocket.OnMessage += (bytes) =>
        {
            // Get the response as a string
            var message = System.Text.Encoding.UTF8.GetString(bytes);
            if (message.StartsWith("["))
            {
                UpdatePhoneNumbers(message);
            }
            else
            {

                var data = JsonUtility.FromJson<ServerMessage>(message);
                if (data.type == "variableUpdate")
                {
                    StartCoroutine(start_online_game());
                }
            }

            if (isWebSocketConnected)
            {
                online_counter.SetBool("counter", true);
                loadingserver.SetBool("loading", true);
            }
            else
            {
                online_counter.SetBool("counter", false);
                loadingserver.SetBool("loading", false);
            }
        };

        // waiting for messages
        await websocket.Connect();
    }

    private IEnumerator start_online_game()
    {
        refree.clip = refree_clip[0];
        refree.Play();
        loadingserver.transform.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        loadingserver.enabled = false;
        s.transform.GetComponent<RectTransform>().localScale = new Vector2(1, 1);
        s.sprite = f[0];
        yield return new WaitForSecondsRealtime(2);
        refree.clip = refree_clip[0];
        refree.Play();
        s.sprite = f[1];
        yield return new WaitForSecondsRealtime(2);
        refree.clip = refree_clip[1];
        refree.Play();
        s.sprite = f[2];
        yield return new WaitForSecondsRealtime(0.3f);
        if (settime)
        {
            settime.GetComponent<settime>().des();
        }
        s.sprite = f[3];
        yield return new WaitForSecondsRealtime(0.3f);
        s.transform.GetComponent<RectTransform>().localScale = new Vector2(0, 0);
    }

    private IEnumerator reconnect()
    {
        yield return new WaitForSecondsRealtime(1);
        start_server();
    }

    private async void Update()
    {
        if (isWebSocketConnected)
        {
            #if !UNITY_WEBGL || UNITY_EDITOR
            websocket.DispatchMessageQueue();
            #endif
        }
    }
    public async Task send_tiles()
    {
        int value_t = ball.GetComponent<move_ball>().tiles_counter;
        // Create a message object to send
        var data = new { type = "updateStatus", value = value_t };

        // Serialize the data to JSON
        string jsonData = JsonConvert.SerializeObject(data);
        if (websocket != null && websocket.State == WebSocketState.Open)
        {
            // Send the JSON data to the server
            await websocket.SendText(jsonData);
        }
    }

    public async void SendMessageToServer(string message)
    {
        // Create a message object to send
        var data = new { type = "info", phone = PlayerPrefs.GetString("phone"), username = PlayerPrefs.GetString("username") };

        // Serialize the data to JSON
        string jsonData = JsonConvert.SerializeObject(data);
        if (websocket != null && websocket.State == WebSocketState.Open)
        {
            // Send the JSON data to the server
            await websocket.SendText(jsonData);
        }
    }

    private async void endconn()
    {
        string value_l = ball.GetComponent<move_ball>().lose_status;
        // Create a message object to send
        var data = new { type = "lose_status", value = value_l };

        // Serialize the data to JSON
        string jsonData = JsonConvert.SerializeObject(data);
        if (websocket != null && websocket.State == WebSocketState.Open)
        {
            // Send the JSON data to the server
            await websocket.SendText(jsonData);
            endco();
        }
    }

    private async void endco()
    {
        if (websocket != null)
        {
        }
    }

    private async void OnApplicationQuit()
    {

        if (websocket != null)
        {
            await websocket.Close();
        }
    }

    private void UpdatePhoneNumbers(string message)
    {
        try
        {
            // Deserialize the message into an array of PhoneNumberEntry objects
            // Wrap the array in a <PhoneNumberList> object
            var list = JsonUtility.FromJson<PhoneNumberList>("{\"phoneNumbers\":" + message + "}");
            phoneNumbers.Clear();
            userName.Clear();
            // Access the deserialized objects
            foreach (var entry in list.phoneNumbers)
            {
                phoneNumbers.Add(entry.phoneNumber);
                userName.Add(entry.username);

                print(phoneNumbers.Count.ToString() + ": " + entry.phoneNumber + " | " + entry.username);
            }
            user_count.text = phoneNumbers.Count.ToString();
            FindObjectOfType<PhoneNumberListUI>().UpdatePhoneNumberList(phoneNumbers);
            checklist();
        }
        catch (Exception e)
        {
            print("error: " + e.Message);
        }
    }

    public void checklist()
    {
        List<string> itemsToRemove = new List<string>();
        for (int i = 0; i < tempphone.Count; i++)
        {
            string item = tempphone[i];
            if (!phoneNumbers.Contains(item))
            {
                // add the item to the removal list
                itemsToRemove.Add(item);
                string user = tempuser[i];
                print(item + " - " + user + " - " + "Removed");
                temp = Instantiate(pref, place.transform.position, Quaternion.identity);
                temp.transform.parent = place.transform;
                RectTransform trans = temp.GetComponent<RectTransform>();
                trans.anchoredPosition = new Vector2(0f, 0f);
                temp.Find("Text").GetComponent<Text>().text = user;
            }
        }
        tempphone.Clear();
        tempuser.Clear();
        tempphone.AddRange(phoneNumbers);
        tempuser.AddRange(userName);
    }
    public void endGame()
    {
        send_tiles();
        if (phoneNumbers.Count > 3)
        {
            FindObjectOfType<move_ball>().End_Animation.SetBool("on_lose", true);
            GameObject.FindWithTag("losetxt").GetComponent<Text>().text = phoneNumbers.Count.ToString();
        }
        else
        {
            FindObjectOfType<move_ball>().End_Animation.SetBool("on_win", true);
            GameObject.FindWithTag("ontxt").GetComponent<Text>().text = phoneNumbers.Count.ToString();

        }

        endconn();
    }

    private void SendJson(string rank)
    {
        histor.user_id = PlayerPrefs.GetString("user_id");
        histor.competition_id = PlayerPrefs.GetString("compitition_id");
        histor.start_time = PlayerPrefs.GetString("compititionTime");
        histor.time = PlayerPrefs.GetString("-");
        histor.rank = rank;
        string jsonString = JsonUtility.ToJson(histor);
        StartCoroutine(PostRequestCoroutine("https://game-api.example/api/userInfo", jsonString));
    }

    private IEnumerator PostRequestCoroutine(string url, string json)
    {
        var jsonBinary = System.Text.Encoding.UTF8.GetBytes(json);
        DownloadHandlerBuffer handlerBuffer = new DownloadHandlerBuffer();

        UploadHandlerRaw uploader = new UploadHandlerRaw(jsonBinary);
        uploader.contentType = "application/json";
        using UnityWebRequest www = new UnityWebRequest(url, "POST", handlerBuffer, uploader);
        yield return www.SendWebRequest();

        if (www.isNetworkError)
            Debug.LogError(string.Format("{0}: {1}", www.url, www.error));
        else
            Debug.Log(string.Format("Response: {0}", www.downloadHandler.text));
    }
    private async void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus == false && websocket != null)
        {
            await websocket.Close();
        }
    }
    [Serializable]
    public class ServerMessage
    {
        public string type;
        public string value;
    }

    [Serializable]
    public class PhoneNumberList
    {
        public List<PhoneNumberEntry> phoneNumbers;
    }

    [Serializable]
    public class PhoneNumberEntry
    {
        public string phoneNumber;
        public string username;
    }


    [Serializable]
    public class ClientStatusMessage
    {
        public string type;
        public string status;

        public ClientStatusMessage(string type, string status)
        {
            this.type = type;
            this.status = status;
        }
    }
}
