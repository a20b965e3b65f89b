// Stand-in for Unity's networking (UnityWebRequest, WWW, WWWForm): real HTTP, every address sent to the GAME_SERVER setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The one setting that points every address at this machine: GAME_SERVER (default
    /// http://127.0.0.1:5080). An http, https, ws or wss address keeps its path and query and goes
    /// there; a file:// address is read from disk.
    /// </summary>
    public static class LocalServer
    {
        public static string Address => Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:5080";
        /// <summary>
        /// Every request gives up after 15 seconds and then reports "Request timeout".
        /// UnityWebRequest has a timeout of 0, meaning none, unless one is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        public static Uri Redirect(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile) return new Uri("file://" + File_path(url));
            // The scheme, host and port all come from GAME_SERVER, and only the path and query of
            // the given address are kept, so a request to any site lands on the local server under
            // the same path.
            var server = new UriBuilder(Address) { Path = uri.AbsolutePath, Query = uri.Query.TrimStart('?') };
            if (uri.Scheme.StartsWith("ws")) server.Scheme = server.Scheme == "https" ? "wss" : "ws";
            return server.Uri;
        }

        /// <summary>The path of a file:// address, with as many slashes as it was written with.</summary>
        internal static string File_path(string url) => "/" + url.Substring("file:".Length).TrimStart('/');

        internal static async Task<(int code, byte[] body, Dictionary<string, string> headers, string error)> Send(string method, string url, Dictionary<string, string> headers, byte[] body, string contentType)
        {
            try
            {
                var uri = Redirect(url);
                if (uri.IsFile) return (200, File.ReadAllBytes(File_path(url)), new Dictionary<string, string>(), null);
                var request = new HttpRequestMessage(new HttpMethod(method), uri);
                if (body != null) request.Content = new ByteArrayContent(body) { Headers = { { "Content-Type", contentType } } };
                foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                var response = await client.SendAsync(request).ConfigureAwait(false);
                var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var heads = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key.ToLowerInvariant(), h => string.Join(",", h.Value));
                return ((int)response.StatusCode, bytes, heads, response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e)
            {
                return (0, new byte[0], new Dictionary<string, string>(), e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host");
            }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<(int code, byte[] body, Dictionary<string, string> headers, string error)> task;
        readonly string url;
        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = LocalServer.Send(form == null ? "GET" : "POST", url, new Dictionary<string, string>(), form?.data, "application/x-www-form-urlencoded");
        }
        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? task.Result.error : null;
        public string text => isDone ? System.Text.Encoding.UTF8.GetString(task.Result.body) : "";
        /// <summary>
        /// The clip carries only the file's name and none of the downloaded audio, unlike Unity's
        /// WWW, which decodes the downloaded sound into the clip.
        /// </summary>
        public AudioClip GetAudioClip() => new AudioClip(Path.GetFileName(url));
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(data);
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>The texture's size is read from the PNG header.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var d = www.downloadHandler.data;
            int Read(int at) => d.Length >= at + 4 ? d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3] : 0;
            // Width and height are the big-endian words at bytes 16 and 20, where a PNG stores
            // them. No pixels are decoded, and data shorter than 24 bytes gives a size of 0 by 0.
            // Unity decodes the image itself.
            return new Texture2D(Read(16), Read(20));
        }
    }
    public class UploadHandler { internal byte[] data; public string contentType; }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) => this.data = data; }
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
        public string url, method;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Post(string uri, WWWForm form) =>
            new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data) { contentType = "application/x-www-form-urlencoded" });
        public void SetRequestHeader(string name, string value) => headers[name] = value;
        public string GetResponseHeader(string name) => responseHeaders.TryGetValue(name.ToLowerInvariant(), out var v) ? v : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            LocalServer.Send(method, url, headers, uploadHandler?.data, uploadHandler?.contentType).ContinueWith(t =>
            {
                var (code, body, heads, err) = t.Result;
                responseHeaders = heads;
                if (downloadHandler != null) downloadHandler.data = body;
                error = err;
                result = code == 0 ? Result.ConnectionError : err != null ? Result.ProtocolError : Result.Success;
                op.done = true;
            });
            return op;
        }
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
    }
}
