// The game's three scenes, as the editor would hold them: objects, names, tags, prefabs and inspector values. A scene only builds objects and sets fields.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UPersian.Components;

namespace Host
{
    /// <summary>
    /// Builders for the scenes registered with Engine. Each one clears the path cache and then
    /// creates its objects, components and field values from nothing.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Maps a full slash path to the object built for it in the current scene. Repeated calls
        /// for one path therefore reach the same object, and several helpers can add components to
        /// it.
        /// </summary>
        static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();
        /// <summary>
        /// One shared encode_data instance, used to encode the shop prices written into the product
        /// JSON.
        /// </summary>
        static readonly encode_data Beta = new encode_data();

        /// <summary>The scenes in build order: mainmenu (0), Game_bdy (1, the offline run), scene2 (2, the online run).</summary>
        public static void Register()
        {
            // The order of AddScene gives the build indices named above. Both game scenes use one
            // builder, which differs only by its flag.
            Engine.AddScene("mainmenu", MainMenu);
            Engine.AddScene("Game_bdy", () => Game(false));
            Engine.AddScene("scene2", () => Game(true));
        }

        /// <summary>
        /// Returns the cached object for path, creating it on first use. Its name is the last path
        /// segment, and a path with no slash becomes a root.
        /// </summary>
        static GameObject O(string path, string tag = null)
        {
            if (!built.TryGetValue(path, out var g))
            {
                int slash = path.LastIndexOf('/');
                g = new GameObject(path.Substring(slash + 1));
                // Missing ancestors are made first through recursion. So "Canvas/Dialog/Image"
                // builds Canvas, then Canvas/Dialog, then Image beneath it. With false as the
                // second argument, the child keeps its local transform values.
                if (slash >= 0) g.transform.SetParent(O(path.Substring(0, slash)).transform, false);
                built[path] = g;
            }
            // A tag given on any call is applied, even to an object that already exists. This is
            // how the Place loop below tags objects after At has created them.
            if (tag != null) g.tag = tag;
            return g;
        }
        /// <summary>
        /// Reuses a T already on the object and otherwise adds one. C&lt;Camera&gt;("Main Camera")
        /// in the help section therefore returns the camera made at the start of MainMenu. Only the
        /// first O call carries the tag.
        /// </summary>
        static T C<T>(string path, string tag = null) where T : Component => O(path, tag).GetComponent<T>() ?? O(path).AddComponent<T>();
        /// <summary>
        /// Txt overwrites the text on every call, with "" as the default. Later code therefore
        /// fetches existing labels with GetComponent&lt;Text&gt;, so values such as the "0" on
        /// Canvas/Score are not reset.
        /// </summary>
        static Text Txt(string path, string text = "", string tag = null) { var t = C<Text>(path, tag); t.text = text; return t; }
        static Animator A(string path, string tag = null) => C<Animator>(path, tag);
        /// <summary>
        /// The built object is handed to Engine.Prefab and that call's result is returned. Children
        /// such as "TopRow/Num" are still added afterwards through the path cache.
        /// </summary>
        static GameObject Prefab(string path, string tag = null) => Engine.Prefab(O(path, tag));
        /// <summary>
        /// Position is local, relative to the parent made by O.
        /// </summary>
        static Transform At(string path, float x, float y, float z) { var t = O(path).transform; t.localPosition = new Vector3(x, y, z); return t; }
        /// <summary>
        /// Makes one new Sprite per name, in the order given.
        /// </summary>
        static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite(n)).ToArray();
        /// <summary>
        /// Each call makes a new AudioClip, even for a name used before.
        /// </summary>
        static AudioClip Clip(string name) => new AudioClip(name);
        /// <summary>
        /// Writes a non-public instance field through reflection, looked up on the object's runtime
        /// type.
        /// </summary>
        static void Set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
        /// <summary>
        /// For a BoxCollider, x, y and z give the size. Any other collider is treated as a
        /// SphereCollider whose radius is x, with y and z unused; the ball uses
        /// Box&lt;SphereCollider&gt;(…, 1, 0, 0) for radius 1.
        /// </summary>
        static T Box<T>(string path, float x, float y, float z, string tag = null) where T : Collider
        {
            var c = C<T>(path, tag);
            if (c is BoxCollider b) b.size = new Vector3(x, y, z); else ((SphereCollider)(object)c).radius = x;
            return c;
        }

        /// <summary>What both kinds of scene hold: sound, pop-ups, dialog, loading, wallet, settings, music and vibration.</summary>
        static Items Common()
        {
            // The Sound object carries both Sound_Main and an AudioSource. Its clips are held in
            // the order click, error, successful.
            var sound = C<Sound_Main>("Sound");
            C<AudioSource>("Sound");
            sound.clips = new[] { Clip("click"), Clip("error"), Clip("successful") };
            // The Message component and its Animator sit on the same object. The Sound_Main built
            // above is shared as its sound.
            var message = C<Message>("Canvas/Message");
            message.Message_Animator = A("Canvas/Message");
            message.sound = sound;
            // Each of the three message variants gets a text, a name text and a fill image with
            // the same layout.
            foreach (var kind in new[] { "Error", "Normal", "Successful" })
            {
                Txt("Canvas/Message/Message_" + kind + "/Message/Message_Text");
                Txt("Canvas/Message/Message_" + kind + "/Message/Name");
                C<Image>("Canvas/Message/Message_" + kind + "/Loading/fill");
            }
            // load_list starts empty.
            var loading = C<Loading>("Canvas/Loading");
            loading.Loading_page = A("Canvas/Loading");
            loading.load_list = new List<string>();
            C<load_script>("Canvas/Loading/Spinner");
            // The Yes and No buttons are created, but no listener is added to them here.
            var dialog = C<Dialog>("Canvas/Dialog");
            dialog.Dialog_anim = A("Canvas/Dialog");
            dialog.Titr_Text = Txt("Canvas/Dialog/Image/dialog_border/Title");
            dialog.discription = Txt("Canvas/Dialog/Image/dialog_border/Message");
            C<Button>("Canvas/Dialog/Image/dialog_border/Yes");
            C<Button>("Canvas/Dialog/Image/dialog_border/No");
            // Items and Check_Net share one object and are linked through ch_net. Common returns
            // Items so each builder can pass it on, for example to InAppStore.Item_F and
            // move_ball.Item_F.
            var items = C<Items>("Items");
            items.ch_net = C<Check_Net>("Items");
            // The four settings dropdowns and two sliders can be set from the console, e.g. "type
            // Canvas/Setting/Quality 2".
            var setting = C<Setting>("Canvas/Setting");
            setting.Quality = C<Dropdown>("Canvas/Setting/Quality");
            setting.Vibrator = C<Dropdown>("Canvas/Setting/Vibrator");
            setting.Sound = C<Dropdown>("Canvas/Setting/Sound");
            setting.effect = C<Dropdown>("Canvas/Setting/Effect");
            setting.Move_Intensity = C<Slider>("Canvas/Setting/Intensity");
            setting.d = C<Slider>("Canvas/Setting/D");
            // The Music object carries pick and an AudioSource. The AudioSource clip and
            // pick.default_music share a name but are separate clip instances.
            var music = C<pick>("Music");
            C<AudioSource>("Music").clip = Clip("default_music");
            music.Music_border = C<Image>("Canvas/Setting/Music");
            music.Music_text = Txt("Canvas/Setting/Music/Name");
            music.Music_titr = Txt("Canvas/Setting/Music/Title", "آهنگ شما");
            music.default_music = Clip("default_music");
            C<vibrate>("Vibrator");
            return items;
        }

        static void MainMenu()
        {
            // The cache is cleared first, so no object from a scene built earlier is reused.
            built.Clear();
            C<Camera>("Main Camera", "MainCamera");
            C<RectTransform>("Canvas").sizeDelta = new Vector2(1080, 1920);
            // The header Text for Username is kept in a variable and later assigned to
            // Profile.Username_text, so both refer to the same component.
            var username = Txt("Canvas/Header/Username", "", "Username");
            Txt("Canvas/Header/Score", "0", "code12");
            Txt("Canvas/Header/Coin", "0", "code13");
            Txt("Canvas/Header/Gem", "0", "code14");
            Txt("Canvas/Header/Live", "0", "code15");
            Txt("Canvas/Header/Best", "0", "code16");
            // Common runs after the header, so Canvas already exists and its shared children are
            // added beneath it.
            var items = Common();

            // All_data receives the Items object's Check_Net, so both use one connection checker.
            var data = C<All_data>("All_data");
            data.ch_net = items.ch_net;
            // A fallback response shaped like the server's JSON, with status "def" and code 200.
            data.json_defalut = "{\"data\":{\"information\":{\"about_us\":\"بازی توپ و کاشی: توپ را روی کاشی ها نگه دارید\",\"about_competition\":\"مسابقه آنلاین هر روز\",\"website\":\"https://www.game-server.example/\",\"instagram\":\"https://www.game-server.example/instagram\"}},\"info\":{\"status\":\"def\",\"message\":\"\",\"code\":200}}";
            // Six prize labels, from the largest amount to the smallest.
            data.Gifts = new List<string> { "1000000 تومان", "500000 تومان", "250000 تومان", "100000 تومان", "50000 تومان", "20000 تومان" };
            data.Avatar = Sprites("avatar0", "avatar1").ToList();
            C<API>("All_data");

            A("Canvas/Pages");
            C<Menu_Animation>("Canvas/Pages");
            // Pages are held in the order Shop, Room, Home.
            var tabs = C<Tabs>("Canvas/Tabs");
            tabs.Pages = new[] { O("Canvas/Tabs/Shop").transform, O("Canvas/Tabs/Room").transform, O("Canvas/Tabs/Home").transform };
            tabs.tab3 = C<Button>("Canvas/Tabs/Tab3");
            var play = C<Controller_mode>("Canvas/Tabs/Home/Play");
            C<rotate>("Canvas/Tabs/Home/Ball");
            C<acce_rotate>("Canvas/Tabs/Home/Logo");

            var forget = C<Forget>("Canvas/Forget");
            forget.Forget_Phone = C<InputField>("Canvas/Forget/Phone");
            forget.Validattion_Code = C<InputField>("Canvas/Forget/Code");
            forget.Pass = C<InputField>("Canvas/Forget/Pass");
            forget.Re_Pass = C<InputField>("Canvas/Forget/Re_Pass");
            forget.Validation_Button = C<Button>("Canvas/Forget/Send");
            Txt("Canvas/Forget/Send/Text", "ارسال کد");
            forget.Change = C<Button>("Canvas/Forget/Change");
            // The code, password and repeat fields and the Change button start non-interactable,
            // so show lists them as "cannot be pressed". Only Phone and Send are usable at first.
            foreach (var field in new[] { forget.Validattion_Code, forget.Pass, forget.Re_Pass }) field.interactable = false;
            forget.Change.interactable = false;

            var profile = C<Profile>("Canvas/Profile");
            profile.username = C<InputField>("Canvas/Profile/Username");
            profile.fullname = C<InputField>("Canvas/Profile/FullName");
            profile.password = C<InputField>("Canvas/Profile/Password");
            profile.new_password = C<InputField>("Canvas/Profile/NewPassword");
            profile.re_new_password = C<InputField>("Canvas/Profile/RePassword");
            profile.change_pass = C<Button>("Canvas/Profile/ChangePass");
            profile.change_inf = C<Button>("Canvas/Profile/ChangeInfo");
            profile.f = Txt("Canvas/Profile/F");
            profile.About_us = Txt("Canvas/Profile/About");
            profile.Username_text = username;

            // Top_Player clones rows from the TopRow prefab, which has four Text children. The
            // MyRecord and MyRank texts are tagged but assigned to no field.
            var top = C<Top_Player>("Canvas/Top");
            top.Content = O("Canvas/Top/Scroll/Content");
            top.item = C<Dropdown>("Canvas/Top/Item");
            Txt("Canvas/Top/MyRecord", "", "My_record");
            Txt("Canvas/Top/MyRank", "", "My_rank");
            top.Prefab = Prefab("TopRow");
            foreach (var name in new[] { "Num", "device", "Username", "Value" }) Txt("TopRow/" + name);

            var ticket = C<Ticket>("Canvas/social/_Ticket");
            Txt("Canvas/social/_Ticket/Null");
            ticket.comScroll = C<ScrollRect>("Canvas/social/_Ticket/Scroll");
            ticket.Content_Place = O("Canvas/social/_Ticket/Scroll/Content");
            C<VerticalLayoutGroup>("Canvas/social/_Ticket/Scroll/Content");
            C<refresh_Text>("Canvas/social/_Ticket/Scroll/Content");
            ticket.MessageBox = C<InputField>("Canvas/social/_Ticket/MessageBox");
            // The admin and user message prefabs share one layout: a Bubble image holding Message,
            // Sender and Date texts.
            foreach (var name in new[] { "Prefab_Admin", "Prefab_User" })
            {
                Prefab(name);
                C<Image>(name + "/Bubble");
                foreach (var part in new[] { "Message", "Sender", "Date" }) Txt(name + "/Bubble/" + part);
            }
            // O returns the cached object built by the Prefab call above; this is not the value
            // that Prefab returned.
            ticket.Prefab_Admin = O("Prefab_Admin");
            ticket.Prefab_User = O("Prefab_User");

            var history = C<History>("Canvas/History");
            history.Content_Place = O("Canvas/History/Content");
            history.t_s = Txt("Canvas/History/Start");
            history.t_e = Txt("Canvas/History/End");
            history.r_t = Txt("Canvas/History/Rank");
            history.a_t = Txt("Canvas/History/All");
            history.Prefab_History = Prefab("HistoryRow");
            foreach (var name in new[] { "TimeS_Text", "TimeE_Text", "Rank_Text", "All_Text" }) Txt("HistoryRow/" + name);

            // Type_Image holds the gem sprite first and the coin sprite second.
            var shop = C<G_Ball>("Canvas/Tabs/Shop");
            shop.Content_Place = O("Canvas/Tabs/Shop/Content");
            shop.Type_Image = Sprites("gem", "coin");
            shop.Prefab_product = Prefab("Product");
            Txt("Product/Name");
            C<LiveStore>("Product/Purchase");
            C<Button>("Product/Purchase");
            Txt("Product/Purchase/Price");
            C<Image>("Product/Purchase/Type");
            Txt("Product/Purchase/T_text");
            // Each price goes through Beta.encode before it is placed in the JSON, so the shop
            // data carries encoded values. The plain amounts are 100 coin, 5 gem and 250 coin.
            shop.data = "{\"data\":{\"product\":[" +
                "{\"id\":\"1\",\"name\":\"یک جان\",\"price\":\"" + Beta.encode(100) + "\",\"image\":\"\",\"price_type_name\":\"coin\"}," +
                "{\"id\":\"2\",\"name\":\"یک جان\",\"price\":\"" + Beta.encode(5) + "\",\"image\":\"\",\"price_type_name\":\"gem\"}," +
                "{\"id\":\"3\",\"name\":\"جان ویژه\",\"price\":\"" + Beta.encode(250) + "\",\"image\":\"\",\"price_type_name\":\"coin\"}]}}";
            // InAppStore sits on the same Shop object as G_Ball and receives the scene's Items.
            C<InAppStore>("Canvas/Tabs/Shop").Item_F = items;
            // The pool starts with 5 copies of the PoolItem prefab.
            var pool = C<PoolManager>("Canvas/Tabs/Shop/Pool");
            pool.initialPoolSize = 5;
            pool.listItemPrefab = Prefab("PoolItem");

            // GameRoom gets three gift texts in rank order, two titles and an Animator on the Room
            // page itself.
            var room = C<GameRoom>("Canvas/Tabs/Room");
            room.Content = O("Canvas/Tabs/Room/Gifts/Content");
            room.Prefab = Prefab("GiftRow");
            Txt("GiftRow/count");
            Txt("GiftRow/price");
            room.txt = new[] { Txt("Canvas/Tabs/Room/Title0", "جوایز"), Txt("Canvas/Tabs/Room/Title1", "اطلاعات") };
            room.competition_info = Txt("Canvas/Tabs/Room/Info");
            room.pages = A("Canvas/Tabs/Room");
            room.Gifts = new List<Text> { Txt("Canvas/Tabs/Room/Gifts/First"), Txt("Canvas/Tabs/Room/Gifts/Second"), Txt("Canvas/Tabs/Room/Gifts/Third") };
            room.live_quest = C<Toggle>("Canvas/Tabs/Room/LiveQuestion");
            // upText is non-public, so it is filled through Set with the RtlText on Up.
            Set(room, "upText", C<RtlText>("Canvas/Tabs/Room/Up"));
            // The Text given to start_server.ddd sits on the same Countdown object as the
            // component.
            C<start_server>("Canvas/Tabs/Room/Countdown").ddd = Txt("Canvas/Tabs/Room/Countdown");

            var banner = C<ad>("Canvas/Ad");
            banner.targetImage1 = C<Image>("Canvas/Ad/Picture");
            // A zero scale hides the banner; show reports it as "hidden". The help page below is
            // hidden the same way.
            O("Canvas/Ad").transform.localScale = Vector3.zero;

            var help = C<position>("Canvas/Help/Pointer_bubble");
            Txt("Canvas/Help/Pointer_bubble/Bubble/Message");
            // C returns the Camera already on Main Camera, and GetComponent reuses the Sound_Main
            // that Common built. No second copy of either is made.
            help.cam = C<Camera>("Main Camera");
            help.pointer = C<RectTransform>("Canvas/Help/Pointer");
            help.Canvas = C<RectTransform>("Canvas");
            help.Help_Page = C<RectTransform>("Canvas/Help");
            help.back = C<RectTransform>("Canvas/Help/Back");
            help.sound = O("Sound").GetComponent<Sound_Main>();
            O("Canvas/Help").transform.localScale = Vector3.zero;
            help.Help_text = new[] { "سکه ها: با هر سکه یک سکه می گیرید", "الماس ها: برای خرید جان", "جان: در مسابقه یک بار دیگر بازی کنید" };
            C<Image>("Canvas/Header/H1");
            C<Image>("Canvas/Header/H2");
            C<Image>("Canvas/Header/H3");

            // MyTextArea is non-public and is filled through Set. A Text component is then added
            // to the same object.
            Set(C<Privacy>("Canvas/Privacy/Text"), "MyTextArea", "حریم خصوصی: شماره موبایل شما فقط برای ورود به بازی نگه داشته می شود.");
            C<Text>("Canvas/Privacy/Text");

            // The four scene textures are held in the order basket, football, vollyball, footsal.
            var theme = C<Theme>("Theme");
            theme.scene_texture = Sprites("basket", "football", "vollyball", "footsal");
            theme.anim = A("Canvas/Background");
            theme.background = C<Image>("Canvas/Background");
            theme.tiles = new Material();
            // Both the line and the ground renderers carry the "color" tag.
            theme.line = C<Renderer>("Theme/Line", "color");
            theme.grnd = C<Renderer>("Theme/Ground", "color");
            theme.Blend = new Shader();
            C<back>("Canvas/Background/Back").filter = 40;

            // The notification's title and text are copied into NotificationStuff, and not points
            // at the object's own transform.
            var notification = C<Notification_fun>("Notification");
            notification.Title = "مسابقه نزدیک است";
            notification.Text = "تا شروع مسابقه آنلاین چند دقیقه مانده است";
            notification.Tik = "مسابقه";
            var stuff = C<NotificationStuff>("Notification");
            stuff.Title = notification.Title;
            stuff.Description = notification.Text;
            notification.not = O("Notification").transform;
            // The two remaining notification components are added with their default values.
            C<Assets.SimpleAndroidNotifications.NotificationExample>("Notification");
            C<AndroidNotificationManager>("Notification");

            C<FPS>("Canvas/Debug/FPS");
            Txt("Canvas/Debug/FPS");
            C<fpss>("Canvas/Debug/fpss").f = Txt("Canvas/Debug/fpss");
            C<Touch_script>("Canvas/Debug/Touch").T_Text = Txt("Canvas/Debug/Touch");
            C<FrameRateManager>("FrameRate");
            // The Splash object's des gets des_time 3; the particle prefabs in the game scenes use
            // 1.
            C<des>("Canvas/Splash").des_time = 3;
            Set(C<UPersianTextExample>("Canvas/Persian"), "upText", C<RtlText>("Canvas/Persian"));
            C<move_loop>("Canvas/Tabs/Home/Ball");
            C<picker>("Music");
            C<Update_item>("Items");
        }

        /// <summary>The run; scene2, the online one, also holds the waiting-time panel.</summary>
        static void Game(bool scene2)
        {
            // As in MainMenu, the cache is cleared before the run's objects are built.
            built.Clear();
            // maincamera and Camera share the Main Camera object, which is tagged MainCamera.
            var camera = C<maincamera>("Main Camera", "MainCamera");
            C<Camera>("Main Camera");
            A("Main Camera").Clip("shake", 0.5f, "end_Anim");
            camera.distance = -25;
            var clock = C<timmme>("Canvas/Debug/Time");
            clock.d1 = Txt("Canvas/Debug/Time/Normal");
            clock.d2 = Txt("Canvas/Debug/Time/Scaled");
            // The score and best labels start at "0" and carry tags. The wallet labels are created
            // after Common.
            Txt("Canvas/Score", "0", "code17");
            Txt("Canvas/Best", "0", "code16");
            var items = Common();
            Txt("Canvas/Wallet/Coin", "0", "code13");
            Txt("Canvas/Wallet/Gem", "0", "code14");
            Txt("Canvas/Wallet/Live", "0", "code15");
            A("Canvas/Swipe");
            C<Image>("Canvas/Info", "text_info");
            A("Canvas/Info");
            A("Canvas/Par", "par");
            C<Image>("Canvas/Add", "add_text");
            A("Canvas/Add");
            A("Canvas/GemText", "gem_text");
            A("Canvas/ScoreAnim", "score");
            A("Canvas/GemAnim", "gem");
            A("Canvas/CoinAdd", "coinadd");
            O("Check");
            Txt("Canvas/End/Coin", "", "end_coin");
            Txt("Canvas/End/Gem", "", "end_gem");
            Txt("Canvas/End/Score", "", "end_score");
            Txt("Canvas/End/Lose", "", "losetxt");
            Txt("Canvas/End/Win", "", "ontxt");
            C<End_Anim>("Canvas/End");
            C<fals>("Canvas/Heart");
            A("Canvas/Heart").Clip("heart", 1, "f");
            C<falss>("Canvas/Lose");
            A("Canvas/Lose").Clip("lose", 1, "f");
            var resume = C<resume>("Canvas/Resume");
            C<Controller_mode>("Canvas/Pause").panel = A("Canvas/Resume");

            // Two tile and fail prefab pairs are built. The full tile has three parts under
            // plan_3d and the low tile two. Both tiles have an outer 6×1×12 box tagged plan2 and
            // an inner box of the same size tagged tile_jump.
            foreach (var (tile, fail, parts) in new[] { ("Tile", "Fail", new[] { "collision_place", "sq", "Rock_02" }), ("Tile_low", "Fail_low", new[] { "collision_place", "sq" }) })
            {
                Prefab(tile, "plan2");
                Box<BoxCollider>(tile, 6, 1, 12);
                A(tile);
                Box<BoxCollider>(tile + "/plan_3d", 6, 1, 12, "tile_jump");
                foreach (var part in parts) O(tile + "/plan_3d/" + part);
                // The auto canvas inside each tile starts at zero scale.
                C<RectTransform>(tile + "/plan_3d/Canvas/auto").localScale = Vector3.zero;
                Prefab(fail, "fail");
                Box<BoxCollider>(fail, 6, 1, 12);
                O(fail + "/collision_place");
            }
            // Six pickups, each a prefab with its own tag, a 6×8×12 box and a rotate component.
            foreach (var (name, tag) in new[] { ("Coin", "Coin"), ("Gem", "gem"), ("X2", "X2"), ("Desred", "desred"), ("Auto", "auto"), ("Full", "full") })
            {
                Prefab(name, tag);
                Box<BoxCollider>(name, 6, 8, 12);
                C<rotate>(name);
            }
            Prefab("Bomb", "bomb");
            // The bomb has a smaller 4×2×8 box whose center is raised by 1.
            Box<BoxCollider>("Bomb", 4, 2, 8).center = new Vector3(0, 1, 0);
            // Each particle prefab gets a des with des_time 1.
            foreach (var name in new[] { "Explosion", "HitParticle", "FailParticle" })
            {
                Prefab(name);
                C<ParticleSystem>(name);
                C<des>(name).des_time = 1;
            }
            Prefab("ItemIcon");
            C<Image>("ItemIcon");
            Prefab("Removed");
            Txt("Removed/Text");

            // Creater starts with an empty places list, while the three Place objects are built as
            // its children.
            var creater = C<Creater>("Creater");
            creater.places = new List<Transform>();
            // Plane holds Tile, Fail, Tile_low and Fail_low in that order.
            creater.Plane = new[] { O("Tile").transform, O("Fail").transform, O("Tile_low").transform, O("Fail_low").transform };
            creater.Gem = O("Gem").transform;
            creater.auto = O("Auto").transform;
            creater.X2_per = O("X2").transform;
            creater.Destroy_red = O("Desred").transform;
            creater.full_jump = O("Full").transform;
            creater.Bomb = O("Bomb").transform;
            // A("Move_obj") creates a root object with an Animator and hands over its transform.
            creater.move_obj = A("Move_obj").transform;
            creater.T_h = Txt("Canvas/T_h");
            // CoinCreater shares the Creater object and is reachable from Creater through Coin_c.
            var coins = C<CoinCreater>("Creater");
            coins.Coin = O("Coin").transform;
            creater.Coin_c = coins;
            for (int i = 0; i < 3; i++)
            {
                // x is -8 + 8·i, so the places sit at x = -8, 0 and 8, all at z = 40.
                At("Creater/Place" + i, -8 + 8 * i, 0, 40);
                // O returns the object At has just built and adds the plc tag to it.
                O("Creater/Place" + i, "plc");
            }

            // The ball is a child of Creater, placed at local height 71.
            var ball = C<move_ball>("Creater/Ball");
            At("Creater/Ball", 0, 71, 0);
            C<Rigidbody>("Creater/Ball");
            // Box<SphereCollider> with x = 1 gives a sphere of radius 1.
            Box<SphereCollider>("Creater/Ball", 1, 0, 0);
            A("Creater/Ball");
            // endd is the Animator added to the ball's own object just above.
            ball.endd = O("Creater/Ball").GetComponent<Animator>();
            ball.Ball_smoke = O("Creater/Ball/ParticlesSmoke").transform;
            C<rotate_ball>("Creater/Ball/Mesh");
            ball.Particle_s = O("Creater/Ball/Particles").transform;
            C<ParticleSystem>("Creater/Ball/Particles/Stars");
            C<ParticleSystem>("Creater/Ball/Particles/Ring");
            creater.move_b = ball;
            ball.power_down = 55;
            ball.X2_Show = C<Image>("Canvas/X2");
            // Existing labels are fetched with GetComponent, because Txt would reset their text.
            ball.score_txt = O("Canvas/Score").GetComponent<Text>();
            ball.score_txtpo = Txt("Canvas/End/ScorePo");
            ball.score_txt1 = Txt("Canvas/End/Score1");
            ball.add_txt = Txt("Canvas/Add/Text");
            ball.add_dd = O("Canvas/Add").GetComponent<Image>();
            // Five sprites in the order x2_edge, x2_centre, centre, edge, fail.
            ball.add_II = Sprites("x2_edge", "x2_centre", "centre", "edge", "fail");
            ball.gem_txt = O("Canvas/Wallet/Gem").GetComponent<Text>();
            ball.Coin_txt = O("Canvas/Wallet/Coin").GetComponent<Text>();
            ball.Menu_button = O("Canvas/Menu").transform;
            ball.acceleration_T = Txt("Canvas/Debug/Acceleration");
            ball.info_jump = Sprites("perfect", "good", "bad");
            ball.particle_coll = new[] { O("HitParticle").transform, O("FailParticle").transform };
            ball.item_list = Sprites("x2", "bomb", "desred", "full", "auto").ToList();
            ball.Bomb_prefab = O("Explosion").transform;
            ball.End_Animation = A("Canvas/End");
            ball.heart = A("Canvas/Heart");
            ball.MainCamera = camera.transform;
            ball.Content_item = O("Canvas/Items").transform;
            ball.Prefab_item = O("ItemIcon").transform;
            ball.fpsText = Txt("Canvas/Debug/Fps");
            ball.Item_F = items;
            ball.Creater_F = creater;
            ball.Lerp_F = C<lerp_counter>("Lerp");
            ball.vibrator = O("Vibrator").GetComponent<vibrate>();
            // The camera follows the ball, and the Shadow's move component targets the same
            // transform.
            camera.target = ball.transform;
            C<move>("Shadow").Target = ball.transform;

            // The ground is a 2000×2×10000000 box tagged ground, with its center placed 20 units
            // below the origin.
            Box<BoxCollider>("Ground", 2000, 2, 10000000, "ground");
            At("Ground", 0, -20, 0);
            // Deleter follows the ball at distance -30. It is a thin 200×400×2 box with a
            // kinematic Rigidbody.
            var deleter = C<deleter>("Deleter");
            deleter.target = ball.transform;
            deleter.distance = -30;
            Box<BoxCollider>("Deleter", 200, 400, 2);
            C<Rigidbody>("Deleter").isKinematic = true;

            // new_comp, Server_Competition and admin_panel share the Server object.
            var online = C<new_comp>("Server");
            C<Server_Competition>("Server");
            C<admin_panel>("Server");
            online.user_count = Txt("Canvas/Online/Count", "0");
            online.server_status = Txt("Canvas/Online/Status");
            online.online_counter = A("Canvas/Online/Counter");
            online.loadingserver = A("Canvas/Online/Loading");
            online.refree = C<AudioSource>("Server");
            // The referee clips are ordered ready, then go. The sprites below run three, two, one,
            // go.
            online.refree_clip = new List<AudioClip> { Clip("referee_ready"), Clip("referee_go") };
            online.histor = new history();
            online.s = C<Image>("Canvas/Online/Referee");
            online.f = Sprites("three", "two", "one", "go").ToList();
            // This is the only place the scene2 flag changes the build. In Game_bdy, settime is
            // left unassigned.
            if (scene2) online.settime = C<settime>("Canvas/Online/WaitPanel").transform;
            online.ball = ball.transform;
            online.pref = O("Removed").transform;
            online.place = O("Canvas/Online/Removed").transform;
            C<PhoneNumberListUI>("Canvas/Online/Phones").textMeshPro = C<TMPro.TextMeshProUGUI>("Canvas/Online/Phones");
            // GetComponent returns the Server_Competition added above.
            var competition = O("Server").GetComponent<Server_Competition>();
            competition.Rank_win = Txt("Canvas/End/RankWin");
            competition.Rank_lose = Txt("Canvas/End/RankLose");
            competition.lose_player = O("Canvas/Lose").GetComponent<Animator>();
            // The ball and the online component are linked both ways: online.ball was set earlier,
            // and the ball gets online here.
            ball.Server_F = online;
            ball.new_com = online.transform;
        }
    }
}
