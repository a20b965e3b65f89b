/*
 * Loads each of three scenes on a fresh install and runs two seconds of frames. It then captures
 * what the host's show command writes to the console, and checks that this holds the expected
 * object path and text and that no errors were logged.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>The Host builds each scene, runs it and shows its texts.</summary>
    public class HostTests
    {
        [Theory]
        [InlineData("mainmenu", "Canvas/Tabs/Room/Title0: جوایز")]
        [InlineData("Game_bdy", "Canvas/Score: ")]
        [InlineData("scene2", "Canvas/Online/Status: ")]
        public void Each_scene_starts_runs_and_shows_its_texts(string scene, string shown)
        {
            // Only scene2 starts with Game_Mode set to online; the other two scenes get offline.
            Game.Install(("Game_Mode", scene == "scene2" ? "online" : "offline"));
            Game.Load(scene);
            Game.Run(2);
            var output = new StringWriter();
            var console = Console.Out;
            // Console output is captured only for the show command and restored in finally, so a
            // throwing command still gives the console back.
            Console.SetOut(output);
            try { Game.Command("show"); }
            finally { Console.SetOut(console); }
            Assert.Contains(shown, output.ToString());
            Game.NoErrors();
        }
    }
}
