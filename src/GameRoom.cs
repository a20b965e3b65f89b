/*
 * Drives the game room screen. A horizontal swipe of the first touch, checked every frame, flips
 * an Animator bool between two pages and swaps the two tab labels to match. The live-question
 * toggle is saved to and restored from PlayerPrefs as "True" or "False", and competition info is
 * also read from PlayerPrefs. Gift amounts from All_data fill three fixed labels, then one
 * instantiated row per remaining gift.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UPersian.Components;

public class GameRoom : MonoBehaviour
{
    //Public
    public GameObject Content;
    public GameObject Prefab;
    public Text[] txt;
    public Text competition_info;
    public Animator pages;
    public List<Text> Gifts = new List<Text>();
    public bool debugWithArrowKeys = true;
    public Toggle live_quest;
    [SerializeField]
  
    private RtlText upText;
    /// <summary>
    /// A swipe must end within one second and cover at least 0.1 screen widths, which is 108 px on
    /// a screen 1080 pixels wide.
    /// </summary>
    public const float MAX_SWIPE_TIME = 1.0f;
    public const float MIN_SWIPE_DISTANCE = 0.1f;
    private Vector2 startPos;
    private float startTime;

    public void Start()
    {
        // Only the exact strings written by bool.ToString in live_question are recognised. A
        // missing key returns an empty string and leaves the toggle as it was set in the scene.
        switch (PlayerPrefs.GetString("liveQuestiion"))
        {
            case "True":
                live_quest.isOn = true;
                break;

            case "False":
                live_quest.isOn = false;
                break;

            default:
                break;
        }
    }
    private void Update()
    {
        swipe();


    }//private void Update

    public void swipe()
    {
        if (Input.touches.Length > 0)
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                // Both axes are divided by Screen.width, so horizontal and vertical distance share
                // one unit when compared against MIN_SWIPE_DISTANCE.
                startPos = new Vector2(t.position.x / Screen.width, t.position.y / Screen.width);
                startTime = Time.time;
            }
            if (t.phase == TouchPhase.Ended)
            {
                if (Time.time - startTime > MAX_SWIPE_TIME) // press too long
                    return;

                Vector2 endPos = new Vector2(t.position.x / Screen.width, t.position.y / Screen.width);
                Vector2 swipe = new Vector2(endPos.x - startPos.x, endPos.y - startPos.y);
                if (swipe.magnitude < MIN_SWIPE_DISTANCE) // too short swipe
                    return;


                // Only mostly-horizontal swipes act; when vertical movement is equal or larger the
                // swipe is ignored.
                if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
                { // Horizontal swipe
                    if (swipe.x > 0)
                        right();
                    else
                        left();
                }
            }
        }
    }
    public void live_question()
    {
        PlayerPrefs.SetString("liveQuestiion", live_quest.isOn.ToString());
    }
    public void info_fun()
    {
        competition_info.text = PlayerPrefs.GetString("info_about_com");
    }

    public void left()
    {
        pages.SetBool("GameRoom", false);
        txt[0].text = "جوایز";
        txt[1].text = "اطلاعات";
    }
    public void right()
    { 
        pages.SetBool("GameRoom", true);
        txt[0].text = "اطلاعات";
        txt[1].text = "جوایز";
    }

    public void Show_Gift_Detail()
    { 
        for (int i =0; i< FindObjectOfType<All_data>().Gifts.Count ; i++)
        {
            // for static part
            if (i <= 2)
            {

                Gifts[i].text = FindObjectOfType<All_data>().Gifts[i];

            }

            else 
            {
                //prefab
                GameObject Prefab_Check = Instantiate(Prefab, Content.transform.position, Quaternion.identity);
                Prefab_Check.transform.SetParent(Content.transform, false);


                // Rows show a one-based rank, so the fourth gift (i = 3) is labelled 4.
                Prefab_Check.transform.Find("count").GetComponent<Text>().text = (i + 1).ToString();
                Prefab_Check.transform.Find("price").GetComponent<Text>().text = FindObjectOfType<All_data>().Gifts[i];
 
            }




        }//for
    }//public void Show_Gift_Detail

    
}
