/*
 * In online game mode, opens a WebSocket to a socket.io endpoint and, once it is open, sends the
 * stored phone and username as one JSON object. Update pumps the socket's message queue each frame
 * so the event handlers run. The socket is closed on application quit or through end_game.
 */
using UnityEngine;
using NativeWebSocket;
using System.Text;
using Newtonsoft.Json;


public class admin_panel: MonoBehaviour
{
    WebSocket websocket;
    void Start()
    {
       
        // Connect to the server
        if (PlayerPrefs.GetString("Game_Mode") == "online")
        {
            start_online_admin();
        }
    }

    async void start_online_admin()
    {
        // All handlers are attached before Connect is awaited, so OnOpen is already in place when
        // the connection opens.
        websocket = new WebSocket("wss://203.0.113.10:3000/socket.io/?EIO=4&transport=websocket");
        websocket.OnOpen += () =>
        {
            Debug.Log("Connection open!");
            SendMessageToServer();
        };

        websocket.OnError += (e) =>
        {
            Debug.LogError("Error! " + e);
        };

        websocket.OnClose += (e) =>
        {
            Debug.Log("Connection closed!");
        };

        websocket.OnMessage += (bytes) =>
        {
            var message = Encoding.UTF8.GetString(bytes);

   
        };

        await websocket.Connect();
    }

    void Update()
    {
        // Uses the same mode check as Start; websocket is assigned before the first await in
        // start_online_admin, so it is set by the first Update.
        if (PlayerPrefs.GetString("Game_Mode") == "online")
        {
            websocket.DispatchMessageQueue();
        }
    }

    async void SendMessageToServer()
    {
        var data = new
        {
            phone = PlayerPrefs.GetString("phone"),
            username = PlayerPrefs.GetString("username")
        };
        string jsonData = JsonConvert.SerializeObject(data);

        // Nothing is sent unless the socket exists and is open.
        if (websocket != null && websocket.State == WebSocketState.Open)
        {
            await websocket.SendText(jsonData);
        }
    }

   
    async void OnApplicationQuit()
    {
        if (websocket != null)
        {
            await websocket.Close();
        }
    }

       public async void end_game()
    {
        if (websocket != null)
        {
            await websocket.Close();
        }


    }
}
