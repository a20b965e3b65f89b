/*
 * Queues messages with a status and shows them one at a time through an Animator, using an error,
 * normal or successful panel. Show adds to the queue. Update counts down while a message is up and
 * fills that panel's loading image. At zero, close_fun clears the flags, drops the shown entry and
 * shows the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Message : MonoBehaviour {

    
    public Animator Message_Animator;
   

    public float MessageTime = 10;
	/// <summary>
	/// True when no message is on screen; Show_Message sets it false and close_fun sets it back, so
	/// it gates both the queue and the countdown.
	/// </summary>
	bool check =true;
	
    /// <summary>
    /// Message_list and Status_List are parallel queues whose index 0 is the shown message, so they
    /// must be added to and removed from together.
    /// </summary>
    List<string> Message_list = new List<string>();
    List<string> Status_List = new List<string>();
    public MonoBehaviour sound;

    float Timer = 10;
    string current_page;

    void Update ()   {

        if (!check)
        {
          
            Timer -= Time.deltaTime;
            show_loading();

			if (Timer <= 0) {

				Timer = MessageTime;
                close_fun();
                }
            }

    }
	public void Show (string Message, string Status)	{
		Message_list.Add(Message);
		Status_List.Add(Status);
		// While a message is showing, a new one only waits in the queue until close_fun reaches
		// it.
		if (check)
		Show_Message ();
	}
    public void Show_Message ()   {

		if (Message_list.Count > 0)
        {
        // Any other status shows no panel but still sets check false, so that entry lingers until
        // the timer removes it.
        switch (Status_List[0])
            {

		    case "error":
                    FindObjectOfType<Sound_Main>().click(1);
                    current_page = "error";
                Message_Animator.SetBool("error", true);
                Message_Animator.GetComponent<Transform>().Find("Message_Error/Message/Message_Text").GetComponent<Text>().text = Message_list[0];
                Message_Animator.GetComponent<Transform>().Find("Message_Error/Message/Name").GetComponent<Text>().text = "خطا!";
            
                refresh();
                

                break;

            case "normal":
                    current_page = "normal";
                Message_Animator.SetBool("normal", true);
                Message_Animator.GetComponent<Transform>().Find("Message_Normal/Message/Message_Text").GetComponent<Text>().text = Message_list[0];
                Message_Animator.GetComponent<Transform>().Find("Message_Normal/Message/Name").GetComponent<Text>().text = "پیام!";
               

                refresh();

                

                break;

            case "successful":
                sound.GetComponent<Sound_Main>().click(2);
                    current_page = "successful";
                Message_Animator.SetBool("successful", true);
                Message_Animator.GetComponent<Transform>().Find("Message_Successful/Message/Message_Text").GetComponent<Text>().text = Message_list[0];
                 Message_Animator.GetComponent<Transform>().Find("Message_Successful/Message/Name").GetComponent<Text>().text = "موفق!";

                refresh();

                

                break;

        }

		check = false;

		}
    }
    public void refresh()
    {
    }

  
    public void show_loading()
    {
        // Fill drops from 1 to 0 as the timer drains; with MessageTime 10, four seconds in gives
        // 6/10 = 0.6.
        switch (current_page)
        {
            case "error":

                Message_Animator.GetComponent<Transform>().Find("Message_Error/Loading/fill").GetComponent<Image>().fillAmount = Timer / MessageTime;

            break;

            case "normal":

                Message_Animator.GetComponent<Transform>().Find("Message_Normal/Loading/fill").GetComponent<Image>().fillAmount = Timer / MessageTime;

            break;

            case "successful":

                Message_Animator.GetComponent<Transform>().Find("Message_Successful/Loading/fill").GetComponent<Image>().fillAmount = Timer / MessageTime;

            break;



        }
    }
    public void close_fun()
    {

        check = true;
        Message_Animator.SetBool("normal", false);
        Message_Animator.SetBool("successful", false);
        Message_Animator.SetBool("error", false);
        // Removes the shown entry before Show_Message reads index 0 again; on an empty queue
        // nothing shows and check stays true.
        Message_list.RemoveAt(0);
        Status_List.RemoveAt(0);
        Timer = MessageTime;
        Show_Message();
    }
}
