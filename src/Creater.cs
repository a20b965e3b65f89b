/*
 * Spawns an endless row of tiles on a timer while the spawner moves forward, and schedules
 * pickups, failing tiles and bombs by tile number. creater_fun runs every 0.8 seconds. It places a
 * tile in a random lane, increments name_number, and calls Run_Item_creater, which looks up the
 * parallel lists creater_count and creater_name for an item due on that number and has Create_Item
 * build it next to the new tile g. Every tenth tile in move_ball's list becomes a moving tile that
 * FixedUpdate keeps aligned with move_obj on x, and the other tiles schedule future items.
 */
using System.Collections.Generic;
using UnityEngine;


public class Creater : MonoBehaviour
{
    [Header("List")]
    public Transform[] Plane;
    /// <summary>
    /// Parallel to creater_name: entry i means "spawn creater_name[i] when tile number
    /// creater_count[i] is placed", so every add and remove touches both lists at the same index.
    /// </summary>
    public List<int> creater_count;
    public List<string> creater_name;
    public int[] Rn;
    /// <summary>
    /// Filled in Start with the children of the "Creater" object tagged "plc"; an index into this
    /// list is a lane.
    /// </summary>
    public  List<Transform> places;
    public List<Transform> tiles_p;
    [Header("Transform")]
    public Transform moved;
    public Transform Gem;
    public Transform auto;
    public Transform X2_per;
    public Transform Destroy_red;
    public Transform full_jump;
    public Transform Bomb;
    public Transform move_obj;
    public MonoBehaviour move_b;
    public MonoBehaviour Coin_c;
    [Header("bool")]
    
    bool _once;
    private bool move_bool;
    /// <summary>
    /// Count of tiles placed so far; it is incremented before the schedule lookup and also becomes
    /// each tile's name.
    /// </summary>
    public int name_number;
    [Header("float")]
    public float speed = 0.5f;
    [Header("int")]
    int temp;
    int rnd_place;
    /// <summary>
    /// The tile placed last; Create_Item positions pickups and picks the other lane relative to it.
    /// </summary>
    public Transform g;
    public UnityEngine.UI.Text T_h;
    public bool ball = true;
    PNumberTString con = new PNumberTString();

    // Start is called before the first frame update
    void Start()
    {
        Transform par_p = GameObject.Find("Creater").GetComponent<Transform>();
        foreach (Transform child in par_p)
            if (child.transform.tag == "plc")
                places.Add(child);
        
        // Started only after places is filled, since creater_fun indexes into it.
        late_start();
    }
    void FixedUpdate()
    {
        // Moves this object forward along its own z axis by speed every physics step.
        transform.Translate(0, 0, speed);
        if (moved != null)
            moved.transform.localPosition = new Vector3(move_obj.transform.position.x, moved.transform.position.y, moved.transform.position.z);
    }
    public void late_start()
    {
        // The first call comes after speed seconds and then one every 0.8 seconds of scaled time,
        // so raising Time.timeScale also spawns tiles faster.
        InvokeRepeating("creater_fun", speed, 0.8f);
    }
    /// <summary>
    /// Builds the item named Name around the tile g just placed; a name with no case does nothing.
    /// </summary>
    public void Create_Item(string Name)
    {
        switch (Name)
        {
            case "auto":

                if (!move_b.GetComponent<move_ball>().auto_jump)
                {
                    // Random.Range with ints excludes the upper bound, so the pickup lands -3 to
                    // +2 units from the tile's x; auto, x2 and desred sit 1, 2 and 3 units up.
                    Vector3 temps = new Vector3(g.transform.position.x + Random.Range(-3, 3), g.transform.position.y + 1, g.transform.position.z);
                    Instantiate(auto, temps, Quaternion.identity);
                }
                break;
            case "x2":

                Vector3 tempx2 = new Vector3(g.transform.position.x + Random.Range(-3, 3), g.transform.position.y + 2, g.transform.position.z);
                    Instantiate(X2_per, tempx2, Quaternion.identity);
        
                break;
            case "desred":
               
                    Vector3 tempdesred = new Vector3(g.transform.position.x + Random.Range(-3, 3), g.transform.position.y + 3, g.transform.position.z);
                    Instantiate(Destroy_red, tempdesred, Quaternion.identity);

                break;
            case "gem":
                    Vector3 tempgem = new Vector3(g.transform.position.x, g.transform.position.y + 3, g.transform.position.z);
                    Instantiate(Gem, tempgem, Quaternion.identity);
                break;
            case "fail":
             
                int efect = PlayerPrefs.GetInt("effect");
                int fail_lane = 0;
                // Moves the failing tile off the current lane: lane 0 or 2 gives lane 1, lane 1
                // gives lane 0, and any other lane keeps 0.
                switch (rnd_place)
                {
                    case 0:
                        fail_lane = 1;
                        break;
                    case 1:
                        fail_lane = 0;
                        break;
                    case 2:
                        fail_lane = 1;
                        break;

                }
                if (efect == 2)
                {
                    Transform tile = Instantiate(Plane[3], places[fail_lane].transform.position, Quaternion.identity);
                    tile.name = "fail";
                }
                else
                {
                    Transform tile = Instantiate(Plane[1], places[fail_lane].transform.position, Quaternion.identity);
                    tile.name = "fail";
                }
                break;
            case "bomb":
                int bomb_lane = 0;
                // Same lane choice as for "fail".
                switch (rnd_place)
                {
                    case 0:
                        bomb_lane = 1;
                        break;
                    case 1:
                        bomb_lane = 0;
                        break;
                    case 2:
                        bomb_lane = 1;
                        break;

                }
                // The bomb sits on an ordinary tile named "bomb", and the Bomb prefab is spawned
                // at that tile's position.
                Transform obj = Instantiate(Plane[0], places[bomb_lane].transform.position, Quaternion.identity);
                obj.name = "bomb";
                int effect = PlayerPrefs.GetInt("effect");
                if (effect == 2)
                {
                    // With effect 2 the ordinary Plane[0] tile is still used, but three of its
                    // children are hidden before the bomb is placed on it.
                    obj.Find("plan_3d/collision_place").gameObject.SetActive(false);
                    obj.Find("plan_3d/sq").gameObject.SetActive(false);
                    obj.Find("plan_3d/Rock_02").gameObject.SetActive(false);
                }
                Instantiate(Bomb, obj.position, Quaternion.identity);
                break;

            default:
                break;
        }
    }


