/*
 * Shows and hides a titled message dialog through the Animator bool "dialog". Show also writes the
 * title and the message, and Hide leaves both texts as they were.
 */
using UnityEngine;
using UnityEngine.UI;



public class Dialog : MonoBehaviour
{


    public Animator Dialog_anim;


    public Text Titr_Text;
    public Text discription;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void Show(string Titr, string Message)
    {
        Dialog_anim.SetBool("dialog", true);
        Titr_Text.text = Titr;
        discription.text = Message;
        
        
    }

    public void Hide()
    {
        Dialog_anim.SetBool("dialog", false);
        
    }
}
