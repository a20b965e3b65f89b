/*
 * Tests for the settings screen, music picking, the ad banner, the pop-up queue, the menu pages
 * and a set of small scripts. Most tests start through Menu, which loads mainmenu with the server
 * unreachable so that no reply changes the screen. They then act through Game.Command or by
 * calling components found in the scene. Results are read from PlayerPrefs, UI components and
 * Engine.Lines, the log of printed lines. Some tests change Time.timeScale, a process-wide
 * setting, or an environment variable, and set them back afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Settings, music, the ad banner, the menu screens and the small scripts, through the Host's scenes.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Loads mainmenu from the given preferences with the server down, and runs a tenth of a
        /// second so the scripts' start-up has run before assertions.
        /// </summary>
        static void Menu(params (string, object)[] prefs)
        {
            Game.Install(prefs);
            Game.ServerDown();
            Game.Load("mainmenu");
            Game.Run(0.1);
        }

        [Fact]
        public void A_fresh_install_shows_the_defaults_and_each_setting_is_saved_then_loaded_and_applied()
        {
            Menu();
            // A fresh install shows an intensity of 0.06 and the second vibrator option.
            Assert.Equal(0.06f, Game.Get<Slider>("Canvas/Setting/Intensity").value);
            Assert.Equal(1, Game.Get<Dropdown>("Canvas/Setting/Vibrator").value);
            // Each control gets a value typed in, and then its handler is called with the argument
            // true.
            foreach (var (control, value, handler) in new[] { ("Quality", "2", "quality_fun"), ("Vibrator", "0", "vibrator_fun"), ("Sound", "1", "Sound_fun"), ("Intensity", "0.1", "Intensity_fun"), ("Effect", "2", "effect_fun") })
            {
                Game.Command("type Canvas/Setting/" + control + " " + value);
                Game.Command("call Canvas/Setting Setting." + handler + " true");
            }
            // The saved forms differ by setting. Quality, sound and effect are stored as integers,
            // intensity as a float under "Intensity_Move", and vibrator option 0 as the string
            // "disable".
            Assert.Equal(new object[] { 2, "disable", 1, 0.1f, 2 }, new object[] { PlayerPrefs.GetInt("Quality"), PlayerPrefs.GetString("Vibrate"), PlayerPrefs.GetInt("Sound"), PlayerPrefs.GetFloat("Intensity_Move"), PlayerPrefs.GetInt("effect") });

            // Loading again reads the saved values back into the controls and applies them.
            Game.Load("mainmenu");
            Game.Run(0.1);
            Assert.Equal(new[] { 2, 0, 1, 2 }, new[] { "Quality", "Vibrator", "Sound", "Effect" }.Select(c => Game.Get<Dropdown>("Canvas/Setting/" + c).value));
            Assert.Equal(0.1f, Game.Get<Slider>("Canvas/Setting/Intensity").value);
            Assert.Equal(2, QualitySettings.level);
            // With sound option 1 every AudioSource in the scene is muted. Quality level 2 is
            // applied to QualitySettings.
            Assert.All(Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>(), s => Assert.True(s.mute));
            // With vibration disabled, a one-shot request prints no vibrate call.
            Object.FindObjectOfType<vibrate>().CreateOneShot(100);
            Assert.DoesNotContain(Engine.Lines, l => l.Contains("vibrate("));
        }

        [Fact]
        public void The_effect_level_changes_the_smoke_and_the_tiles_also_during_the_run()
        {
            // At effect level 2 the ball's smoke is off and new tiles are made without the rock
            // decoration.
            var ball = RunTests.Frozen(("effect", 2), ("Default_setting", 1));
            var smoke = ball.transform.Find("ParticlesSmoke").gameObject;
            Assert.False(smoke.activeSelf);
            Object.FindObjectOfType<Creater>().creater_fun();
            Assert.Null(ball.tiles.Last().Find("plan_3d/Rock_02"));
            // Changing the level to 0 mid-run turns the smoke on at once, and the next tile made
            // has the rock.
            Game.Command("type Canvas/Setting/Effect 0");
            Game.Command("call Canvas/Setting Setting.effect_fun true");
            Assert.True(smoke.activeSelf);
            Object.FindObjectOfType<Creater>().creater_fun();
            Assert.NotNull(ball.tiles.Last().Find("plan_3d/Rock_02"));
        }

        [Fact]
        public void A_picked_song_is_kept_and_shown_a_large_one_is_refused_and_the_run_plays_it()
        {
            // Two temporary files: a 1000-byte song and a 10 MiB file, the second created by
            // setting its length.
            string song = Path.Combine(Path.GetTempPath(), "song.mp3"), big = Path.Combine(Path.GetTempPath(), "big.mp3");
            File.WriteAllBytes(song, new byte[1000]);
            using (var f = File.Create(big)) f.SetLength(10 * 1048576);
            Menu();
            Game.HoldMessages();
            try
            {
                // The picker returns whatever path PICKED_FILE holds. The large file is refused
                // with a size message, and nothing else is shown.
                Environment.SetEnvironmentVariable("PICKED_FILE", big);
                Game.Command("call Music pick.picker_fun");
                Assert.Equal(new[] { "حجم فایل بیشتر از حد مجاز است!" }, Game.Messages());
                Environment.SetEnvironmentVariable("PICKED_FILE", song);
                Game.Command("call Music pick.picker_fun");
                Assert.Equal("file:///" + song, PlayerPrefs.GetString("MusicPath"));
                Assert.Equal("song.mp3", Game.Text("Canvas/Setting/Music/Name"));
                // With no path the picker reports a cancelled operation.
                Environment.SetEnvironmentVariable("PICKED_FILE", null);
                Game.Command("call Music pick.picker_fun");
                Assert.Contains("Operation cancelled", Engine.Lines);
            }
            finally { Environment.SetEnvironmentVariable("PICKED_FILE", null); }

            PlayerPrefs.SetString("Game_Mode", "offline");
            // The offline run scene plays the stored song on its Music source.
            Game.Load("Game_bdy");
            Game.Until(() => Game.Printed("sound: song.mp3 (Music)"));
            // Deleting the song empties the stored path and hides the music row by scaling it to
            // zero.
            Game.Command("call Music pick.delete_music");
            Assert.Equal("", PlayerPrefs.GetString("MusicPath"));
            Assert.Equal(0, GameObject.Find("Canvas/Setting/Music").transform.localScale.x);
        }

        [Fact]
        public void The_ad_banner_shows_the_downloaded_picture_opens_its_link_and_stays_hidden_with_the_server_down()
        {
            Game.Install();
            Game.Load("mainmenu");
            var banner = GameObject.Find("Canvas/Ad").transform;
            // The banner is shown, at scale 1, only once its picture has downloaded. The picture
            // here is 320 pixels wide.
            Game.Until(() => banner.localScale.x == 1 && Game.Get<Image>("Canvas/Ad/Picture").sprite != null);
            Assert.Equal(320, Game.Get<Image>("Canvas/Ad/Picture").sprite.texture.width);
            // Opening the banner prints the link it opens, and closing it scales the banner back
            // to zero.
            Game.Command("call Canvas/Ad ad.openurl");
            Assert.Contains("open url: https://www.game-server.example/", Engine.Lines);
            Game.Command("call Canvas/Ad ad.closepage");
            Assert.Equal(0, banner.localScale.x);

            // With the server down the banner stays hidden, even after a full second.
            Menu();
            Game.Run(1);
            Assert.Equal(0, GameObject.Find("Canvas/Ad").transform.localScale.x);
        }

        [Fact]
        public void Pop_ups_are_shown_one_at_a_time_in_order_with_their_title_sound_and_draining_fill()
        {
            Menu();
            Game.HoldMessages(1);
            var message = Object.FindObjectOfType<Message>();
            var animator = Game.Get<Animator>("Canvas/Message");
            // Two pop-ups are queued at once. Only the first, an error, shows at first, with its
            // title, text and error sound.
            message.Show("اول", "error");
            message.Show("دوم", "successful");
            Assert.True(animator.GetBool("error"));
            Assert.Equal("خطا!", Game.Text("Canvas/Message/Message_Error/Message/Name"));
            Assert.Equal("اول", Game.Text("Canvas/Message/Message_Error/Message/Message_Text"));
            Assert.Contains("sound: error (Sound)", Engine.Lines);
            Game.Run(0.5);
            // Half-way through, the error's fill has drained to somewhere between 0.2 and 0.8, and
            // the success pop-up is still waiting.
            Assert.InRange(Game.Get<Image>("Canvas/Message/Message_Error/Loading/fill").fillAmount, 0.2f, 0.8f);
            Assert.False(animator.GetBool("successful"));
            // The second pop-up shows only after the first has closed, and it then closes by
            // itself as well.
            Game.Until(() => animator.GetBool("successful"));
            Assert.False(animator.GetBool("error"));
            Assert.Equal("دوم", Game.Text("Canvas/Message/Message_Successful/Message/Message_Text"));
            Game.Until(() => !animator.GetBool("successful"));
        }

        [Fact]
        public void The_menu_screens_open_close_and_time_out_as_written()
        {
            Menu();
            var loading = Object.FindObjectOfType<Loading>();
            var page = Game.Get<Animator>("Canvas/Loading");
            // The loading page opens for a key and closes once that key is cleared.
            loading.OPEN("a");
            Assert.True(page.GetBool("Loading_page"));
            loading.clear_list("a");
            Game.Until(() => !page.GetBool("Loading_page"));
            // A key that is never cleared keeps the page open for a while and then closes it on
            // its own. Ten-fold time speeds up that wait, and time is set back to normal
            // afterwards.
            Time.timeScale = 10;
            loading.OPEN("b");
            Game.Run(0.3);
            Assert.True(page.GetBool("Loading_page"));
            Game.Until(() => !page.GetBool("Loading_page"));
            Time.timeScale = 1;

            // The menu starts on the Home tab, with Shop and Room scaled to zero.
            Assert.Equal(new[] { 0f, 0, 1 }, new[] { "Shop", "Room", "Home" }.Select(p => GameObject.Find("Canvas/Tabs/" + p).transform.localScale.x));
            Game.Command("call Canvas/Pages Menu_Animation.Open_Anim Profile");
            Assert.True(Game.Get<Animator>("Canvas/Pages").GetBool("Profile"));
            // Opening Top after Profile leaves Top as the only true page flag, so opening one page
            // closes the other.
            Game.Command("call Canvas/Pages Menu_Animation.Open_Anim Top");
            Assert.Equal(new[] { "Top" }, Game.Get<Animator>("Canvas/Pages").TrueBools);

            // The help bubble shows the text for the header element it points at, and closing it
            // hides the help layer.
            Game.Command("call Canvas/Help/Pointer_bubble position.Show Canvas/Header/H2");
            Assert.Equal("الماس ها: برای خرید جان", Game.Text("Canvas/Help/Pointer_bubble/Bubble/Message"));
            Assert.Equal(1, GameObject.Find("Canvas/Help").transform.localScale.x);
            Game.Command("call Canvas/Help/Pointer_bubble position.Close");
            Assert.Equal(0, GameObject.Find("Canvas/Help").transform.localScale.x);

            Assert.StartsWith("حریم خصوصی", Game.Text("Canvas/Privacy/Text"));
            Assert.Equal("basket", Game.Get<Image>("Canvas/Background").sprite.name);
            // At twenty-fold speed, 0.7 seconds is enough for the background to settle on exactly
            // one animation flag and for the splash to be destroyed.
            Time.timeScale = 20;
            Game.Run(0.7);
            Assert.Single(Game.Get<Animator>("Canvas/Background").TrueBools);
            Assert.True(GameObject.Find("Theme/Line").GetComponent<Renderer>().material.colors.ContainsKey("_Color"));
            Game.Until(() => GameObject.Find("Canvas/Splash") == null);
        }

        [Fact]
        public void The_small_scripts_follow_the_device_the_clock_and_the_pool()
        {
            Menu();
            // A tilt of 0.5 turns the logo and shifts the background by amounts within the ranges
            // below, and the home ball spins on its y axis.
            Game.Command("tilt 0.5");
            Game.Run(1);
            Assert.InRange(GameObject.Find("Canvas/Tabs/Home/Logo").transform.rotation.eulerAngles.z, 0.5f, 3.5f);
            Assert.InRange(GameObject.Find("Canvas/Background/Back").GetComponent<RectTransform>().anchoredPosition.x, 2, 20);
            Assert.NotEqual(0, GameObject.Find("Canvas/Tabs/Home/Ball").transform.rotation.eulerAngles.y);
            // The debug labels show a frame rate ending in " FPS" and a non-zero counter.
            Assert.EndsWith(" FPS", Game.Text("Canvas/Debug/FPS"));
            Assert.NotEqual("0", Game.Text("Canvas/Debug/fpss"));
            // A 100-unit swipe is reported as 20 in the touch label.
            Host.Program.Swipe(100, 0);
            Assert.Equal("20", Game.Text("Canvas/Debug/Touch"));
            // The label shows the characters of the logged sentence in reverse order. The log
            // keeps the original order.
            Assert.Equal("!نتم رییغت هب زاین نودب مالس", Game.Text("Canvas/Persian"));
            Assert.Contains("سلام بدون نیاز به تغییر متن!", Engine.Lines);

            var pool = Object.FindObjectOfType<PoolManager>();
            // An item taken from the pool is active, and returning it deactivates it. The returned
            // item comes back as the fifth item taken after its return.
            var item = pool.GetPooledItem();
            Assert.True(item.activeSelf);
            pool.ReturnToPool(item);
            Assert.False(item.activeSelf);
            for (int i = 0; i < 4; i++) pool.GetPooledItem();
            Assert.Same(item, pool.GetPooledItem());

            int thread = -1;
            // Records the thread that runs the code after awaiting WaitForUpdate. It must be the
            // test's own thread, so the continuation runs there rather than on a pool thread.
            async void Probe()
            {
                await new WaitForUpdate();
                thread = Environment.CurrentManagedThreadId;
            }
            Probe();
            Game.Until(() => thread != -1);
            Assert.Equal(Environment.CurrentManagedThreadId, thread);

            // The toast type is reached by reflection from the assembly that holds Items. Showing
            // a toast prints an Android makeText call with the text and a length of 0.
            var toast = typeof(Items).Assembly.GetType("toast");
            toast.GetMethod("Show").Invoke(Activator.CreateInstance(toast), new object[] { "سلام" });
            Assert.Contains(Engine.Lines, l => l.Contains("Toast.makeText(") && l.EndsWith("\"سلام\", 0).show()"));

            // In the offline run scene the debug clock label reads "normal: 1" after a second.
            PlayerPrefs.SetString("Game_Mode", "offline");
            Game.Load("Game_bdy");
            Game.Run(1);
            Assert.Equal("normal: 1", Game.Text("Canvas/Debug/Time/Normal"));
            Game.NoErrors();
        }
    }
}