    /// <summary>
    /// Called by creater_fun right after name_number is incremented, so it acts on the tile just
    /// placed.
    /// </summary>
    public void Run_Item_creater()
    {
        // Only the first entry matching this tile number is run; the other items scheduled for the
        // same number are dropped, so that they do not block their kind for the rest of the run.
        int index =creater_count.IndexOf(name_number);
        if(index != -1)
        {
            switch (creater_name[index])
            {
                case "auto":
                    Create_Item("auto");
                    creater_name.RemoveAt(index);
                    creater_count.RemoveAt(index);
                    break;
                case "desred":
                    Create_Item("desred");
                    creater_name.RemoveAt(index);
                    creater_count.RemoveAt(index);
                    break;
                case "x2":
                    Create_Item("x2");
                    creater_name.RemoveAt(index);
                    creater_count.RemoveAt(index);
                    break;
                case "gem":
                    Create_Item("gem");
                    creater_name.RemoveAt(index);
                    creater_count.RemoveAt(index);
                    break;
                case "fail":
                    Create_Item("fail");
                    creater_name.RemoveAt(index);
                    creater_count.RemoveAt(index);
                   
                    break;
                case "bomb":
                    Create_Item("bomb");
                    creater_name.RemoveAt(index);
                    creater_count.RemoveAt(index);
                    break;
            }
            // Walks backwards so RemoveAt does not shift entries not yet checked; this also clears
            // an entry at index whose kind matched no case.
            for (int i = creater_count.Count - 1; i >= 0; i--)
                if (creater_count[i] == name_number)
                {
                    creater_name.RemoveAt(i);
                    creater_count.RemoveAt(i);
                }

        }
    }
    public void creater_fun()
        {
        if (ball)
        {
            _once = false;
            if (!_once)
            {
                if (!move_b.GetComponent<move_ball>().end_game)
                {
                    // Random.Range with ints returns 0 to places.Count - 1, so any lane can be
                    // picked.
                    rnd_place = Random.Range(0, places.Count);

                    int effect = PlayerPrefs.GetInt("effect");
                    if (effect == 2)
                    {
                        g = Instantiate(Plane[2], places[rnd_place].transform.position, Quaternion.identity);
                    }
                    else
                    {
                        g = Instantiate(Plane[0], places[rnd_place].transform.position, Quaternion.identity);
                    }
                    // Incremented before the lookup, so the first tile is number 1 and
                    // Run_Item_creater sees this tile's number.
                    name_number++;
                    Run_Item_creater();
                    g.transform.name = name_number.ToString();
                    Coin_c.GetComponent<CoinCreater>().CreateCoin(places[rnd_place].transform.position);
                    move_b.GetComponent<move_ball>().tiles.Add(g);


                    // Counts the tiles list, not name_number. From ten tiles on, a multiple of ten
                    // makes the new tile a moving one, and any other count schedules items.
                    if (move_b.GetComponent<move_ball>().tiles.Count >= 10)
                    {
                        if (move_b.GetComponent<move_ball>().tiles.Count % 10 == 0)
                        {
                            if (!move_b.GetComponent<move_ball>().auto_jump)
                            {
                                move_bool = true;
                                // At exactly 2 neither branch runs, so the time scale stays at 2.
                                if (Time.timeScale > 2)
                                {
                                    Time.timeScale += 0.007f;
                                }
                                else if (Time.timeScale < 2)
                                {
                                    Time.timeScale += 0.02f;
                                }
                                move_b.GetComponent<move_ball>().power_down += 5;
                                moved = g;


                                switch (Random.Range(0, 3))
                                {
                                    case 0:
                                        move_obj.GetComponent<Animator>().SetBool("moved_1", true);

                                        break;
                                    case 1:
                                        move_obj.GetComponent<Animator>().SetBool("moved_2", true);

                                        break;
                                    case 2:
                                        move_obj.GetComponent<Animator>().SetBool("moved_3", true);
                                        break;
                                }
                            }
                        }
                        else
                        {

                            // Each offset is 0 to 5; e.g. on tile 35 "auto" is due at 85 to 90,
                            // "desred" at 95 to 100, "x2" at 105 to 110 and "gem" at 205 to 210,
                            // and a kind is scheduled only when none of it is pending.
                            int auto_offset = Random.Range(0, 6);
                            if (!FindObjectOfType<move_ball>().auto_jump)
                            {
                                if(!creater_name.Contains("auto"))
                                {
                                    creater_count.Add(name_number + 50 + auto_offset);
                                    creater_name.Add("auto");
                                }
                                
                            }
                            int x2_offset = Random.Range(0, 6);
                            if(!creater_name.Contains("x2"))
                            {
                                creater_count.Add(name_number + 70 + x2_offset);
                                creater_name.Add("x2");
                            }
                            int desred_offset = Random.Range(0, 6);
                            if(!creater_name.Contains("desred"))
                            {
                                creater_count.Add(name_number + 60 + desred_offset);
                                creater_name.Add("desred");
                            }
                            int gem_offset = Random.Range(0, 6);
                            if(!creater_name.Contains("gem"))
                            {
                                creater_count.Add(name_number + 170 + gem_offset);
                                creater_name.Add("gem");
                            }
                            
                        }
                    }
                    int rndfail = Random.Range(0, 5);
                    int fail_count = 0;
                    for (int i = 0; i < creater_name.Count; i++)
                    {
                        if(creater_name[i] == "fail")
                        {
                            fail_count++;
                        }
                    }
                    // At most five failing tiles are pending at once. Each one goes 8 to 12 tiles
                    // ahead, skipping tenth numbers and numbers that already hold any item; e.g.
                    // tile 30 with rndfail 2 gives 40, so nothing is added.
                    if (fail_count < 5)
                    {
                        int fail_number = name_number + 8 + rndfail;
                        if (fail_number % 10 != 0)
                        {
                            if (!creater_count.Contains(fail_number))
                            {
                                creater_count.Add(fail_number);
                                creater_name.Add("fail");
                            }
                        }
                    }
                // Bomb targets 10 to 12 tiles ahead, moving 2 past a failing tile on the same
                // number; after each move the scan starts again, so it never lands on a failing tile.
                int rndplace_bomb = Random.Range(0, 3);
                if(!creater_name.Contains("bomb")){
                    int bomb_number = name_number + 10 + rndplace_bomb;
                    for (int i = 0; i < creater_count.Count; i++)
                    {
                        if (creater_name[i] == "fail")
                        {
                            if(creater_count[i] == bomb_number)
                            {
                                bomb_number = bomb_number + 2;
                                i = -1;
                            }
                        }
                    }
                    // A tenth tile is the moving one, so the bomb is pushed one further (e.g. 40
                    // becomes 41), then two at a time past any entry already there.
                    if(bomb_number % 10 == 0)
                    {
                        
                        bomb_number += 1;
                        while (creater_count.Contains(bomb_number)) bomb_number += 2;
                    }
                    creater_count.Add(bomb_number);
                    creater_name.Add("bomb");
                }
                _once = true;
                }
            }
        }
    }
}
