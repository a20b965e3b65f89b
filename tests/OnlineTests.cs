/*
 * Tests for the online match and the competition room. The first test runs a whole match. It
 * starts a socket server, joins a second player through Player, lets the menu's countdown load
 * scene2, and follows the waiting panel, the referee sounds, the fall that ends the run and the
 * results sent back. Other tests start from a frozen run set to online mode through Online, and
 * check lives, bombs and the win or lose rule. Countdown reaches the countdown component's private
 * fields by reflection to check its arithmetic. The last tests cover the room screen and the
 * reminder notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The countdown, the online match in scene2, the competition room and the reminders.</summary>
    public class OnlineTests
    {
        /// <summary>
        /// The ball component of the currently loaded scene, looked up on each use so it follows
        /// scene loads.
        /// </summary>
        static move_ball Ball => Object.FindObjectOfType<move_ball>();

        /// <summary>
        /// Joins a match as another player over a raw WebSocket. It uses the socket.io path with
        /// protocol version 4, and sends an info message with phone and username.
        /// </summary>
        static ClientWebSocket Player(string address, string phone, string username)
        {
            var socket = new ClientWebSocket();
            // Replacing "http" turns http into ws and https into wss. Both calls block until they
            // finish.
            socket.ConnectAsync(new Uri(address.Replace("http", "ws") + "/socket.io/?EIO=4&transport=websocket"), CancellationToken.None).Wait();
            socket.SendAsync(Encoding.UTF8.GetBytes("{\"type\":\"info\",\"phone\":\"" + phone + "\",\"username\":\"" + username + "\"}"), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            return socket;
        }

        [Fact]
        public void The_countdown_loads_the_online_match_where_players_join_leave_start_and_a_fall_ends_it()
        {
            // The server is started with 5 and its address is returned. Game.Point sends the
            // game's requests to it.
            var server = Game.StartServer(5, out string address);
            var me = Game.Account("09125550001", "Mina", server: server);
            Game.Install(("TKN", "Bearer " + me.token), ("phone", me.phone), ("username", "Mina"));
            Game.Point(address);
            Game.Load("mainmenu");
            // The room shows a countdown of 1 to 4 before the match starts.
            Game.Until(() => Game.Text("Canvas/Tabs/Room/Countdown") != "");
            Assert.InRange(int.Parse(Game.Text("Canvas/Tabs/Room/Countdown")), 1, 4);
            var other = Player(address, "09125550002", "Ali");
            // When the countdown ends, scene 2 loads in online mode. After one frame the menu
            // button is hidden.
            Game.Until(() => Application.loadedLevel == 2);
            Assert.Equal("online", PlayerPrefs.GetString("Game_Mode"));
            Engine.Frame();
            Assert.Equal(0, Ball.Menu_button.localScale.x);
            Game.Until(() => Game.Text("Canvas/Online/Status") == "متصل شده" && Game.Text("Canvas/Online/Count") == "2");
            Assert.Equal(Color.green, Game.Get<Text>("Canvas/Online/Status").color);
            // Carriage returns are stripped so the check holds with either line ending. The phone
            // list shows the other player first.
            Assert.Equal("09125550002\n09125550001\n", Game.Get<TMPro.TextMeshProUGUI>("Canvas/Online/Phones").text.Replace("\r", ""));
            // When the second player drops, the count falls to 1 and the player's name appears in
            // the removed list.
            other.Abort();
            Game.Until(() => Game.Text("Canvas/Online/Count") == "1");
            Assert.Equal("Ali", GameObject.Find("Canvas/Online/Removed").transform.GetChild(0).Find("Text").GetComponent<Text>().text);

            // Until "go" the run is held: two seconds into the referee, no tile and no fall.
            Game.Until(() => Engine.Lines.ToList().Count(l => l == "sound: referee_ready (Server)") == 2);
            // Through the referee's second "ready" the waiting panel stays, no tile exists and the
            // ball is held at height 71.
            Assert.NotNull(GameObject.Find("Canvas/Online/WaitPanel"));
            Assert.Empty(Ball.tiles);
            Assert.Equal(71, Ball.transform.position.y);
            // After "go" the panel is removed and tiles appear. The run then has up to 30 seconds
            // to end.
            Game.Until(() => GameObject.Find("Canvas/Online/WaitPanel") == null && Game.Printed("sound: referee_go"));
            Game.Until(() => Ball.tiles.Count > 0);
            Game.Until(() => Ball.end_game, 30);
            // Alone in the match, the player wins in rank 1, and the server records one history
            // row with that rank and a tile count above 0.
            Assert.True(Ball.End_Animation.GetBool("on_win"));
            Assert.Equal("1", Game.Text("Canvas/End/Win"));
            Game.Until(() => me.history.Count == 1);
            Assert.Equal("1", (string)me.history[0]["rank"]);
            Assert.True(server.tiles.Values.Max() > 0);
            // The score is saved to code12 and stays unchanged half a second later.
            Game.Until(() => Game.Decode("code12") == Ball.score);
            Game.Run(0.5);
            Assert.Equal(Ball.score, Game.Decode("code12"));
            Assert.Null(GameObject.Find("Check"));
            Game.NoErrors();
            // Quitting closes both sockets, shown by two "Connection closed!" lines.
            Engine.Quit();
            // The match's socket closes here, not in the next test's scene.
            Game.Until(() => Engine.Lines.Count(l => l == "Connection closed!") == 2);
        }

        /// <summary>
        /// Starts a frozen run in online mode with the given lives. The live-question flag is on
        /// only when lives is positive. Game_Mode is set again after the run starts, and one tile
        /// from the first plane prefab is placed at 0.
        /// </summary>
        static move_ball Online(int lives)
        {
            var ball = RunTests.Frozen(("Game_Mode", "online"), ("liveQuestiion", lives > 0 ? "True" : "False"), ("code15", Game.Encode(lives)));
            PlayerPrefs.SetString("Game_Mode", "online");
            ball.tiles.Add(RunTests.Spawn(Object.FindObjectOfType<Creater>().Plane[0], 0));
            return ball;
        }

        [Fact]
        public void A_fall_with_a_life_puts_the_ball_back_once_and_ends_the_match_the_second_time()
        {
            // One life: the first fall spends it. The ball is put back 14 units above the tile and
            // the heart animation plays.
            var ball = Online(1);
            RunTests.Hit(GameObject.Find("Ground"));
            Assert.False(ball.end_game);
            Assert.True(ball.heart.GetBool("heart"));
            Assert.Equal(14, ball.transform.position.y - ball.tiles[0].position.y, 3);
            Assert.Equal(0, Game.Decode("code15"));
            // Landing on the tile and falling again ends the match, because no life is left.
            RunTests.Hit(ball.tiles[0].Find("plan_3d"));
            RunTests.Hit(GameObject.Find("Ground"));
            Assert.True(ball.end_game);

            // With no life the first fall ends the match, here as a win.
            ball = Online(0);
            RunTests.Hit(GameObject.Find("Ground"));
            Assert.True(ball.end_game);
            Assert.True(ball.End_Animation.GetBool("on_win"));
        }

        [Fact]
        public void A_bomb_with_an_unspent_life_spends_it_and_the_match_goes_on()
        {
            var ball = Online(1);
            // A bomb spends the unspent life like a fall, and neither the win nor the lose
            // animation starts.
            RunTests.Hit(RunTests.Spawn(Object.FindObjectOfType<Creater>().Bomb, 0));
            Assert.True(ball.heart.GetBool("heart"));
            Assert.Equal(0, Game.Decode("code15"));
            Assert.False(ball.end_game);
            Assert.False(ball.End_Animation.GetBool("on_win") || ball.End_Animation.GetBool("on_lose"));
        }

        [Fact]
        public void The_match_is_won_with_three_players_or_fewer_left_and_lost_with_more_and_a_refused_connection_is_tried_once_a_second()
        {
            var ball = Online(0);
            var online = Object.FindObjectOfType<new_comp>();
            // With four phones left the match is lost and 4 is shown as the rank. With three left
            // it is won and 3 is shown.
            online.phoneNumbers = new List<string> { "1", "2", "3", "4" };
            online.endGame();
            Assert.True(ball.End_Animation.GetBool("on_lose"));
            Assert.Equal("4", Game.Text("Canvas/End/Lose"));
            online.phoneNumbers.RemoveAt(0);
            online.endGame();
            Assert.True(ball.End_Animation.GetBool("on_win"));
            Assert.Equal("3", Game.Text("Canvas/End/Win"));

            // scene2 with the server down is used to count the connection attempts that are
            // refused.
            Game.Install(("Game_Mode", "online"));
            Game.ServerDown();
            Game.Load("scene2");
            // Held by the waiting panel, the match's socket is tried at 0, 1 and 2 seconds (with one
            // error from admin_panel's socket).
            Game.Run(2.5);
            // The range 3 to 4 allows for the extra admin_panel socket error beside the tries at
            // 0, 1 and 2 seconds.
            Assert.InRange(Engine.Lines.Count(l => l.StartsWith("Error: Error! ")), 3, 4);
            // A try under way shows "connecting" until its refusal comes back.
            Game.Until(() => Game.Text("Canvas/Online/Status") == "عدم اتصال", 2);
        }

        /// <summary>
        /// Sets the current and match times as strings in the countdown component's private fields
        /// and clears result. It then calls the private check by reflection and returns the seconds
        /// it computed.
        /// </summary>
        static float Countdown(string now, string match)
        {
            var countdown = Object.FindObjectOfType<start_server>();
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(start_server).GetField("Now_server", flags).SetValue(countdown, now);
            typeof(start_server).GetField("match_server", flags).SetValue(countdown, match);
            // Clearing result first keeps a value from an earlier call out of the answer.
            typeof(start_server).GetField("result", flags).SetValue(countdown, 0f);
            typeof(start_server).GetMethod("CheckEndTimeServer", flags).Invoke(countdown, null);
            return (float)typeof(start_server).GetField("result", flags).GetValue(countdown);
        }

        [Fact]
        public void The_countdown_counts_whole_days_and_a_passed_match_gives_none()
        {
            Game.Install();
            Game.ServerDown();
            Game.Load("mainmenu");
            // 1 minute 40 gives 100 seconds. One day, 2 hours, 3 minutes and 4 seconds gives 86400
            // + 7200 + 180 + 4 = 93784, so whole days are counted.
            Assert.Equal(100, Countdown("2026-01-01 10:00:00", "2026-01-01 10:01:40"));
            Assert.Equal(93784, Countdown("2026-01-01 10:00:00", "2026-01-02 12:03:04"));
            // A match time an hour in the past gives 0, not a negative value.
            Assert.Equal(0, Countdown("2026-01-01 10:00:00", "2026-01-01 09:00:00"));
        }

        [Fact]
        public void The_room_keeps_the_live_question_switches_pages_by_swipe_and_lists_the_gifts()
        {
            Game.Install(("liveQuestiion", "True"));
            Game.ServerDown();
            Game.Load("mainmenu");
            Game.Run(0.1);
            // The toggle starts from the stored "True". Switching it off saves the string "False".
            Assert.True(Game.Get<Toggle>("Canvas/Tabs/Room/LiveQuestion").isOn);
            Game.Command("type Canvas/Tabs/Room/LiveQuestion false");
            Game.Command("call Canvas/Tabs/Room GameRoom.live_question");
            Assert.Equal("False", PlayerPrefs.GetString("liveQuestiion"));

            // A 400-unit swipe opens the room page with the information title. A swipe back closes
            // it and shows the gifts title.
            Host.Program.Swipe(400, 0);
            Assert.True(Game.Get<Animator>("Canvas/Tabs/Room").GetBool("GameRoom"));
            Assert.Equal("اطلاعات", Game.Text("Canvas/Tabs/Room/Title0"));
            Host.Program.Swipe(-400, 30);
            Assert.False(Game.Get<Animator>("Canvas/Tabs/Room").GetBool("GameRoom"));
            Assert.Equal("جوایز", Game.Text("Canvas/Tabs/Room/Title0"));

            Game.Command("call Canvas/Tabs/Room GameRoom.Show_Gift_Detail");
            // The gift details list the first and third prizes, then rows with a count and price
            // for each of places 4 to 6.
            Assert.Equal("1000000 تومان", Game.Text("Canvas/Tabs/Room/Gifts/First"));
            Assert.Equal("250000 تومان", Game.Text("Canvas/Tabs/Room/Gifts/Third"));
            var rows = GameObject.Find("Canvas/Tabs/Room/Gifts/Content").transform.Cast<Transform>().ToList();
            Assert.Equal(new[] { "4 100000 تومان", "5 50000 تومان", "6 20000 تومان" },
                rows.Select(r => r.Find("count").GetComponent<Text>().text + " " + r.Find("price").GetComponent<Text>().text));
        }

        [Fact]
        public void Reminders_are_cancelled_and_one_is_sent_only_with_more_than_three_minutes_left()
        {
            // 181 seconds remaining is one above the three-minute boundary.
            Game.Install(("co_remaining", "181"));
            Game.ServerDown();
            // Existing notifications are cancelled so that only the scene's own reminders are
            // counted.
            AndroidNotificationCenter.CancelAllNotifications();
            Game.Load("mainmenu");
            Game.Run(0.1);
            Assert.Contains("notification channel: default_channel (Default Channel)", Engine.Lines);
            // Loading registers the default channel and schedules a single reminder.
            Assert.Single(AndroidNotificationCenter.Scheduled);
            // Calling the reminder again still leaves exactly one, with the competition title, so
            // the earlier one is cancelled first.
            Game.Command("call Notification Notification_fun.remaining_competition");
            Assert.Equal("مسابقه نزدیک است", AndroidNotificationCenter.Scheduled.Single().Title);
            // At exactly 180 seconds the reminders are cancelled and none is sent, so the limit is
            // strictly more than three minutes.
            PlayerPrefs.SetString("co_remaining", "180");
            Game.Command("call Notification Notification_fun.remaining_competition");
            Assert.Empty(AndroidNotificationCenter.Scheduled);
        }
    }
}
