/*
 * Tests the menu shop, the confirmation dialog, the store coin packs and the wallet header against
 * a test server account. Shop signs in with a token, waits for the header, then opens the shop tab
 * and its three products; Buy opens one product's dialog and answers it. Values are read from the
 * header text, from the server account's items after decode, or from PlayerPrefs such as code13,
 * which holds the coins.
 */
using System.Linq;
using BazaarInAppBilling;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The shop, the coin packs and the wallet, through the Host's mainmenu scene.</summary>
    public class ShopTests
    {
        static Transform Shop(GameServer.Account me)
        {
            Game.Install(("TKN", "Bearer " + me.token));
            Game.Load("mainmenu");
            // Waiting for the username shows that the account has loaded before the shop is
            // opened.
            Game.Until(() => Game.Text("Canvas/Header/Username") == me.username);
            Game.Run(1);
            Game.Command("call Canvas/Tabs/Shop G_Ball.create");
            var content = GameObject.Find("Canvas/Tabs/Shop/Content").transform;
            // The shop is ready once its content holds three products.
            Game.Until(() => content.childCount == 3);
            return content;
        }

        static void Buy(Transform product, string answer)
        {
            product.Find("Purchase").GetComponent<LiveStore>().sale_live();
            // The dialog animator's dialog flag is true while the question is showing and false
            // after either answer.
            Assert.True(Game.Get<Animator>("Canvas/Dialog").GetBool("dialog"));
            Game.Command("call Canvas/Dialog/Image/dialog_border/" + answer + " Button.onClick");
            Assert.False(Game.Get<Animator>("Canvas/Dialog").GetBool("dialog"));
        }

        [Fact]
        public void The_shop_lists_the_products_and_a_life_costs_its_price_in_coins_or_gems_and_is_uploaded()
        {
            var me = Game.Account("09120000030", "Buyer", coin: 300, gem: 10);
            var content = Shop(me);
            // Each product reads as name, price, price text and currency sprite, in list order: a
            // life for 100 coins, a life for 5 gems, and a special life for 250 coins.
            Assert.Equal(new[] { "یک جان 100 coin coin", "یک جان 5 gem gem", "جان ویژه 250 coin coin" }, content.Cast<Transform>().Select(p =>
                p.Find("Name").GetComponent<Text>().text + " " + p.Find("Purchase/Price").GetComponent<Text>().text + " " +
                p.Find("Purchase/T_text").GetComponent<Text>().text + " " + p.Find("Purchase/Type").GetComponent<Image>().sprite.name));

            // Answering No leaves the 300 coins untouched.
            Buy(content.GetChild(0), "No");
            Assert.Equal("300", Game.Text("Canvas/Header/Coin"));
            Buy(content.GetChild(0), "Yes");
            Assert.Equal("200", Game.Text("Canvas/Header/Coin"));
            Assert.Equal("1", Game.Text("Canvas/Header/Live"));
            // Both the spent coins and the new life must reach the server.
            Game.Until(() => new encode_data().decode(me.items["coin"]) == 200 && new encode_data().decode(me.items["live"]) == 1);

            content = Shop(me);
            // The gem life takes 10 down to 5 gems and adds a second life.
            Buy(content.GetChild(1), "Yes");
            Assert.Equal("5", Game.Text("Canvas/Header/Gem"));
            Assert.Equal("2", Game.Text("Canvas/Header/Live"));
        }

        [Fact]
        public void The_shared_dialog_runs_only_its_last_opening_a_cancelled_log_out_and_product_then_one_life_bought_still_signed_in()
        {
            var me = Game.Account("09120000032", "Shared", coin: 300);
            var content = Shop(me);
            // Log out and both products share one dialog; only the action of its last opening
            // runs.
            Game.Command("call Canvas/Profile Profile.User_exit");
            Game.Command("call Canvas/Dialog/Image/dialog_border/No Button.onClick");
            Buy(content.GetChild(2), "No");
            Buy(content.GetChild(0), "Yes");
            Game.Run(1);
            Assert.Equal("200", Game.Text("Canvas/Header/Coin"));
            Assert.Equal("1", Game.Text("Canvas/Header/Live"));
            // The token is still stored, so the cancelled log out never ran.
            Assert.Equal("Bearer " + me.token, PlayerPrefs.GetString("TKN"));
            // mainmenu appears once in the log: nothing reloaded the scene.
            Assert.Single(Engine.Lines, l => l == "scene: mainmenu");
        }

        [Fact]
        public void A_coin_pack_is_refused_unpaid_with_its_message_and_a_paid_one_adds_its_coins()
        {
            Game.Install();
            // With the server down and messages held, only the store's own messages can show.
            Game.ServerDown();
            Game.Load("mainmenu");
            Game.HoldMessages();
            Game.Command("call Canvas/Tabs/Shop InAppStore.BuyProduct 1");
            // Unpaid, the pack is refused with its message and code13 stays 0.
            Assert.Equal(new[] { "برنامه کافه بازار در گوشی شما نصب نشده است!" }, Game.Messages());
            Assert.Equal(0, Game.Decode("code13"));
            StoreHandler.instance.paid = true;
            Game.Command("call Canvas/Tabs/Shop InAppStore.BuyProduct 2");
            // Once paid, pack 2 adds 2000 coins.
            Assert.Equal(2000, Game.Decode("code13"));
            Assert.Equal("بسته مورد نظر برای شما فعال شد!", Game.Messages().Last());
        }

        [Fact]
        public void The_wallet_shows_decoded_values_and_uploads_only_with_status_true_and_a_server_that_answers()
        {
            var me = Game.Account("09120000031", "Wallet");
            Game.Install(("TKN", "Bearer " + me.token));
            Game.Load("mainmenu");
            Game.Until(() => Game.Text("Canvas/Header/Username") == "Wallet");
            Game.Run(1);
            var items = Object.FindObjectOfType<Items>();
            // The arguments are score, coin, gem, live, then whether to upload; false changes the
            // header but leaves the server's coin at 0.
            items.add_item(0, 5, 0, 0, false);
            Game.Run(0.5);
            Assert.Equal("5", Game.Text("Canvas/Header/Coin"));
            Assert.Equal(0, new encode_data().decode(me.items["coin"]));
            items.add_item(3, 0, 2, 1, true);
            // An uploading call sends all four totals: score 3, coin 5, gem 2, live 1.
            Game.Until(() => new[] { "score", "coin", "gem", "live" }.Select(k => new encode_data().decode(me.items[k])).SequenceEqual(new[] { 3, 5, 2, 1 }));
            // Best follows the score, so it also shows 3.
            Assert.Equal(new[] { "3", "5", "2", "1", "3" }, new[] { "Score", "Coin", "Gem", "Live", "Best" }.Select(n => Game.Text("Canvas/Header/" + n)));

            Game.ServerDown();
            items.add_item(0, 1, 0, 0, true);
            Game.Run(0.5);
            // With the server down the extra coin never arrives and the server still holds 5.
            Assert.Equal(5, new encode_data().decode(me.items["coin"]));
            PlayerPrefs.SetInt("code13", Game.Encode(9));
            // Read_only redraws the header from the encoded PlayerPrefs, so the planted 9 appears
            // as coins.
            items.Read_only();
            Assert.Equal("9", Game.Text("Canvas/Header/Coin"));
        }
    }
}
