using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game on one of the Host's scenes against the server stand-in, with a fresh
    /// PlayerPrefs file: the game as the program itself joins it.
    /// </summary>
    public static class Game
    {
        static int port = 5180;
        public static readonly string Address = "http://127.0.0.1:" + port;
        public static readonly GameServer.Server Server = StartServer(3600);

        public static GameServer.Server StartServer(int matchAfter) => StartServer(matchAfter, out _);
        public static GameServer.Server StartServer(int matchAfter, out string address)
        {
            var server = new GameServer.Server(matchAfter, 120);
            address = "http://127.0.0.1:" + port;
            server.Start(port++);
            return server;
        }

        /// <summary>Points the game at the test server, at another one, or at a port where nothing answers.</summary>
        public static void Point(string address = null) => Environment.SetEnvironmentVariable("GAME_SERVER", address ?? Address);
        public static void ServerDown() => Point("http://127.0.0.1:1");

        /// <summary>A fresh install: no prefs but those given.</summary>
        public static void Install(params (string key, object value)[] prefs)
        {
            _ = Server;
            Point();
            string file = Path.Combine(Path.GetTempPath(), "game-tests-prefs.json");
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
            File.Delete(file);
            PlayerPrefs.Reload();
            foreach (var (key, value) in prefs)
            {
                if (value is int i) PlayerPrefs.SetInt(key, i);
                else if (value is float f) PlayerPrefs.SetFloat(key, f);
                else PlayerPrefs.SetString(key, (string)value);
            }
        }

        public static void Load(string scene)
        {
            Engine.Reset();
            Engine.Echo = false;
            Host.Scenes.Register();
            Engine.Load(scene);
        }

        /// <summary>Runs frames until the condition holds; fails after the timeout (seconds of real time).</summary>
        public static void Until(Func<bool> condition, double timeout = 10)
        {
            var end = DateTime.Now.AddSeconds(timeout);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException("condition not met; printed:\n" + string.Join("\n", Engine.Lines.TakeLast(30)) + "\nerrors:\n" + string.Join("\n", Engine.Errors));
                Engine.Run(1.0 / 60);
            }
        }

        public static void Run(double seconds) => Engine.Run(seconds);
        public static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
        public static string Field(string path) => GameObject.Find(path).GetComponent<InputField>().text;
        public static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
        public static void Command(string line) => Host.Program.Command(line);
        public static bool Printed(string text) => Engine.Lines.ToList().Any(l => l.Contains(text));
        public static int Decode(string key) => new encode_data().decode(PlayerPrefs.GetInt(key));
        public static int Encode(int value) => new encode_data().encode(value);
        /// <summary>The pop-ups shown and waiting, in order (Message keeps them until they close).</summary>
        public static List<string> Messages() =>
            (List<string>)typeof(Message).GetField("Message_list", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<Message>());

        /// <summary>An account the server stand-in already holds, signed in on this phone with its token.</summary>
        public static GameServer.Account Account(string phone, string username, int coin = 0, int gem = 0, int live = 0, int score = 0, GameServer.Server server = null)
        {
            var account = new GameServer.Account { id = phone.Substring(7), phone = phone, username = username, full_name = username, password = "pass", token = "token" + phone };
            account.items["coin"] = Encode(coin);
            account.items["gem"] = Encode(gem);
            account.items["live"] = Encode(live);
            account.items["score"] = Encode(score);
            server ??= Server;
            lock (server.accounts) server.accounts.Add(account);
            return account;
        }

        /// <summary>Each pop-up stays that long; by default every pop-up stays up, so that Messages lists all that were shown.</summary>
        public static void HoldMessages(float seconds = 1000)
        {
            var message = Object.FindObjectOfType<Message>();
            message.MessageTime = seconds;
            typeof(Message).GetField("Timer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(message, seconds);
        }

        public static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }
}
