/*
 * Displays and sends support-ticket messages in a scrolling chat list. Read_Message waits briefly,
 * then adds one bubble per entry of the All_data object's Ticket_type, Ticket_message and
 * Ticket_date lists, which it reads by the same index. Click_Send posts the input field's text
 * with the stored TKN value as the Authorization header. On status "ok" it adds that text as a
 * user bubble, clears the field and shows the server's message. Each added bubble then scrolls the
 * list to the bottom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;
using UnityEngine.Networking;
using LitJson;
using Newtonsoft.Json;

public class Ticket : MonoBehaviour
{
    [Header("Class")]
    toast Toast = new toast();

    [Header("Json")]
    private JsonData jd;

    public GameObject Prefab_Admin;
    public GameObject Prefab_User;
    public GameObject Content_Place;
    public ScrollRect comScroll;

    [Header("UI")]
    public InputField MessageBox;

    public IEnumerator Read_Message()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        // The count comes from Ticket_message, so Ticket_type and Ticket_date need at least as
        // many entries.
        int Message_Number = FindObjectOfType<All_data>().Ticket_message.Count;

        for (int i = 0; i < Message_Number; i++)
        {
            string Type = FindObjectOfType<All_data>().Ticket_type[i];
            Add_Message(Type, FindObjectOfType<All_data>().Ticket_message[i], FindObjectOfType<All_data>().Ticket_date[i]);
        }
    }

    public void Add_Message(string Name, string _Message, string Date)
    {
        // "user" messages use Prefab_User, the others Prefab_Admin. A type other than "admin" or
        // "user" produces a bubble whose text is never set.
        GameObject Item = Instantiate(Name == "user" ? Prefab_User : Prefab_Admin, Content_Place.transform.position, Quaternion.identity);
        Item.transform.SetParent(Content_Place.transform, false);

        // Message, sender label, date and bubble color are set through child paths under Bubble,
        // so both prefabs must contain those children.
        switch (Name)
        {
            case "admin":
                Item.transform.Find("Bubble/Message").GetComponent<Text>().text = _Message;
                Item.transform.Find("Bubble/Sender").GetComponent<Text>().text = "پشتیبانی:";
                Item.transform.Find("Bubble/Date").GetComponent<Text>().text = Date;
                Item.transform.Find("Bubble").GetComponent<Image>().color = new Color32(221,123,65,255);
                break;
            case "user":
                Item.transform.Find("Bubble/Message").GetComponent<Text>().text = _Message;
                Item.transform.Find("Bubble/Sender").GetComponent<Text>().text = "بازیکن:";
                Item.transform.Find("Bubble/Date").GetComponent<Text>().text = Date;
                Item.transform.Find("Bubble").GetComponent<Image>().color = new Color32(41,137,236,197);
                break;
        }

        StartCoroutine(ForceScrollDown());
    }

    public void Click_Send()
    {
        StartCoroutine(Send_Message());
    }

    IEnumerator Send_Message()
    {
        yield return new WaitForSecondsRealtime(0.1f);

        WWWForm form = new WWWForm();
        form.AddField("message", MessageBox.text);

        using (UnityWebRequest wr = UnityWebRequest.Post("https://server.example/app/ticket-add", form))
        {
            wr.SetRequestHeader("Authorization", PlayerPrefs.GetString("TKN"));
            yield return wr.SendWebRequest();
            if (wr.isNetworkError || wr.isHttpError)
            {
                Debug.Log("WWW Error: " + wr.error);
            }
            else
            {

                // The reply must be JSON with info.status and info.message. Any status other than
                // "ok" only prints the message.
                jd = JsonMapper.ToObject(wr.downloadHandler.text);
                string status = jd["info"]["status"].ToString();

                if (status == "ok")
                {
                    // The field is read before it is cleared, so the bubble shows the text that
                    // was sent; its date is left empty.
                    Add_Message("user",MessageBox.text,"");
                    MessageBox.text = "";
                    FindObjectOfType<Message>().Show(jd["info"]["message"].ToString(), "successful");
                }
                else
                {
                    print(jd["info"]["message"].ToString());
                    print((jd["info"]["message"].ToString()));
                }
            }
        }
    }

    /// <summary>
    /// Waits until the end of the frame so the new bubble is part of the layout. It then forces a
    /// canvas update so the content size includes it, and sets vertical position 0, which is the
    /// bottom.
    /// </summary>
    private IEnumerator ForceScrollDown()
    {

        // Wait for end of frame AND force update all canvases before setting to bottom.
        yield return new WaitForEndOfFrame();
        Canvas.ForceUpdateCanvases();
        comScroll.verticalNormalizedPosition = 0f;
        Canvas.ForceUpdateCanvases();

        comScroll.transform.Find("Content").GetComponent<VerticalLayoutGroup>().spacing = 1;
        comScroll.transform.Find("Content").GetComponent<VerticalLayoutGroup>().spacing = 20;
    }

}
