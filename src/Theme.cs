/*
 * Cycles the menu's visual theme. Start shows theme 0, and from then on change_theme picks one of
 * four themes at random every 10 seconds. Each pick swaps the background sprite, sets exactly one
 * animator bool true and stores the index in color_num. Update reads color_num every frame and
 * paints each object tagged "color" with that theme's color, on both _Color and _EmissionColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class Theme : MonoBehaviour
{
    public Sprite[] scene_texture;
    public Animator anim;
    public Image background;
    public GameObject[] arrayGo;

    public Material tiles;
    public Renderer line, grnd;
    public Shader Blend;
    private int color_num;
    Renderer Rend;

    void Start()
    {
        Application.targetFrameRate = 120;
        background.sprite = scene_texture[0];
        anim.SetBool("basket", true);
        anim.SetBool("football", false);
        anim.SetBool("vollyball", false);
        anim.SetBool("footsal", false);
        // The first change comes after 10 seconds, then one every 10 seconds; a pick can repeat
        // the current theme.
        InvokeRepeating("change_theme", 10.0f, 10.0f);
    }

    void Update()
    {
        // The tagged objects are looked up again every frame, so objects spawned later also get
        // the current color. Reading .material gives each renderer its own material instance.
        arrayGo = GameObject.FindGameObjectsWithTag("color");
        for (int i = 0; i < arrayGo.Length; i++)
        {
            switch(color_num)
            {
                case 0:
                    arrayGo[i].GetComponent<Renderer>().material.SetColor("_Color", new Color32(110, 0, 230, 255));
                    arrayGo[i].GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color32(110, 0, 230, 255));
                    break;
                case 1:
                    arrayGo[i].GetComponent<Renderer>().material.SetColor("_Color", new Color32(84, 158, 51, 255));
                    arrayGo[i].GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color32(84, 158, 51, 255));
                    break;
                case 2:
                    arrayGo[i].GetComponent<Renderer>().material.SetColor("_Color", new Color32(208, 101, 18, 255));
                    arrayGo[i].GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color32(208, 101, 18, 255));
                    break;
                case 3:
                    arrayGo[i].GetComponent<Renderer>().material.SetColor("_Color", new Color32(53, 146, 249, 255));
                    arrayGo[i].GetComponent<Renderer>().material.SetColor("_EmissionColor", new Color32(53, 146, 249, 255));
                    break;
            }
     
        }
    }

    public void change_theme()
    {
        // With int arguments the maximum is excluded, so value is 0 to 3, one per case.
        // scene_texture therefore needs four sprites.
        int value = UnityEngine.Random.Range(0, 4);

        switch(value)
        {
            case 0:
                color_num = 0;
                background.sprite = scene_texture[0];
                anim.SetBool("basket", true);
                anim.SetBool("football", false);
                anim.SetBool("vollyball", false);
                anim.SetBool("footsal", false);
                break;
            case 1:
                color_num = 1;
                background.sprite = scene_texture[1];
                anim.SetBool("basket", false);
                anim.SetBool("football", true);
                anim.SetBool("vollyball", false);
                anim.SetBool("footsal", false);
                break;
            case 2:
                color_num = 2;
                background.sprite = scene_texture[2];
                anim.SetBool("basket", false);
                anim.SetBool("football", false);
                anim.SetBool("vollyball", true);
                anim.SetBool("footsal", false);
                break;
            case 3:
                color_num = 3;
                background.sprite = scene_texture[3];
                anim.SetBool("basket", false);
                anim.SetBool("football", false);
                anim.SetBool("vollyball", false);
                anim.SetBool("footsal", true);
                break;
        }
    }

}
