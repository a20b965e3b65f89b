/*
 * Controls the player's ball in a tile-hopping run. Update drops the ball onto each entry of tiles
 * in order and steers it by touch or by auto-jump, while OnTriggerEnter scores landings, applies
 * pickups and ends or extends the run on a fall or a bomb. Timed coroutines undo pickups and
 * finish the bomb ending. Score, the X2_V multiplier, force, tiles_counter, live_used and end_game
 * are shared by all these paths, and Game_Mode in PlayerPrefs decides between online and offline
 * endings. Start must run first, since it loads EFFECT and the decoded best score that later
 * branches compare against.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using UnityEngine.Networking;
public class move_ball : MonoBehaviour {

    public float speed;
    public float Touch_m;
    public float Acceleration_m;
    public Image X2_Show;

    [Header("Transform")]
 
    [Header("Int")]
    public int score;
    /// <summary>
    /// Gems picked up in this run; passed to lerp_counter under "end_gem" when a run ends.
    /// </summary>
    public int gem_counter;
    public int Coin_counter;
    public Transform Particle_s;
    public List<Transform> Particle_sb;
    /// <summary>
    /// Multiplier in down(): with 55, force 10 and g 9.81 the drop speed is sqrt(55*10*9.81)*0.5,
    /// about 36.7.
    /// </summary>
    public int power_down=55;
    /// <summary>
    /// Index into tiles of the tile the ball is heading for; each call to down() adds one.
    /// </summary>
    public int tiles_counter = 0;
    [Header("Bool")]
    public bool end_game;
    /// <summary>
    /// While true, Update steers the ball toward the tile and touch input is ignored; set by an
    /// "auto" pickup and cleared after ten "plan2" contacts.
    /// </summary>
    public bool auto_jump;
    /// <summary>
    /// Score multiplier, 1 normally and 2 while an X2 pickup lasts; End_X2 puts it back to 1.
    /// </summary>
    public int X2_V=1;

    [Header("Text")]
    public Text score_txt;
    [Header("Text")]
    public Text score_txtpo;
    public Text score_txt1;
    public Text add_txt;
    public Image add_dd;
    /// <summary>
    /// OnTriggerEnter reads indexes 0 to 4, so at least five sprites are needed.
    /// </summary>
    public Sprite[] add_II;
    public Text gem_txt;
    public Text Coin_txt;
    public Transform Menu_button;

    public Text acceleration_T;
    /// <summary>
    /// Index 0 is shown for a centred landing, 1 for an off-centre one and 2 for a "fail" tile.
    /// </summary>
    public Sprite[] info_jump;

    /// <summary>
    /// Filled in Start with the Animator of every object tagged "text_info"; entries are appended,
    /// never cleared here.
    /// </summary>
    public List<Animator> a = new List<Animator>();
    [Header("List")]
    public List<ParticleSystem> coll_paerticle=new List<ParticleSystem>();
    /// <summary>
    /// Ordered path of tiles; Update reads tiles[tiles_counter], so the list has to be filled ahead
    /// of the counter.
    /// </summary>
    public List<Transform> tiles = new List<Transform>();
    /// <summary>
    /// Pickup icons by index: 0 X2, 1 bomb, 2 desred, 3 full, 4 auto.
    /// </summary>
    public List<Sprite> item_list=new List<Sprite>();
    /// <summary>
    /// Index 0 spawns on a jump-tile hit, index 1 on a "fail" tile, both only when EFFECT is 0.
    /// </summary>
    public Transform[] particle_coll;

    public Transform Bomb_prefab;

    [Header("Int")]
    public int auto_count;

    public Animator endd;

    public Animator End_Animation;

    [Header("script")]
    public MonoBehaviour Item_F;
    public MonoBehaviour Creater_F;
    public MonoBehaviour Lerp_F;
    public MonoBehaviour Server_F;
    public MonoBehaviour vibrator;
    public Animator heart;

    /// <summary>
    /// These four strings act as flags: each holds its pickup's name while active and "" after, so
    /// a second pickup of the same kind is ignored and left in place.
    /// </summary>
    public string item_auto;
    public string item_x2;
    public string item_full;
    public string item_desred;
    public Transform MainCamera;

    /// <summary>
    /// While true, each jump-tile landing removes one "fail" tile through desred_FUN.
    /// </summary>
    private bool desred;
    private float dist;
    [Header("Class")]
    private readonly encode_data Beta=new encode_data();
    private GameObject[] items;
    private float curDist = 5f;
    private GameObject itemToDestroy;

    [Header("float")]
    private float force=10f;
    /// <summary>
    /// 0 until the single extra life is spent, then 1; the online ground and bomb branches switch
    /// on it.
    /// </summary>
    private int live_used;
    bool Start_Game;
    int temp;
    float fps = 30f;
    Vector2 touchDeltaPosition;
    float zarib;
    public Text fpsText;
    public float deltaTime;

    public Transform Content_item;
    public Transform Prefab_item;

    public List<string> show_item;
    public string Item_Name;
    private int EFFECT;
    public MonoBehaviour sleek;
    public Transform Ball_smoke;
    bool CHECK;

    private int temp_f;
    int high_score;
    public string lose_status;

    public Transform new_com;
  
    void Start () {
        // Keeps the screen awake during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Loads EFFECT first, since the particle and animation branches below all test it.
        SET_EFFECT();
        Start_Game = true;

        PlayerPrefs.SetInt("Back_scene",1);
        
        // Online hides the menu button by scaling it to zero; offline shows it; any other value
        // leaves its scale as set in the scene.
        switch (PlayerPrefs.GetString("Game_Mode")) {

                case "online":
                    Menu_button.localScale = new Vector3(0, 0, 0);
                    break;
                case "offline":
                    Menu_button.localScale = new Vector3(1, 1, 1);
                    break;
            }
        foreach (GameObject text_anim in GameObject.FindGameObjectsWithTag("text_info")) a.Add(text_anim.GetComponent<Animator>()); 

        Item_F.GetComponent<Items>().Read_only();

        // Runs the game 20% fast; every WaitForSeconds below is scaled too, so 10 game seconds
        // last about 8.3 real ones.
        Time.timeScale = 1.2f;
        GameObject.Find("Canvas/Swipe").GetComponent<Animator>().SetBool("swipe", true);

        // Half of the larger screen side, in integer division: 1920x1080 gives 960.
        Camera.main.orthographicSize = Mathf.Max(Screen.width, Screen.height) / 2;
        // The ball hangs still until Update's first down() switches physics on.
        GetComponent<Rigidbody>().isKinematic = true;

        // The best score is read once here; landings raise it live and the ending paths encode it
        // back.
        high_score = Beta.decode(PlayerPrefs.GetInt("code12"));


    }

    /// <summary>
    /// EFFECT 0 shows the smoke and enables every particle and text effect; 1 hides the smoke but
    /// keeps the tile collision animation; any other value hides the smoke and both effects.
    /// </summary>
    public void SET_EFFECT() {
        EFFECT =PlayerPrefs.GetInt("effect");

         if (EFFECT == 0) {
            Ball_smoke.gameObject.SetActive(true);
        }
        else if (EFFECT == 1) {
            Ball_smoke.gameObject.SetActive(false);
        }
        else {
            Ball_smoke.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
       
            // Nothing moves until Creater sets ball; the bomb branches clear it again to freeze
            // steering.
            if (Creater_F.GetComponent<Creater>().ball)

                if (!end_game)
            {
                touch_move();
                if (tiles.Count > 0)
                {
                // First-tile case: snap the ball to that tile's x and drop at once. down() raises
                // tiles_counter, so this runs only once.
                if (tiles_counter == 0) { 
                        dist = tiles[tiles_counter].transform.position.z - transform.position.z;
                        transform.position = new Vector3(tiles[0].transform.position.x, transform.position.y, transform.position.z);
                        down();
                    GetComponent<Rigidbody>().isKinematic = false;
                }
                        
                }
                
                // Distance along z to the target tile; the ball is dropped when it comes within 10
                // units.
                if(tiles.Count>1)
                {
                dist = tiles[tiles_counter].transform.position.z - transform.position.z;
                if (!auto_jump)
                {
                    if (dist <= 10)
                    {
                        down();
                        GetComponent<Rigidbody>().isKinematic = false;
                    }
                }
                else
                {
                    // Inside 20 units the ball moves a sixth of the x gap each frame: a gap of 12
                    // becomes 10, then about 8.3, closing in without overshoot.
                    if(dist<=20)
                    {
                        float len = tiles[tiles_counter].transform.position.x - transform.position.x;
                        transform.Translate(len / 6, 0, 0);

                    }
                    if (dist <= 10)
                    {
                        down();
                        GetComponent<Rigidbody>().isKinematic = false;
                    }
                        
                }
                }
                }

    }

	/// <summary>
	/// Only "bomb" is handled; any other tile name does nothing. lose_status is set before
	/// new_comp.endGame runs.
	/// </summary>
	public void J_FUN_CHECK(string b){
		switch (b){
			case "bomb":
                    lose_status = "bomb";
                   Server_F.GetComponent<new_comp>().endGame();
			    END_GAME ();
				break;
			
		}
	}

    /// <summary>
    /// Turns off the collider so no more triggers arrive, animates the run's counters, stops the
    /// tile generator and sets end_game so Update goes idle.
    /// </summary>
    public void END_GAME()
    {
        GetComponent<SphereCollider>().enabled = false;
        Destroy(GameObject.Find("Check"));
        Lerp_F.GetComponent<lerp_counter>().co(Coin_counter, "end_coin");
        Lerp_F.GetComponent<lerp_counter>().co(gem_counter, "end_gem");
        Lerp_F.GetComponent<lerp_counter>().co(score, "end_score");
        Item_F.GetComponent<Items>().add_item(0, 0, 0, 0, true);
        Creater_F.GetComponent<Creater>().speed = 0;
        end_game = true;
    }
    /// <summary>
    /// Adds a pickup icon under Content_item, named after the pickup so hide_item can find it
    /// later; SetParent with false keeps the prefab's local layout.
    /// </summary>
    public void add_show_item(string Name,Sprite spr)
    {

        Transform prefabb = Instantiate(Prefab_item, Content_item.transform.position, Quaternion.identity);
        prefabb.transform.SetParent(Content_item.transform,false);
        prefabb.name = Name;
        prefabb.GetComponent<Image>().sprite = spr;
    }

    /// <summary>
    /// Removes the icon whose name matches, as added by add_show_item.
    /// </summary>
    public void hide_item(string Name)
    {
        foreach(Transform items in Content_item)
        {

            Destroy(Content_item.Find(Name).gameObject);
        }
        
    }

    /// <summary>
    /// Each tag is tested in its own if, so one contact can run more than one branch: "plan2" is
    /// checked at the top and again for auto-jump counting at the end.
    /// </summary>
    void OnTriggerEnter(Collider other){

        if (other.transform.tag == "plan2")
        {
            if (PlayerPrefs.GetString("Game_Mode") == "online") {
                J_FUN_CHECK(other.transform.name);
            }

        }


        // Resetting "once" to 0 re-arms the online ground branch; after a respawn the next fall,
        // with live_used now 1, ends the run.
        if (other.transform.tag == "tile_jump") {
            PlayerPrefs.SetInt("once", 0);
           
            

            Jump();
            desred_FUN();
            if (EFFECT == 0||  EFFECT ==1) {
                other.transform.parent.GetComponent<Animator>().SetBool("collision", true);
            }

            // Horizontal offset from the tile centre; within ±1 is a centred landing. With the
            // ball at x 0.4 on a tile at x 1.0 the offset is 0.6, so the hit gets 2*X2_V points
            // (2, or 4 under X2); otherwise X2_V.
            float dist = other.transform.position.x - transform.position.x;
            if (EFFECT == 0) {
                Instantiate(particle_coll[0], other.transform.Find("collision_place").position, Quaternion.identity);
            }

            if (dist >= -1f && dist <= 1f) {

                // The points are added before the score is compared with the best. Once the score
                // reaches the stored best, high_score follows it, so the best shown live and the
                // value encoded at game end include this run.
                score += 2 * X2_V;
                if (score < high_score)
                {
                    GameObject.FindWithTag("code17").GetComponent<Text>().text = score+""; 
                    GameObject.FindWithTag("code16").GetComponent<Text>().text = high_score + "";
                }
                else
                {
                    GameObject.FindWithTag("code17").GetComponent<Text>().text = score + "";
                    high_score=score;
                    GameObject.FindWithTag("code16").GetComponent<Text>().text = high_score + "";
                }

                
                // The badge sprite encodes both accuracy and X2: centred uses index 1 with X2 and
                // 2 without; off-centre uses 0 and 3.
                add_txt.text="";
                if (X2_V == 2)
                    add_dd.sprite = add_II[1];
                else
                    add_dd.sprite = add_II[2];

                add_txt.color =Color.green;
                if (EFFECT == 0) {
                    GameObject.FindWithTag("text_info").GetComponent<Image>().sprite = info_jump[0]; //info
                    GameObject.FindWithTag("text_info").GetComponent<Animator>().SetBool("text_info", true);//infor
                    GameObject.FindWithTag("par").GetComponent<Animator>().SetBool("par", true);//effect
                }
                GameObject.FindWithTag("add_text").GetComponent<Animator>().SetBool("add_text", true);// add_text
                // Clears the animation flags set above after one scaled second.
                StartCoroutine(end_anim_score());
            }
            else{
                // Off-centre landing; the best-score text is not refreshed here, only the current
                // score text.
                score += X2_V;
                if (score < high_score)
                {
                    GameObject.FindWithTag("code17").GetComponent<Text>().text = score + "";
                }
                else
                {
                    GameObject.FindWithTag("code17").GetComponent<Text>().text = score + "";
                    high_score = score;
                }

                add_txt.text="";
                if (X2_V == 2)
                    add_dd.sprite = add_II[0];
                else
                    add_dd.sprite = add_II[3];

                add_txt.color=Color.yellow;
                if (EFFECT == 0) {
                    GameObject.FindWithTag("text_info").GetComponent<Image>().sprite = info_jump[1]; 
                    GameObject.FindWithTag("text_info").GetComponent<Animator>().SetBool("text_info", true);
                    GameObject.FindWithTag("par").GetComponent<Animator>().SetBool("par", true);
                }
                GameObject.FindWithTag("add_text").GetComponent<Animator>().SetBool("add_text",true);
                StartCoroutine(end_anim_score());
            }
        }
		// A "fail" tile still bounces the ball, but shows the red badge and costs a point; score
		// has no floor and can go below zero.
		if (other.transform.tag == "fail") {

            vibrator.GetComponent<vibrate>().CreateOneShot(100);
            if (EFFECT == 0) {
                Instantiate(particle_coll[1], other.transform.Find("collision_place").position, Quaternion.identity);
            }
            Jump ();
           
            // A "fail" tile costs one point. The best never goes down with it.
            if (high_score > score)
                {
                    score--;
                GameObject.FindWithTag("code17").GetComponent<Text>().text = score + "";
            }
            else
                {
                score--;
                GameObject.FindWithTag("code17").GetComponent<Text>().text = score + "";
            }


				// Index 4 is the penalty badge.
				add_dd.sprite=add_II[4];
				add_txt.color = Color.red;
            if (EFFECT == 0)
            {
                GameObject.FindWithTag("text_info").GetComponent<Image>().sprite = info_jump[2];
                GameObject.FindWithTag("text_info").GetComponent<Animator>().SetBool("text_info", true);

            }
            
            GameObject.FindWithTag("add_text").GetComponent<Animator> ().SetBool ("add_text", true);
				StartCoroutine (end_anim_score ());
		}
		// A fall onto the ground. Online without a life ends the run; online with a life respawns
		// once and ends the run on the next fall; offline ends at the first fall.
		if (other.transform.tag == "ground") {
            vibrator.GetComponent<vibrate>().CreateOneShot(2000);
            switch (PlayerPrefs.GetString("Game_Mode"))
            {
                case "online":
                    // Only refreshes the item texts: an upload here would reach the server after the
                    // best score's Update_data below and put the old best back.
                    FindObjectOfType<Items>().add_item(0, 0, 0, 0, false);

                    // check_live is true only if lives are enabled and the decoded stored count is
                    // above zero.
                    if (!check_live())
                {
                        lose_status = "ground";
                        Server_F.GetComponent<new_comp>().endGame();
                        GetComponent<SphereCollider>().enabled = false;
                        Destroy(GameObject.Find("Check"));
                        Lerp_F.GetComponent<lerp_counter>().co(Coin_counter, "end_coin");
                        Lerp_F.GetComponent<lerp_counter>().co(gem_counter, "end_gem");
                        Lerp_F.GetComponent<lerp_counter>().co(score, "end_score");
                        int score_e = Beta.encode(high_score);
                        int coin_e = PlayerPrefs.GetInt("code13");
                        int gem_e = PlayerPrefs.GetInt("code14");
                        int live_e = PlayerPrefs.GetInt("code15");
                        StartCoroutine(Item_F.GetComponent<Items>().Update_data(score_e, gem_e, coin_e, live_e));
                        Creater_F.GetComponent<Creater>().speed = 0;
                        end_game = true;
                        

                    }
                    else
                {
                        // "once" is 1 right after a respawn, so any further ground contact before
                        // the next jump tile is ignored.
                        if (PlayerPrefs.GetInt("once") == 0) {
                            if (live_used > 0) {
                                lose_status = "ground";
                                MainCamera.GetComponent<maincamera>().shake();
                                GetComponent<SphereCollider>().enabled = false;
                                Destroy(GameObject.Find("Check"));
                                Lerp_F.GetComponent<lerp_counter>().co(Coin_counter, "end_coin");
                                Lerp_F.GetComponent<lerp_counter>().co(gem_counter, "end_gem");
                                Lerp_F.GetComponent<lerp_counter>().co(score, "end_score");
                                int score_e = Beta.encode(high_score);
                                int coin_e = PlayerPrefs.GetInt("code13");
                                int gem_e = PlayerPrefs.GetInt("code14");
                                int live_e = PlayerPrefs.GetInt("code15");
                                StartCoroutine(Item_F.GetComponent<Items>().Update_data(score_e, gem_e, coin_e, live_e));
                                Server_F.GetComponent<new_comp>().endGame();
                                Creater_F.GetComponent<Creater>().speed = 0;
                                end_game = true;
                            }
                            else if (live_used == 0)
                            {
                                lose_status = "ground";
                                // Respawn 14 units above and 6 units before the current target
                                // tile, so Update drops it onto that tile again.
                                transform.position = new Vector3(tiles[tiles_counter].transform.position.x, tiles[tiles_counter].transform.position.y + 14, tiles[tiles_counter].transform.position.z - 6);
                                heart.SetBool("heart",true);
                                // The gem and coin pickups use +1 in the third and second slots;
                                // here the fourth slot gets -1 as the life is spent.
                                FindObjectOfType<Items>().add_item(0, 0, 0, -1, true);

                                // Note the argument order is score, gem, coin, live, while the
                                // keys read are "code13" into coins and "code14" into gems.
                                int score_ = Beta.encode(high_score);
                                int c_, live_, gem_;
                                c_ = PlayerPrefs.GetInt("code13");
                                gem_ = PlayerPrefs.GetInt("code14");
                                live_ = PlayerPrefs.GetInt("code15");
                                StartCoroutine(Item_F.GetComponent<Items>().Update_data(score_, gem_, c_, live_));
                                live_used = 1;
                                // Blocks repeat ground handling until a jump tile sets "once" back
                                // to 0.
                                PlayerPrefs.SetInt("once", 1);
                            }
                        }

                    }
                break;
                    // Offline has no lives: the first fall saves the encoded best with the stored
                    // counts and stops the run.
                    case "offline":
                        lose_status = "ground";
                        MainCamera.GetComponent<maincamera>().shake();
                        End_Animation.SetBool("off_win", true);
                        Lerp_F.GetComponent<lerp_counter>().co(Coin_counter, "end_coin");
                        Lerp_F.GetComponent<lerp_counter>().co(gem_counter, "end_gem");
                        Lerp_F.GetComponent<lerp_counter>().co(score, "end_score");
                        int score_c = Beta.encode(high_score);
                        int c_c, live_c, gem_c;
                        c_c = PlayerPrefs.GetInt("code13");
                        gem_c = PlayerPrefs.GetInt("code14");
                        live_c = PlayerPrefs.GetInt("code15");


                        StartCoroutine(Item_F.GetComponent<Items>().Update_data(score_c, gem_c, c_c, live_c));
                        Creater_F.GetComponent<Creater>().speed = 0;
                        end_game = true;
                        GetComponent<SphereCollider>().enabled = false;
                        break;
            }
            
		}
		// Plays each child ParticleSystem of Particle_s, then adds one gem to the stored count and
		// the run counter.
		if (other.transform.tag == "gem") {
            foreach (Transform item in Particle_s)
                item.GetComponent<ParticleSystem>().Play();
                GameObject.FindWithTag ("gem").GetComponent<Animator> ().SetBool ("gem", true);
				GameObject.FindWithTag("gem_text").GetComponent<Animator> ().SetBool ("gem_text", true);
			StartCoroutine(end_anim_score());
			Item_F.GetComponent<Items>().add_item(0, 0, 1, 0,false);
			gem_counter++;
			Destroy (other.gameObject);
		}
		// Adds one coin through the second slot of add_item and removes the coin object.
		if (other.transform.tag == "Coin") {
				Coin_counter++;
				GameObject.FindWithTag ("coinadd").GetComponent<Animator> ().SetBool ("coinadd", true);
				Item_F.GetComponent<Items> ().add_item (0, 1, 0, 0,false);
				Destroy (other.gameObject);
			}
		// Ignored while an auto pickup is already active; the counter at the end of this method
		// turns it off.
		if (other.transform.tag == "auto") {
            if (item_auto != "auto")
            {
                item_auto = "auto";
                add_show_item("auto", item_list[4]);
                auto_jump = true;
                Destroy(other.gameObject);
            }

			}

        // Online with a life and auto_jump on, nothing happens here and the bomb stays. Offline
        // skips J_FUN_CHECK and lets End_bomb finish the run.
        if (other.transform.tag=="bomb")
        {
            switch (PlayerPrefs.GetString("Game_Mode"))
            {

                case "online":
                    if (check_live())
                    {
                        
                            if (!auto_jump)
                            {
                                if (live_used > 0)
                                {
                                    MainCamera.GetComponent<maincamera>().shake();
                                    vibrator.GetComponent<vibrate>().CreateOneShot(2000);
                                    add_show_item("bomb", item_list[1]);
                                    // The explosion is placed 10 units before the bomb along z.
                                    Vector3 bombVector = new Vector3(other.transform.position.x, other.transform.position.y, other.transform.position.z - 10f);
                                    Instantiate(Bomb_prefab, bombVector, Quaternion.identity);

                                    Destroy(other.gameObject);
                                    // Clearing ball freezes Update, so the ball stops following
                                    // tiles while End_bomb plays out.
                                    Creater_F.GetComponent<Creater>().ball = false;
                                    J_FUN_CHECK("bomb");
                                    StartCoroutine(End_bomb());
                                }


                                else if (live_used == 0)
                                {
                                    heart.SetBool("heart", true);
                                    FindObjectOfType<Items>().add_item(0, 0, 0, -1, true);

                                    int score_ = Beta.encode(high_score);
                                    int c_, live_, gem_;
                                    c_ = PlayerPrefs.GetInt("code13");
                                    gem_ = PlayerPrefs.GetInt("code14");
                                    live_ = PlayerPrefs.GetInt("code15");
                                    StartCoroutine(Item_F.GetComponent<Items>().Update_data(score_, gem_, c_, live_));

                                    Vector3 bombVector = new Vector3(other.transform.position.x, other.transform.position.y, other.transform.position.z - 10f);
                                    Instantiate(Bomb_prefab, bombVector, Quaternion.identity);
                                    // The first hit spends the life and the match goes on, as on a fall.
                                    live_used = 1;
                                }



                            }

                    }
                    else
                    {
                        lose_status = "bomb";
                        MainCamera.GetComponent<maincamera>().shake();
                        vibrator.GetComponent<vibrate>().CreateOneShot(2000);
                        add_show_item("bomb", item_list[1]);
                        Vector3 bombVector = new Vector3(other.transform.position.x, other.transform.position.y, other.transform.position.z - 10f);
                        Instantiate(Bomb_prefab, bombVector, Quaternion.identity);

                        Destroy(other.gameObject);
                        Creater_F.GetComponent<Creater>().ball = false;
                        J_FUN_CHECK("bomb");
                        StartCoroutine(End_bomb());
                    }

                    break;

                case "offline":
                    MainCamera.GetComponent<maincamera>().shake();
                    vibrator.GetComponent<vibrate>().CreateOneShot(2000);
                    add_show_item("bomb", item_list[1]);
                    Vector3 bombVector_ = new Vector3(other.transform.position.x, other.transform.position.y, other.transform.position.z - 10f);
                    Instantiate(Bomb_prefab, bombVector_, Quaternion.identity);

                    Destroy(other.gameObject);
                    Creater_F.GetComponent<Creater>().ball = false;

                    StartCoroutine(End_bomb());
                    break;

            }

		}

		// Doubles points for 10 scaled seconds; a second X2 during that time is ignored.
		if (other.transform.tag == "X2") {
            if(item_x2 != "X2")
            {
                item_x2 = "X2";
                X2_V = 2;
                add_show_item("X2", item_list[0]);
                Destroy(other.gameObject);
                StartCoroutine(End_X2());
            }
			
		}

		// Lets jump landings clear "fail" tiles for 20 scaled seconds.
		if (other.transform.tag == "desred") {

            if(item_desred !="desred")
            {
                item_desred = "desred";
                add_show_item("desred", item_list[2]);
                desred = true;
                Destroy(other.gameObject);
                StartCoroutine(End_desred());
                
            }
			
		}
        // Raises force for half a scaled second: Jump speed rises from sqrt(20*10*9.81)*0.5, about
        // 22.1, to sqrt(20*25*9.81)*0.5, about 35.0.
        if (other.transform.tag == "full")
        {

            if (item_full != "full")
            {
                item_full = "full";
                add_show_item("full", item_list[3]);
                force = 25;
                Destroy(other.gameObject);
                StartCoroutine(End_full());
            }
            


        }
        // Counts tiles passed under auto-jump. For the first nine it shows the auto marker on the
        // next tile, found by its name plus one; on the tenth it hides the marker and ends
        // auto-jump. Tile names must parse as integers or Convert.ToInt32 throws.
        if (other.transform.tag == "plan2"&& auto_jump)
        {
            auto_count++;
            if (auto_count<10)
            {
                GameObject.Find(((Convert.ToInt32(other.name)+1))+"/plan_3d/Canvas/auto").GetComponent<RectTransform>().localScale= new Vector3(0.078f, 0.1f, 0.1f);

            }
            else
            {
                auto_count = 0;
                auto_jump = false;
                hide_item("auto");
                item_auto ="";
                GameObject.Find((Convert.ToInt32(other.name)+1).ToString()+"/plan_3d/Canvas/auto").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
            }
            
        }
	}
    /// <summary>
    /// Same shutdown as END_GAME, but reports to Server_Competition instead of new_comp.
    /// </summary>
    public void check_online()
    {

            Server_F.GetComponent<Server_Competition>().End();

            GetComponent<SphereCollider>().enabled = false;
            Destroy(GameObject.Find("Check"));
            Lerp_F.GetComponent<lerp_counter>().co(Coin_counter, "end_coin");
            Lerp_F.GetComponent<lerp_counter>().co(gem_counter, "end_gem");
            Lerp_F.GetComponent<lerp_counter>().co(score, "end_score");
            Item_F.GetComponent<Items>().add_item(0, 0, 0, 0, true);
            Creater_F.GetComponent<Creater>().speed = 0;
            end_game = true;
        
    }
    /// <summary>
    /// Reloads the current scene and restores the 1.2 time scale.
    /// </summary>
    public void Reload_game()
    {
        Application.LoadLevel(Application.loadedLevel);
        Time.timeScale = 1.2f;
    }
	public void Menu()
	{
		Application.LoadLevel ("mainmenu");
	}

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Steers with the first touch only. Inside x -13 to 13 the ball moves by the touch delta times
    /// "Intensity_Move"; outside, each moved frame nudges it 0.1 back toward the centre, so x 13.05
    /// returns to 12.95.
    /// </summary>
    void touch_move()
    {
        if(!auto_jump)
        if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            touchDeltaPosition = Input.GetTouch(0).deltaPosition ;

            if (transform.position.x <= 13 && transform.position.x >= -13)
            {
                transform.Translate(touchDeltaPosition.x * PlayerPrefs.GetFloat("Intensity_Move"), 0, 0);
            }
            else
            {

                if (transform.position.x < 0)
                    transform.Translate(0.1f, 0, 0);

                else if (transform.position.x > 0)
                    transform.Translate(-0.1f, 0, 0);


            }
        }            

    }

    /// <summary>
    /// Mouse version of touch_move with the same bounds, using the "Mouse X" axis while the left
    /// button is held.
    /// </summary>
    public void move()
	{
		if (Input.GetMouseButton (0))

            if (!auto_jump)
            {
           

			float horizontal = Input.GetAxis ("Mouse X") ;
				   
			if (transform.position.x <= 13 && transform.position.x >= -13) {
                    transform.Translate(horizontal,0, 0);
                } else {

				if (transform.position.x < 0)
                    transform.Translate(0.1f, 0, 0);

                else if (transform.position.x > 0)
                    transform.Translate(-0.1f, 0, 0);
                   
            }
                }

        
    }
	public void jump_live()
	{
	}
	/// <summary>
	/// Needs "liveQuestiion" to be exactly "True" and the decoded "code15" count to be above zero;
	/// anything else counts as no life.
	/// </summary>
	public bool check_live(){
        if (PlayerPrefs.GetString("liveQuestiion") == "True")
        {

            var c_l = Beta.decode(PlayerPrefs.GetInt("code15"));
            if (c_l > 0)
                return true;
            else
                return false;
        }
        else
            return false;
	}
	/// <summary>
	/// Picks the "fail" tile farthest from the ball, among those more than 3 units away, and blows
	/// it up: with fails at 2, 5 and 8 units, the one at 8 goes.
	/// </summary>
	public void desred_FUN(){
        if (desred)
        {
            items = GameObject.FindGameObjectsWithTag("fail");
            curDist = 3f;
            foreach (GameObject item1 in items)
            {
                float dist1 = Vector3.Distance(transform.position, item1.transform.position);
                if (dist1 > curDist)
                {
                    curDist = dist1;
                    itemToDestroy = item1;
                }
            }
            if (itemToDestroy != null)
            {
                Instantiate(Bomb_prefab, itemToDestroy.transform.position, Quaternion.identity);
                Destroy(itemToDestroy);
            }
        }


	}

    /// <summary>
    /// Waits 10 scaled seconds, then removes the multiplier and its icon and clears item_x2 so
    /// another X2 can be taken.
    /// </summary>
    IEnumerator End_X2() {
        yield  return new WaitForSeconds(10);
        X2_V = 1;
        hide_item("X2");
        item_x2 = "";
    }

    /// <summary>
    /// After 20 scaled seconds, stops clearing fail tiles and allows another desred pickup.
    /// </summary>
    IEnumerator End_desred()
    {
        yield return new WaitForSeconds(20);
        hide_item("desred");
        item_desred = "";
        desred = false;
    }
    /// <summary>
    /// After half a scaled second, restores force to 10 and allows another full pickup.
    /// </summary>
    IEnumerator End_full()
    {
        yield return new WaitForSeconds(0.5f);
        hide_item("full");
        item_full = "";
        force = 10;
    }
    /// <summary>
    /// Shows the counters and destruction animation, removes the smoke child and slows the
    /// generator to a fifth, then waits 3 scaled seconds before finishing the run for the current
    /// mode.
    /// </summary>
    IEnumerator End_bomb() {
        Lerp_F.GetComponent<lerp_counter>().co(Coin_counter, "end_coin");
        Lerp_F.GetComponent<lerp_counter>().co(gem_counter, "end_gem");
        Lerp_F.GetComponent<lerp_counter>().co(score, "end_score");
        endd.SetBool("destroy", true);
        Destroy(transform.Find("ParticlesSmoke").gameObject);
        Creater_F.GetComponent<Creater>().speed = Creater_F.GetComponent<Creater>().speed / 5;
        GetComponent<SphereCollider>().enabled = false;
        yield return new WaitForSeconds(3);
        end_game = true;


        switch (PlayerPrefs.GetString("Game_Mode"))
                {
                    case "online":
                    lose_status = "bomb";
                    Lerp_F.GetComponent<lerp_counter>().co(Coin_counter, "end_coin");
                    Lerp_F.GetComponent<lerp_counter>().co(gem_counter, "end_gem");
                    Lerp_F.GetComponent<lerp_counter>().co(score, "end_score");
                    Creater_F.GetComponent<Creater>().speed = 0;
                    end_game = true;
                    GetComponent<SphereCollider>().enabled = false;
                    Server_F.GetComponent<Server_Competition>().End();
                    Destroy(GameObject.Find("Check"));

                    break;
                    case "offline":
                    End_Animation.SetBool("off_win", true);
                    Lerp_F.GetComponent<lerp_counter>().co(Coin_counter, "end_coin");
                    Lerp_F.GetComponent<lerp_counter>().co(gem_counter, "end_gem");
                    Lerp_F.GetComponent<lerp_counter>().co(score, "end_score");
                    // Offline saves the encoded best with the stored counts, in the same score,
                    // gem, coin, live order as the ground branch.
                    int score_e = Beta.encode(high_score);
                    int coin_e = PlayerPrefs.GetInt("code13");
                    int gem_e = PlayerPrefs.GetInt("code14");
                    int live_e = PlayerPrefs.GetInt("code15");
                    StartCoroutine(Item_F.GetComponent<Items>().Update_data(score_e, gem_e, coin_e, live_e));
                    Creater_F.GetComponent<Creater>().speed = 0;
                    end_game = true;
                    GetComponent<SphereCollider>().enabled = false;
                        break;
                }

        
    }

    /// <summary>
    /// After one scaled second, clears every score, gem and coin animation flag at once, whatever
    /// branch set it.
    /// </summary>
    IEnumerator end_anim_score()
    {
        yield return new WaitForSeconds(1f);
        GameObject.FindWithTag("text_info").GetComponent<Animator>().SetBool("text_info",false);
        GameObject.FindWithTag("par").GetComponent<Animator>().SetBool("par", false);
        GameObject.FindWithTag("gem_text").GetComponent<Animator>().SetBool("gem_text",false);
        GameObject.FindWithTag("score").GetComponent<Animator>().SetBool("add",false);
        GameObject.FindWithTag("add_text").GetComponent<Animator>().SetBool("add_text",false);
        GameObject.FindWithTag("add_text").GetComponent<Animator>().SetBool("add_text",false);
        GameObject.FindWithTag("gem").GetComponent<Animator>().SetBool("gem",false);
        GameObject.FindWithTag("coinadd").GetComponent<Animator>().SetBool("coinadd", false);

    }

    /// <summary>
    /// Launch speed is sqrt(20*force*g)*0.5 straight up; the whole velocity is replaced, so any x
    /// or z motion is dropped.
    /// </summary>
    void Jump ()
	{

		float g = Physics.gravity.magnitude;
		float v = Mathf.Sqrt (20 * force * g);

		GetComponent<Rigidbody> ().velocity = new Vector3 (0, v * 0.5f , 0);
	}

	/// <summary>
	/// Pushes the ball down, then advances tiles_counter to the next tile and tells new_comp a tile
	/// was passed.
	/// </summary>
	void down()
	{
		float g = Physics.gravity.magnitude;
		float v = Mathf.Sqrt (power_down * force * g);
		GetComponent<Rigidbody> ().velocity = new Vector3 (0, -(v * 0.5f) , 0);
        tiles_counter++;
        new_com.GetComponent<new_comp>().send_tiles();
    }



 
}
