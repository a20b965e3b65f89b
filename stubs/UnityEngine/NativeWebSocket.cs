// Stand-in for the NativeWebSocket store asset, on System.Net.WebSockets.ClientWebSocket.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace NativeWebSocket
{
    public enum WebSocketState { Connecting, Open, Closing, Closed }
    public enum WebSocketCloseCode { Normal = 1000, Abnormal = 1006 }
    public delegate void WebSocketOpenEventHandler();
    public delegate void WebSocketMessageEventHandler(byte[] data);
    public delegate void WebSocketErrorEventHandler(string errorMsg);
    public delegate void WebSocketCloseEventHandler(WebSocketCloseCode closeCode);

    /// <summary>
    /// Connect raises OnOpen, then reads until the socket closes (OnClose); a failed connection
    /// raises OnError. Messages wait in a queue that DispatchMessageQueue hands to OnMessage.
    /// </summary>
    public class WebSocket
    {
        public event WebSocketOpenEventHandler OnOpen;
        public event WebSocketMessageEventHandler OnMessage;
        public event WebSocketErrorEventHandler OnError;
        public event WebSocketCloseEventHandler OnClose;
        readonly Uri uri;
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly ConcurrentQueue<byte[]> queue = new ConcurrentQueue<byte[]>();
        readonly SemaphoreSlim sending = new SemaphoreSlim(1);
        public WebSocketState State { get; private set; } = WebSocketState.Closed;

        /// <summary>
        /// Whatever host the url names, the socket connects to the GAME_SERVER address with the
        /// url's path and query. The asset connects to the url as written.
        /// </summary>
        public WebSocket(string url) => uri = LocalServer.Redirect(url);

        public async Task Connect()
        {
            try
            {
                State = WebSocketState.Connecting;
                await socket.ConnectAsync(uri, CancellationToken.None);
                State = WebSocketState.Open;
            }
            catch (Exception e)
            {
                State = WebSocketState.Closed;
                OnError?.Invoke(e.Message);
                return;
            }
            OnOpen?.Invoke();
            var code = WebSocketCloseCode.Normal;
            try
            {
                var buffer = new byte[8192];
                while (socket.State == System.Net.WebSockets.WebSocketState.Open)
                {
                    var message = new MemoryStream();
                    WebSocketReceiveResult r;
                    do
                    {
                        r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        message.Write(buffer, 0, r.Count);
                    } while (!r.EndOfMessage);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    queue.Enqueue(message.ToArray());
                }
            }
            catch (Exception) { code = WebSocketCloseCode.Abnormal; }
            State = WebSocketState.Closed;
            OnClose?.Invoke(code);
        }

        public void DispatchMessageQueue()
        {
            while (queue.TryDequeue(out var bytes)) OnMessage?.Invoke(bytes);
        }

        public async Task SendText(string message)
        {
            await sending.WaitAsync();
            try { await socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None); }
            catch (Exception e) { OnError?.Invoke(e.Message); }
            finally { sending.Release(); }
        }

        public async Task Close()
        {
            if (State != WebSocketState.Open) return;
            State = WebSocketState.Closing;
            try { await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); }
            catch (Exception) { }
        }
    }
}
