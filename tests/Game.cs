using System;
using System.IO;
using System.Linq;
using UnityEngine;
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
        public static readonly GameServer.Server Server = StartServer(3600);
        static int port = 5180;

        public static GameServer.Server StartServer(int matchAfter)
        {
            var server = new GameServer.Server(matchAfter, 120);
            server.Start(++port);
            Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
            return server;
        }

        public static void Use(GameServer.Server server, int serverPort) =>
            Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + serverPort);

        /// <summary>A fresh install: no prefs but those given.</summary>
        public static void Install(params (string key, object value)[] prefs)
        {
            _ = Server;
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
                if (DateTime.Now > end) throw new TimeoutException("condition not met; printed:\n" + string.Join("\n", Engine.Lines.TakeLast(30)));
                Engine.Run(1.0 / 60);
            }
        }

        public static void Run(double seconds) => Engine.Run(seconds);
        public static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;
        public static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
        public static void Command(string line) => Host.Program.Command(line);
        public static bool Printed(string text) => Engine.Lines.ToList().Any(l => l.Contains(text));
        public static int Decode(string key) => new encode_data().decode(PlayerPrefs.GetInt(key));
        public static int Encode(int value) => new encode_data().encode(value);
        public static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }
}
