/*
 * Drives an Animator by bool parameters so only the last opened name stays true, and starts an API
 * ticket coroutine.
 */
using UnityEngine;

public class Menu_Animation : MonoBehaviour
{
    public string Animation_Name = "Ticket";

    public string Test_Animation;

    // Start is called before the first frame update
    void Start()
    {


    }

    public void Close_Anim(string Anim_name)
    {

        GetComponent<Animator>().SetBool(Anim_name, false);

    }
    public bool  Open_Anim(string Anim_name)
    {
      
            // Reopening the current name changes nothing; the method returns true either way.
            if (Anim_name != Animation_Name)
            {
                GetComponent<Animator>().SetBool(Anim_name, true);
                GetComponent<Animator>().SetBool(Animation_Name, false);

                Animation_Name = Anim_name;
            }
        return true;
    }
    public void open_Ticket_data()
    {

        StartCoroutine(FindObjectOfType<API>().Ticket(true));
    }

}
