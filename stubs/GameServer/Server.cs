// Stand-in for the game's server: the account, item, leaderboard, ticket, match and ad replies, and the match room's WebSockets, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Account
    {
        public string id, phone, username = "", full_name = "", password = "", token, code, date_register;
        public DateTime code_time;
        public Dictionary<string, int> items = new Dictionary<string, int> { ["coin"] = 0, ["gem"] = 0, ["live"] = 0, ["score"] = 0 };
        public List<JObject> tickets = new List<JObject>();
        public List<JObject> history = new List<JObject>();
    }

    /// <summary>
    /// Settings: GAME_SERVER_PORT (5080), MATCH_AFTER (the match starts that many seconds after
    /// the server, 120), RESEND_TIMEOUT (seconds before another recovery code, 120) and
    /// AD_STATUS (the ad reply's status, "true").
    /// </summary>
    public class Server
    {
        static readonly encode_data Beta = new encode_data();
        static readonly string[] Items = { "coin", "gem", "live", "score" };
        const string Time_format = "yyyy-MM-dd HH:mm:ss";
        public readonly List<Account> accounts = new List<Account>();
        public readonly List<string> Sms = new List<string>();
        readonly List<(WebSocket socket, string phone, string username)> room = new List<(WebSocket, string, string)>();
        public readonly Dictionary<WebSocket, int> tiles = new Dictionary<WebSocket, int>();
        readonly int resend;
        public readonly DateTime match_time;
        readonly string ad_status = Environment.GetEnvironmentVariable("AD_STATUS") ?? "true";
        bool started;
        WebApplication app;

        public Server(int matchAfter, int resendTimeout)
        {
            match_time = DateTime.Now.AddSeconds(matchAfter);
            resend = resendTimeout;
        }

        static int Setting(string name, int byDefault) => int.TryParse(Environment.GetEnvironmentVariable(name), out var v) ? v : byDefault;

        public static void Main()
        {
            var server = new Server(Setting("MATCH_AFTER", 120), Setting("RESEND_TIMEOUT", 120));
            int port = Setting("GAME_SERVER_PORT", 5080);
            server.Start(port);
            Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + ", match at " + server.match_time.ToString(Time_format));
            server.app.WaitForShutdownAsync().Wait();
        }

        public void Start(int port)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            app = builder.Build();
            app.UseWebSockets();
            app.Map("/socket.io/", Socket);
            app.MapGet("/", () => "ok");
            app.MapPost("/account/recovery-password-code", Form(Recovery_code));
            app.MapPost("/account/recovery-password", (Func<HttpContext, Task>)Recovery);
            app.MapPost("/account/update-info", Form(Update_info));
            app.MapPost("/account/update-password", Form(Update_password));
            app.MapPost("/app/update-item", Form(Update_item));
            app.MapPost("/app/top-player", Form(Top_player));
            app.MapPost("/app/ticket-add", Form(Ticket_add));
            app.MapPost("/app/ticket-list", Form((f, a) => a == null ? Error("unknown token") : Ok("", new JArray(a.tickets))));
            app.MapPost("/app/user-info", Form(User_info));
            app.MapPost("/app/user-competition", Form((f, a) => new JArray(a == null ? Enumerable.Empty<JObject>() : accounts.SelectMany(o => o.history)
                .Where(row => a.history.Any(mine => (string)mine["competition_id"] == (string)row["competition_id"])))));
            app.MapPost("/support/reply", Form(Support_reply));
            app.MapPost("/game-init", () => Json(new JObject { ["data"] = new JObject { ["serverTime"] = DateTime.Now.ToString(Time_format), ["gameTime"] = match_time.ToString(Time_format) } }));
            app.MapGet("/sd-game/NEW_GOLDENCARS_FILE/info_ad.php", () => Json(new JObject { ["status"] = ad_status, ["link_website"] = "https://www.game-server.example/", ["link_picture"] = "https://www.game-server.example/sd-game/ad.png" }));
            app.MapGet("/sd-game/ad.png", () => Results.File(System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "ad.png")), "image/png"));
            app.StartAsync().Wait();
            _ = Match_clock();
        }

        static IResult Json(JToken reply) => Results.Text(reply.ToString(Formatting.None), "application/json", Encoding.UTF8);
        static JObject Ok(string message, JToken data = null) =>
            new JObject { ["data"] = data, ["info"] = new JObject { ["status"] = "ok", ["message"] = message, ["code"] = 200 } };
        static JObject Error(params string[] errors) =>
            new JObject { ["info"] = new JObject { ["status"] = "error", ["message"] = errors.FirstOrDefault(), ["errors"] = new JArray(errors), ["errors_code"] = new JArray("1"), ["code"] = 400 } };

        Account By_token(HttpContext c)
        {
            string token = c.Request.Headers.Authorization.ToString().Replace("Bearer ", "");
            return accounts.FirstOrDefault(a => a.token != null && a.token == token);
        }

        Func<HttpContext, Task<IResult>> Form(Func<IFormCollection, Account, JToken> reply) => async c =>
        {
            var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : new FormCollection(null);
            lock (accounts) return Json(reply(form, By_token(c)));
        };

        JToken Recovery_code(IFormCollection f, Account _)
        {
            string phone = f["phone"];
            if (phone == null || phone.Length != 11 || !phone.StartsWith("09") || !phone.All(char.IsDigit))
                return Error("شماره موبایل معتبر نیست");
            var account = accounts.FirstOrDefault(a => a.phone == phone);
            if (account == null)
            {
                account = new Account { id = (accounts.Count + 1).ToString(), phone = phone, date_register = DateTime.Now.ToString(Time_format) };
                accounts.Add(account);
            }
            int left = (int)Math.Ceiling((account.code_time.AddSeconds(resend) - DateTime.Now).TotalSeconds);
            if (account.code != null && left > 0)
            {
                var error = Error();
                error["info"]["errors_code"] = new JArray("2");
                error["info"]["resend_timeout"] = left;
                return error;
            }
            account.code = new System.Random().Next(10000, 100000).ToString();
            account.code_time = DateTime.Now;
            string sms = "SMS to " + phone + ": recovery code " + account.code;
            Sms.Add(sms);
            Console.WriteLine(sms);
            return Ok("کد بازیابی ارسال شد");
        }

        async Task Recovery(HttpContext c)
        {
            var f = await c.Request.ReadFormAsync();
            JToken reply;
            lock (accounts)
            {
                var account = accounts.FirstOrDefault(a => a.phone == f["phone"]);
                if (account?.code == null || account.code != f["code"])
                    reply = Error("کد وارد شده اشتباه است");
                else
                {
                    account.password = f["new_password"];
                    account.code = null;
                    account.token = Guid.NewGuid().ToString("N");
                    c.Response.Headers["auth-token"] = account.token;
                    reply = Ok("کلمه عبور تغییر کرد", new JObject { ["password"] = account.password });
                }
            }
            await Json(reply).ExecuteAsync(c);
        }

        JToken Update_info(IFormCollection f, Account a)
        {
            if (a == null) return Error("ابتدا وارد حساب شوید");
            if (accounts.Any(o => o != a && o.username != "" && o.username == f["username"])) return Error("این نام کاربری قبلا ثبت شده است");
            a.username = f["username"];
            a.full_name = f["full_name"];
            return Ok("اطلاعات ذخیره شد");
        }

        JToken Update_password(IFormCollection f, Account a)
        {
            if (a == null) return Error("ابتدا وارد حساب شوید");
            if (a.password != f["current_password"]) return Error("کلمه عبور فعلی اشتباه است");
            a.password = f["new_password"];
            return Ok("کلمه عبور تغییر کرد");
        }

        JToken Update_item(IFormCollection f, Account a)
        {
            if (a == null) return Error("ابتدا وارد حساب شوید");
            foreach (var item in Items)
                if (int.TryParse(f[item], out int v)) a.items[item] = v;
            return Ok("");
        }

        /// <summary>The players, best first by the decoded value of the item.</summary>
        List<Account> Ranking(string item) => accounts.OrderByDescending(a => Beta.decode(a.items[item])).ToList();

        JToken Top_player(IFormCollection f, Account a)
        {
            string item = f["sorting_index"];
            if (!Items.Contains(item)) return Error("sorting_index");
            return Ok("", new JArray(Ranking(item).Select(p => new JObject
            {
                ["item_value"] = p.items[item].ToString(), ["user_phone"] = p.phone, ["user_username"] = p.username, ["user_full_name"] = p.full_name,
            })));
        }

        JToken Ticket_add(IFormCollection f, Account a)
        {
            if (a == null) return Error("ابتدا وارد حساب شوید");
            Keep_ticket(a, "user", f["message"]);
            return Ok("پیام شما ارسال شد");
        }

        /// <summary>Support (not the game) answers a player by phone: the message is kept in their tickets from "admin".</summary>
        JToken Support_reply(IFormCollection f, Account _)
        {
            var a = accounts.FirstOrDefault(o => o.phone == f["phone"]);
            if (a == null) return Error("phone");
            Keep_ticket(a, "admin", f["message"]);
            return Ok("");
        }

        static void Keep_ticket(Account a, string sender, string message) =>
            a.tickets.Add(new JObject { ["sender"] = sender, ["message"] = message, ["time"] = DateTime.Now.ToString(Time_format) });

        JToken User_info(IFormCollection f, Account a)
        {
            var data = new JObject
            {
                ["information"] = new JObject
                {
                    ["about_us"] = "بازی توپ و کاشی",
                    ["about_competition"] = "مسابقه آنلاین ساعت " + match_time.ToString("HH:mm"),
                    ["website"] = "https://www.game-server.example/",
                    ["instagram"] = "https://www.game-server.example/instagram",
                },
            };
            if (a == null) return new JObject { ["data"] = data, ["info"] = new JObject { ["status"] = "def", ["message"] = "", ["code"] = 200 } };
            data["game"] = new JObject { ["version"] = "1.0", ["name"] = "ball" };
            data["user"] = new JObject
            {
                ["id"] = a.id, ["phone"] = a.phone, ["identity_code"] = "", ["username"] = a.username, ["full_name"] = a.full_name, ["date_register"] = a.date_register,
            };
            var items = new JObject();
            foreach (var item in Items)
            {
                items[item] = a.items[item].ToString();
                items[item + "_rank"] = (Ranking(item).IndexOf(a) + 1).ToString();
            }
            data["user_game_item"] = items;
            return Ok("", data);
        }

        async Task Match_clock()
        {
            var wait = match_time - DateTime.Now;
            if (wait > TimeSpan.Zero) await Task.Delay(wait);
            started = true;
            foreach (var p in Players()) await Send(p.socket, "{\"type\":\"variableUpdate\"}");
        }

        List<(WebSocket socket, string phone, string username)> Players() { lock (room) return room.ToList(); }

        static readonly SemaphoreSlim sending = new SemaphoreSlim(1);
        static async Task Send(WebSocket socket, string text)
        {
            await sending.WaitAsync();
            try { await socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None); }
            catch (Exception) { }
            finally { sending.Release(); }
        }

        async Task Send_list()
        {
            var list = new JArray(Players().Select(p => new JObject { ["phoneNumber"] = p.phone, ["username"] = p.username })).ToString(Formatting.None);
            foreach (var p in Players()) await Send(p.socket, list);
        }

        async Task Leave(WebSocket socket, bool lost)
        {
            string phone = null;
            int rank;
            lock (room)
            {
                rank = room.Count;
                int i = room.FindIndex(p => p.socket == socket);
                if (i < 0) return;
                phone = room[i].phone;
                room.RemoveAt(i);
            }
            if (lost)
                lock (accounts)
                {
                    var account = accounts.FirstOrDefault(a => a.phone == phone);
                    account?.history.Add(new JObject
                    {
                        ["user_id"] = account.id, ["competition_id"] = match_time.ToString("yyyyMMddHHmm"),
                        ["start_time"] = match_time.ToString(Time_format), ["time"] = DateTime.Now.ToString(Time_format), ["rank"] = rank.ToString(),
                    });
                }
            await Send_list();
        }

        async Task Socket(HttpContext c)
        {
            if (!c.WebSockets.IsWebSocketRequest) { c.Response.StatusCode = 400; return; }
            var socket = await c.WebSockets.AcceptWebSocketAsync();
            var buffer = new byte[8192];
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var r = await socket.ReceiveAsync(buffer, CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    var message = JObject.Parse(Encoding.UTF8.GetString(buffer, 0, r.Count));
                    switch ((string)message["type"])
                    {
                        case "info":
                            lock (room) room.Add((socket, (string)message["phone"], (string)message["username"]));
                            await Send_list();
                            if (started) await Send(socket, "{\"type\":\"variableUpdate\"}");
                            break;
                        case "updateStatus":
                            lock (room) tiles[socket] = (int)message["value"];
                            break;
                        case "lose_status":
                            await Leave(socket, true);
                            break;
                        case null:
                            Console.WriteLine("admin: " + message["phone"] + " " + message["username"]);
                            break;
                    }
                }
            }
            catch (Exception) { }
            await Leave(socket, false);
            if (socket.State == WebSocketState.CloseReceived) await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
        }
    }
}
