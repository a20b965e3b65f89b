/*
 * Drives the offline run of the Game_bdy scene from outside, asserting on scoring, power-ups, tile
 * scheduling, swipes and pause. Most tests start from Frozen, which stops the scheduler and pins
 * the ball so that each landing comes only from Hit. Hit calls the ball's private OnTriggerEnter
 * by reflection with a spawned object's collider. Scores and the best are read back either from
 * the ball's fields, the on-screen text or the encoded PlayerPrefs values.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The offline run, through the Host's Game_bdy scene.</summary>
    public class RunTests
    {
        static move_ball Ball => Object.FindObjectOfType<move_ball>();
        static Creater Creater => Object.FindObjectOfType<Creater>();

        /// <summary>What the ball's trigger does when it meets that object's collider.</summary>
        internal static void Hit(Transform other) =>
            typeof(move_ball).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Ball, new object[] { other.GetComponent<Collider>() });
        internal static void Hit(GameObject other) => Hit(other.transform);

        /// <summary>An offline run that spawns nothing, the ball held still: each landing is the test's own.</summary>
        internal static move_ball Frozen(params (string, object)[] prefs)
        {
            // The offline mode is appended after the caller's prefs, so it wins over any Game_Mode
            // they give.
            Game.Install(prefs.Append(("Game_Mode", "offline")).ToArray());
            Game.Load("Game_bdy");
            // A tenth of a second lets the scene's start code run before the scheduler is stopped.
            Game.Run(0.1);
            // Cancelling the Invoke-scheduled calls and zeroing speed together keep any tile from
            // appearing or moving during the test.
            Creater.CancelInvoke();
            Creater.speed = 0;
            Ball.GetComponent<Rigidbody>().isKinematic = true;
            return Ball;
        }

        /// <summary>A copy of a prefab at x from the ball, on its z.</summary>
        internal static Transform Spawn(Transform prefab, float x, string name = null)
        {
            // The copy sits at height 0 and on the ball's z, so x is the only offset from the
            // ball.
            var t = Object.Instantiate(prefab, new Vector3(Ball.transform.position.x + x, 0, Ball.transform.position.z), Quaternion.identity);
            if (name != null) t.name = name;
            return t;
        }

        /// <summary>
        /// Returns the plan_3d child of a normal tile, the part whose collider counts as a landing.
        /// </summary>
        static Transform Landing(float x) => Spawn(Creater.Plane[0], x).Find("plan_3d");

        [Fact]
        public void Play_starts_an_offline_run_that_scores_landings_and_ends_on_a_fall_with_the_end_screen_and_the_upload()
        {
            var me = Game.Account("09120000020", "Runner");
            Game.Install(("TKN", "Bearer " + me.token));
            Game.Load("mainmenu");
            Game.Command("call Canvas/Tabs/Home/Play Controller_mode.Play");
            // Level 1 is Game_bdy; level 0 is the menu, checked at the end.
            Game.Until(() => Application.loadedLevel == 1);
            Assert.Equal("offline", PlayerPrefs.GetString("Game_Mode"));
            Game.Until(() => Ball.end_game, 30);
            // Tiles are named by a running count starting at 1.
            Assert.Equal(new[] { "1", "2" }, Ball.tiles.Take(2).Select(t => t.name));
            Assert.True(Ball.score > 0);
            Assert.True(Ball.End_Animation.GetBool("off_win"));
            Assert.Equal(Ball.score.ToString(), Game.Text("Canvas/End/Score"));
            // Waits until the server's decoded score is at least the run's, which shows the upload
            // arrived.
            Game.Until(() => new encode_data().decode(me.items["score"]) >= Ball.score);
            Game.NoErrors();

            Ball.Reload_game();
            // The engine log must hold the scene line twice: the first load plus the reload.
            Game.Until(() => Engine.Lines.Count(l => l == "scene: Game_bdy") == 2);
            Ball.Menu();
            Game.Until(() => Application.loadedLevel == 0);
        }

        [Fact]
        public void Centre_and_edge_landings_score_two_and_one_doubled_under_X2_and_the_best_never_goes_down()
        {
            var ball = Frozen();
            Hit(Spawn(Creater.Plane[1], 0));
            // A failing tile takes one point from zero, giving -1.
            Assert.Equal(-1, ball.score);
            Hit(Landing(0.5f));
            Hit(Landing(2));
            // From -1, the landing at 0.5 adds two and the one at 2 adds one: -1 + 2 + 1 = 2.
            Assert.Equal(2, ball.score);
            Hit(Spawn(Creater.X2_per, 0));
            Hit(Landing(-1));
            Hit(Landing(-3));
            // Under X2 the same kinds of landing add four and two: 2 + 4 + 2 = 8.
            Assert.Equal("8", Game.Text("Canvas/Score"));
            Hit(Spawn(Creater.Plane[1], 0));
            // A failing tile still costs one under X2, so the score drops to 7.
            Assert.Equal(7, ball.score);
            Hit(GameObject.Find("Ground"));
            // The stored best is still 8 after the score fell to 7.
            Game.Until(() => Game.Decode("code12") == 8);
            Assert.True(ball.End_Animation.GetBool("off_win"));
        }

        [Fact]
        public void A_swipe_moves_the_ball_by_the_intensity_setting_within_the_lanes()
        {
            var ball = Frozen(("Intensity_Move", 0.06f));
            Host.Program.Swipe(100, 0);
            // With Intensity_Move 0.06, a swipe of 100 moves the ball 100 × 0.06 = 6.
            Assert.Equal(6, ball.transform.position.x, 3);
            Host.Program.Swipe(140, 0);
            // 140 × 0.06 = 8.4 more, reaching 14.4.
            Assert.Equal(14.4, ball.transform.position.x, 3);
            Host.Program.Swipe(100, 0);
            // A further swipe of 100 would give 20.4, but the ball ends at 13.9, within the lanes.
            Assert.Equal(13.9, ball.transform.position.x, 3);
        }

        [Fact]
        public void The_scheduler_names_tiles_places_failing_tiles_and_bombs_ahead_and_drops_items_sharing_a_passed_number()
        {
            Frozen();
            // The ball is disabled so that only creater_fun changes the tiles.
            Ball.enabled = false;
            var creater = Creater;
            for (int n = 1; n <= 25; n++)
            {
                int fails = GameObject.FindGameObjectsWithTag("fail").Length;
                creater.creater_fun();
                Assert.Equal(n.ToString(), Ball.tiles.Last().name);
                // Tiles sit in one of three lanes, at -8, 0 or 8.
                Assert.Contains(Ball.tiles.Last().position.x, new[] { -8f, 0, 8 });
                if (GameObject.FindGameObjectsWithTag("fail").Length > fails)
                    Assert.NotEqual(Ball.tiles.Last().position.x, GameObject.FindGameObjectsWithTag("fail").Last().transform.position.x);
                // creater_count and creater_name are parallel lists: a pending tile number and the
                // item due on it.
                var pending = creater.creater_count.Zip(creater.creater_name).ToList();
                Assert.All(pending.Where(p => p.Second == "fail"), p => Assert.InRange(p.First, n + 1, n + 12));
                Assert.InRange(pending.Count(p => p.Second == "fail"), 0, 5);
                // No failing tile or bomb is booked on a tile number that is a multiple of ten.
                Assert.All(pending.Where(p => p.Second == "fail" || p.Second == "bomb"), p => Assert.NotEqual(0, p.First % 10));
                Assert.Single(pending, p => p.Second == "bomb");
            }
            // After 25 tiles only these four item kinds remain queued.
            Assert.Subset(creater.creater_name.ToHashSet(), new[] { "auto", "x2", "desred", "gem" }.ToHashSet());

            creater.creater_count.Clear();
            creater.creater_name.Clear();
            creater.creater_count.AddRange(new[] { 26, 26 });
            creater.creater_name.AddRange(new[] { "x2", "gem" });
            creater.creater_fun();
            Assert.Single(GameObject.FindGameObjectsWithTag("X2"));
            // Two items booked for the same tile 26: the X2 is spawned, no entry keeps 26, and the
            // gem is still queued.
            Assert.DoesNotContain(26, creater.creater_count);
            Assert.Contains("gem", creater.creater_name);

            // A bomb moved past a failing tile, or off a tenth tile, never lands on another one.
            foreach (var (number, fails) in new[] { (30, new[] { 43, 41, 42, 39 }), (29, new[] { 41, 38, 39, 42 }) })
                for (int k = 0; k < 30; k++)
                {
                    creater.creater_count.Clear();
                    creater.creater_name.Clear();
                    creater.creater_count.AddRange(fails);
                    creater.creater_name.AddRange(fails.Select(_ => "fail"));
                    creater.name_number = number;
                    creater.creater_fun();
                    // Each case runs 30 times so that random placement gets a chance to hit a
                    // failing tile's number.
                    Assert.DoesNotContain(creater.creater_count[creater.creater_name.IndexOf("bomb")], fails);
                }
        }

        [Fact]
        public void X2_lasts_ten_seconds_desred_twenty_and_auto_ten_tiles_showing_the_next_marker()
        {
            var ball = Frozen();
            float start = Time.time;
            Hit(Spawn(Creater.X2_per, 0));
            Hit(Spawn(Creater.Destroy_red, 0));
            var ahead = Spawn(Creater.Plane[1], 0);
            ahead.position += new Vector3(0, 0, 30);
            Hit(Landing(0));
            Game.Run(0.1);
            // Landing while desred is active removes the failing tile 30 units ahead.
            Assert.False(ahead);
            // Twenty-times speed makes the ten- and twenty-second waits short in real time.
            Time.timeScale = 20;
            Game.Until(() => ball.X2_V == 1);
            // X2_V back at 1 marks the end of the doubling, between 10 and 11.5 game seconds.
            Assert.InRange(Time.time - start, 10, 11.5);
            Game.Until(() => ball.item_desred == "");
            Assert.InRange(Time.time - start, 20, 21.5);

            Hit(Spawn(Creater.auto, 0));
            Assert.True(ball.auto_jump);
            for (int n = 5; n <= 15; n++) Spawn(Creater.Plane[0], 0, n.ToString());
            // Landing on each tile from 5 to 13 shows the auto marker, at scale 0.078, on the tile
            // after it.
            for (int n = 5; n < 14; n++)
            {
                Hit(GameObject.Find(n.ToString()));
                Assert.Equal(0.078f, GameObject.Find((n + 1) + "/plan_3d/Canvas/auto").GetComponent<RectTransform>().localScale.x);
            }
            Hit(GameObject.Find("14"));
            // The tenth landing, on tile 14, ends auto jump and leaves the marker on 15 hidden.
            Assert.False(ball.auto_jump);
            Assert.Equal(0, GameObject.Find("15/plan_3d/Canvas/auto").GetComponent<RectTransform>().localScale.x);
            Game.NoErrors();
        }

        [Fact]
        public void Pause_stops_the_game_and_resume_restores_its_speed()
        {
            Frozen();
            Game.Command("call Canvas/Pause Controller_mode.Pause");
            Assert.Equal(0, Time.timeScale);
            Assert.True(Game.Get<Animator>("Canvas/Resume").GetBool("res"));
            Game.Command("call Canvas/Resume resume.resume_fun");
            // Resuming sets the time scale to 1.2, the run's normal speed, not 1.
            Assert.Equal(1.2f, Time.timeScale);
            Assert.False(Game.Get<Animator>("Canvas/Resume").GetBool("res"));
        }
    }
}
