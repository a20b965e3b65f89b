/*
 * Tests for the main menu's account screens. Each test builds accounts on the game's server with
 * Game.Account, seeds the player's preferences with Game.Install, loads the mainmenu scene and
 * drives it through Game.Command, which types into fields and calls handlers. They then wait with
 * Game.Until for the scene, PlayerPrefs or the server's own account records to change.
 * Game.HoldMessages is called before pop-ups are read back in order through Game.Messages.
 * Game.ServerDown lets a test cover the code path taken when no reply arrives.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The main menu's account screens, through the Host's mainmenu scene against the server stand-in.</summary>
    public class MainMenuTests
    {
        /// <summary>
        /// Builds a JSON row from alternating key and value strings, the shape the server stores
        /// history and ticket entries in. Row("a", "1", "b", "2") gives {"a":"1","b":"2"}.
        /// </summary>
        static JObject Row(params string[] pairs)
        {
            var row = new JObject();
            // Steps two at a time, so an odd count of strings would index past the end on its last
            // key.
            for (int i = 0; i < pairs.Length; i += 2) row[pairs[i]] = pairs[i + 1];
            return row;
        }

        [Fact]
        public void Account_sync_shows_the_player_and_keeps_the_higher_of_server_and_local_items()
        {
            // The server holds coin 80 and gem 3 for this account, and one history row that gives
            // it rank 2 in competition 7.
            var me = Game.Account("09120000001", "Sara", coin: 80, gem: 3, live: 1, score: 40);
            me.history.Add(Row("user_id", me.id, "competition_id", "7", "start_time", "s", "time", "t", "rank", "2"));
            // Locally the coin slot code13 starts at 50 and the gem slot code14 at 7. The sync
            // therefore has a lower local coin and a higher local gem to reconcile.
            Game.Install(("TKN", "Bearer " + me.token), ("code13", Game.Encode(50)), ("code14", Game.Encode(7)));
            var culture = CultureInfo.CurrentCulture;
            // A French culture writes and parses decimals with a comma. Loading under it checks
            // that the stored version and the item values come out the same in any culture. The
            // finally block restores the culture so later tests don't inherit it.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                Game.Load("mainmenu");
                Game.Until(() => Game.Text("Canvas/Header/Username") == "Sara");
                Game.Run(0.2);
            }
            finally { CultureInfo.CurrentCulture = culture; }
            // Loading writes the version number as a float preference.
            Assert.Equal(1, PlayerPrefs.GetFloat("Version"));
            Assert.Equal("80", Game.Text("Canvas/Header/Coin"));
            Assert.Equal("7", Game.Text("Canvas/Header/Gem"));
            // The higher value wins in each slot. Coin is 80 from the server over the local 50.
            // Gem is the local 7 over the server's 3. Lives (1) and score (40) have no local
            // values and come from the server.
            Assert.Equal(new[] { 80, 7, 1, 40 }, new[] { "code13", "code14", "code15", "code12" }.Select(Game.Decode));
            Assert.Equal("09120000001", PlayerPrefs.GetString("phone"));
            Assert.StartsWith("مسابقه آنلاین", Game.Text("Canvas/Tabs/Room/Info"));
            // The rank list is filled from the account's single history row, so it holds only that
            // row's "2".
            Game.Until(() => Object.FindObjectOfType<All_data>().Uco_rank.SequenceEqual(new[] { "2" }));
            Game.NoErrors();
        }

        [Fact]
        public void Without_a_known_token_only_the_information_changes_and_with_the_server_down_the_default_is_used()
        {
            // The token matches no account, so the profile request can't fill in the player. The
            // local coin of 5 must survive it.
            Game.Install(("TKN", "Bearer nobody"), ("code13", Game.Encode(5)));
            Game.Load("mainmenu");
            // The about text still arrives from the server, because it doesn't depend on the
            // player.
            Game.Until(() => PlayerPrefs.GetString("info_about_us") == "بازی توپ و کاشی");
            // Neither the username preference nor the coin shown is overwritten by the failed
            // profile request.
            Assert.False(PlayerPrefs.HasKey("username"));
            Assert.Equal("5", Game.Text("Canvas/Header/Coin"));

            // Installing with no pairs starts the second load from empty preferences.
            Game.Install();
            Game.ServerDown();
            Game.Load("mainmenu");
            // With no reply, a built-in about text is stored. It is told apart from the server's
            // by the colon after the same words.
            Game.Until(() => PlayerPrefs.GetString("info_about_us").StartsWith("بازی توپ و کاشی:"));
            Game.NoErrors();
        }

        [Fact]
        public void Password_recovery_sends_a_code_refuses_each_mistake_and_resets_with_the_right_code()
        {
            Game.Install();
            Game.Load("mainmenu");
            Game.HoldMessages();
            // With the server down each request says so, and its loading closes as after a reply.
            Game.ServerDown();
            // Both the send-code request and the change request fail here, so the error message is
            // counted twice.
            Game.Command("call Canvas/Forget Forget.click");
            Game.Until(() => Game.Messages().Contains("خطا در ارتباط با سرور!"));
            Game.Command("type Canvas/Forget/Code 1");
            Game.Command("call Canvas/Forget Forget.Click_Change");
            Game.Until(() => Game.Messages().Count(m => m == "خطا در ارتباط با سرور!") == 2);
            // Two seconds later the loading page has closed, the same as after a real reply.
            Game.Run(2);
            Assert.False(Game.Get<Animator>("Canvas/Loading").GetBool("Loading_page"));
            // The code field is emptied, and Game.Point() is called before the remaining requests,
            // which then do get replies.
            Game.Command("type Canvas/Forget/Code");
            Game.Point();

            // A four-digit number is refused as an invalid mobile number.
            Game.Command("type Canvas/Forget/Phone 0912");
            Game.Command("call Canvas/Forget Forget.click");
            Game.Until(() => Game.Messages().Contains("شماره موبایل معتبر نیست"));

            Game.Command("type Canvas/Forget/Phone 09120000002");
            Game.Command("call Canvas/Forget Forget.click");
            Game.Until(() => Game.Messages().Contains("کد بازیابی ارسال شد"));
            // The recovery code is the last word of the newest SMS the server sent to this number.
            string code = Game.Server.Sms.Last(m => m.Contains("09120000002")).Split(' ').Last();
            Assert.True(Game.Get<InputField>("Canvas/Forget/Code").interactable);
            // Once the code is sent, the code field is enabled and the send button counts down
            // from 299.
            Game.Until(() => Game.Text("Canvas/Forget/Send/Text") == "زمان باقیمانده: 299");

            // A second send during the countdown makes the button show a remaining time beginning
            // with 11. Only that prefix is checked.
            Game.Command("call Canvas/Forget Forget.click");
            Game.Until(() => Game.Text("Canvas/Forget/Send/Text").StartsWith("زمان باقیمانده: 11"));

            // Three refusals follow in order: the passwords differ (new1 against new2), then the
            // code is empty (it was cleared above), then the code 1 is wrong.
            Game.Command("type Canvas/Forget/Pass new1");
            Game.Command("type Canvas/Forget/Re_Pass new2");
            Game.Command("call Canvas/Forget Forget.Click_Change");
            Game.Command("type Canvas/Forget/Re_Pass new1");
            Game.Command("call Canvas/Forget Forget.Click_Change");
            Game.Command("type Canvas/Forget/Code 1");
            Game.Command("call Canvas/Forget Forget.Click_Change");
            Game.Until(() => Game.Messages().Contains("کد وارد شده اشتباه است"));
            // Messages so far are two server errors, the invalid number and "code sent", which
            // makes four. Skipping those four leaves the mismatch and empty-code messages, in the
            // order they were raised.
            Assert.Equal(new[] { "کلمه های عبور مغایر است!", "کد ارسالی را وارد کنید" }, Game.Messages().Skip(4).Take(2));

            // With the code from the SMS, the reset signs the player in with the server's token
            // for that account.
            Game.Command("type Canvas/Forget/Code " + code);
            Game.Command("call Canvas/Forget Forget.Click_Change");
            var account = Game.Server.accounts.First(a => a.phone == "09120000002");
            // The wait also covers the phone field being cleared, so the checks below run after
            // the form has been reset.
            Game.Until(() => PlayerPrefs.GetString("TKN") == "Bearer " + account.token && Game.Field("Canvas/Forget/Phone") == "");
            // The new password is not stored locally, the sign-in page opens, and every field of
            // the form ends empty.
            Assert.False(PlayerPrefs.HasKey("password"));
            Assert.True(Game.Get<Animator>("Canvas/Pages").GetBool("SignIn"));
            Assert.Equal("", Game.Field("Canvas/Forget/Code") + Game.Field("Canvas/Forget/Pass") + Game.Field("Canvas/Forget/Re_Pass"));
        }

        [Fact]
        public void Profile_buttons_are_enabled_only_as_written()
        {
            // "BetaPlayer" as the username and the literal "null" as the full name both load into
            // the profile fields as empty text.
            Game.Install(("username", "BetaPlayer"), ("full_name", "null"));
            Game.ServerDown();
            Game.Load("mainmenu");
            var profile = Object.FindObjectOfType<Profile>();
            profile.Load_input();
            Assert.Equal("", profile.username.text + profile.fullname.text);

            // After loading real values with nothing edited, the save button stays disabled.
            // Changing the username enables it. Emptying the full name disables it again even
            // though the username still differs.
            PlayerPrefs.SetString("username", "Ali");
            PlayerPrefs.SetString("full_name", "Ali A");
            profile.Load_input();
            profile.changed_Info();
            Assert.False(profile.change_inf.interactable);
            profile.username.text = "Ali2";
            profile.changed_Info();
            Assert.True(profile.change_inf.interactable);
            profile.fullname.text = "";
            profile.changed_Info();
            Assert.False(profile.change_inf.interactable);

            // The change-password button needs the current password filled in and the new password
            // typed the same twice. Each case below drops one of these.
            profile.new_password.text = profile.re_new_password.text = "x";
            profile.check_re_pass();
            Assert.False(profile.change_pass.interactable);
            profile.password.text = "old";
            profile.check_re_pass();
            Assert.True(profile.change_pass.interactable);
            profile.re_new_password.text = "y";
            profile.check_re_pass();
            Assert.False(profile.change_pass.interactable);
        }

        [Fact]
        public void Profile_changes_are_saved_refused_by_the_server_and_the_exit_uploads_first()
        {
            // A second account already holds the username "Taken", so choosing it must be refused
            // by the server.
            var me = Game.Account("09120000003", "Reza");
            Game.Account("09120000004", "Taken");
            Game.Install(("TKN", "Bearer " + me.token), ("code13", Game.Encode(12)));
            Game.Load("mainmenu");
            Game.HoldMessages();
            Game.Until(() => Game.Text("Canvas/Header/Username") == "Reza");
            Game.Command("type Canvas/Profile/Username Taken");
            Game.Command("call Canvas/Profile Profile.change_info_fun");
            Game.Until(() => Game.Messages().Contains("این نام کاربری قبلا ثبت شده است"));
            // A free name is saved both in the header and in the server's own account record.
            Game.Command("type Canvas/Profile/Username Reza2");
            Game.Command("call Canvas/Profile Profile.change_info_fun");
            Game.Until(() => Game.Text("Canvas/Header/Username") == "Reza2");
            Assert.Equal("Reza2", me.username);

            // The new password p2 is only stored once the current password is right. The wrong one
            // is refused first.
            Game.Command("type Canvas/Profile/Password wrong");
            Game.Command("type Canvas/Profile/RePassword p2");
            Game.Command("call Canvas/Profile Profile.change_pass_fun");
            Game.Until(() => Game.Messages().Contains("کلمه عبور فعلی اشتباه است"));
            Game.Command("type Canvas/Profile/Password pass");
            Game.Command("call Canvas/Profile Profile.change_pass_fun");
            // After success the current-password field is cleared and no password preference is
            // kept.
            Game.Until(() => me.password == "p2" && Game.Field("Canvas/Profile/Password") == "");
            Assert.False(PlayerPrefs.HasKey("password"));
            Game.Command("call Canvas/Profile Profile.Show_About");
            Assert.Equal("بازی توپ و کاشی", Game.Text("Canvas/Profile/About"));

            // Exiting first asks for confirmation. "No" closes the dialog without leaving.
            Game.Command("call Canvas/Profile Profile.User_exit");
            Assert.True(Game.Get<Animator>("Canvas/Dialog").GetBool("dialog"));
            Game.Command("call Canvas/Dialog/Image/dialog_border/No Button.onClick");
            Assert.False(Game.Get<Animator>("Canvas/Dialog").GetBool("dialog"));
            Game.Command("call Canvas/Profile Profile.User_exit");
            // The coin is raised to 30 just before confirming. The server's coin afterwards shows
            // that the exit uploads local items before signing out.
            PlayerPrefs.SetInt("code13", Game.Encode(30));
            Game.Command("call Canvas/Dialog/Image/dialog_border/Yes Button.onClick");
            // The mainmenu scene is loaded a second time after the exit.
            Game.Until(() => Engine.Lines.Count(l => l == "scene: mainmenu") == 2);
            Assert.Equal(30, new encode_data().decode(me.items["coin"]));
            Assert.Equal("Reza2", PlayerPrefs.GetString("username"));
            // The username preference stays but the token is removed.
            Assert.False(PlayerPrefs.HasKey("TKN"));
        }

        [Fact]
        public void Leaderboard_lists_the_players_best_first_with_masked_phones_then_the_players_rank()
        {
            // Three accounts with coin 900000, 850000 and 800000 fix the expected order. The
            // second has an empty username.
            var me = Game.Account("09121110001", "Me", coin: 900000);
            Game.Account("09121110002", "", coin: 850000);
            Game.Account("09121110003", "Other", coin: 800000);
            Game.Install(("TKN", "Bearer " + me.token));
            Game.Load("mainmenu");
            Game.Until(() => Game.Text("Canvas/Header/Username") == "Me");
            // Choosing item 0 in the Top screen ranks by coin, as the values shown below confirm.
            Game.Command("type Canvas/Top/Item 0");
            Game.Command("call Canvas/Top Top_Player.load_top");
            Game.Until(() => Game.Text("Canvas/Top/MyRank") == "1");
            var rows = GameObject.Find("Canvas/Top/Scroll/Content").transform.Cast<Transform>().Take(3)
                .Select(r => string.Join(" ", new[] { "Num", "device", "Username", "Value" }.Select(n => r.Find(n).GetComponent<Text>().text))).ToList();
            // Each row shows a two-digit position, the phone with its middle digits replaced by
            // *** (09121110002 becomes 0912***0002), the username and the value. An empty username
            // appears as "Beta PLayer".
            Assert.Equal(new[] { "01 0912***0001 Me 900000", "02 0912***0002 Beta PLayer 850000", "03 0912***0003 Other 800000" }, rows);
            Assert.Equal("900000", Game.Text("Canvas/Top/MyRecord"));
        }

        [Fact]
        public void The_inbox_lists_each_ticket_once_from_its_own_prefab_and_a_sent_message_is_added()
        {
            var me = Game.Account("09120000005", "Neda");
            // The user's ticket is stored directly, and an admin reply is added through the
            // server's support reply endpoint, so the inbox holds one message from each side.
            me.tickets.Add(Row("sender", "user", "message", "سلام", "time", "t1"));
            new System.Net.Http.HttpClient().PostAsync(Game.Address + "/support/reply", new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { ["phone"] = me.phone, ["message"] = "سلام، بفرمایید" })).Wait();
            Game.Install(("TKN", "Bearer " + me.token));
            Game.Load("mainmenu");
            Game.HoldMessages();
            var content = GameObject.Find("Canvas/social/_Ticket/Scroll/Content").transform;
            // The first open fills the list with the two tickets.
            Game.Command("call Canvas/Pages Menu_Animation.open_Ticket_data");
            Game.Until(() => content.childCount == 2);
            // A second open clears the list to zero before refilling it to two, so tickets are not
            // appended twice.
            Game.Command("call Canvas/Pages Menu_Animation.open_Ticket_data");
            Game.Until(() => content.childCount == 0);
            Game.Until(() => content.childCount == 2);
            Game.Run(0.5);
            var bubbles = content.Cast<Transform>().ToList();
            // Each bubble comes from the prefab for its sender, in the order the server returned
            // them, and the admin bubble is labelled as support.
            Assert.Equal(new[] { "Prefab_User(Clone)", "Prefab_Admin(Clone)" }, bubbles.Select(b => b.name));
            Assert.Equal("پشتیبانی:", bubbles[1].Find("Bubble/Sender").GetComponent<Text>().text);
            Assert.Equal("", Game.Text("Canvas/social/_Ticket/Null"));

            // A sent message is added as a third bubble, the input box is cleared, and the text
            // reaches the server's ticket list.
            Game.Command("type Canvas/social/_Ticket/MessageBox کمک");
            Game.Command("call Canvas/social/_Ticket Ticket.Click_Send");
            Game.Until(() => content.childCount == 3 && Game.Field("Canvas/social/_Ticket/MessageBox") == "");
            Assert.Equal("کمک", (string)me.tickets.Last()["message"]);
            Assert.Contains("پیام شما ارسال شد", Game.Messages());
        }

        [Fact]
        public void The_empty_inbox_label_follows_the_messages_kept_not_the_last_entry()
        {
            Game.Install();
            Game.ServerDown();
            Game.Load("mainmenu");
            var data = Object.FindObjectOfType<All_data>();
            // Of these two entries the second has a null message. Only the admin's entry is kept,
            // and the empty-inbox label stays blank even though the last entry was skipped.
            data.Read_Ticket("{\"data\":[{\"sender\":\"admin\",\"message\":\"a\",\"time\":\"t\"},{\"sender\":\"user\",\"message\":null,\"time\":\"t\"}]}");
            Assert.Equal("", Game.Text("Canvas/social/_Ticket/Null"));
            Assert.Single(data.Ticket_message);
            // An empty data array shows the empty-inbox text.
            data.Read_Ticket("{\"data\":[]}");
            Assert.Equal("صندوق پیام شما خالی است!", Game.Text("Canvas/social/_Ticket/Null"));
        }

        [Fact]
        public void History_shows_up_to_ten_competitions_with_their_participants()
        {
            var me = Game.Account("09120000006", "Omid");
            var players = new[] { me, Game.Account("09120000007", "Player2"), Game.Account("09120000008", "Player3") };
            // Rows 0 to 2 go one to each player in competition "1", with rank 1 to 3. Rows 3 to 11
            // all go to this player, in competitions c3 to c11. That makes twelve rows in all.
            for (int i = 0; i < 12; i++)
                players[i < 3 ? i : 0].history.Add(Row("user_id", players[i < 3 ? i : 0].id, "competition_id", i < 3 ? "1" : "c" + i, "start_time", "s" + i, "time", "e" + i, "rank", (i + 1).ToString()));
            Game.Install(("TKN", "Bearer " + me.token));
            Game.Load("mainmenu");
            // All twelve rows reach the competition id list before the history screen is built.
            Game.Until(() => Object.FindObjectOfType<All_data>().Uco_id.Count == 12);
            Game.Command("call Canvas/History History.create");
            var content = GameObject.Find("Canvas/History/Content").transform;
            // The screen shows ten entries, and checking again after another 0.2 seconds confirms
            // none are added later.
            Game.Until(() => content.childCount == 10);
            Game.Run(0.2);
            Assert.Equal(10, content.childCount);
            var first = content.GetChild(0);
            // The first entry is row 0: start s0, end e0, rank 1, and three participants, because
            // all three players have a row in competition "1".
            Assert.Equal(new[] { "s0", "e0", "1", "3" }, new[] { "TimeS_Text", "TimeE_Text", "Rank_Text", "All_Text" }.Select(n => first.Find(n).GetComponent<Text>().text));
        }
    }
}
