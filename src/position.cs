/*
 * Shows a help bubble next to a tapped Image: the image's name picks a Help_text entry, the bubble
 * and pointer move to the image and become visible, and Close hides everything again by zeroing
 * scales. The bubble's pivot comes from where the pointer sits on the canvas, placing the bubble
 * toward the canvas centre horizontally and below or above the pointer vertically.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class position : MonoBehaviour
{
    public Camera cam;
    [SerializeField]
    private Vector2 screenPos;
    public RectTransform pointer;
    public RectTransform Canvas;
    public RectTransform Help_Page;
    public RectTransform back;
    public MonoBehaviour sound;
    [TextArea]
    public string[] Help_text;
     public void Show(Image Target)
    {
        sound.GetComponent<Sound_Main>().click(0);
        string Name = Target.name;
        string[] splt_name = Name.Split('H');
        // The text after the first 'H' must be a 1-based number: "H3" gives 3 and selects
        // Help_text[2].
        int i = System.Convert.ToInt32(splt_name[1]);
        StartCoroutine(Show_Help(Target, Help_text[i-1]));
        
    }
    public void Close()
    {
        transform.localScale=new Vector2(0f,0f);
        pointer.transform.localScale = new Vector2(0f, 0f);
        Help_Page.localScale = new Vector3(0,0,0);
        back.localScale = new Vector3(0, 0, 0);
    }
    public IEnumerator Show_Help(Image T,string Help_Name )
    {
        Transform par = T.rectTransform.parent;
        Help_Page.localScale = new Vector3(1, 1, 1);
        back.localScale = new Vector3(1, 1, 1);
        // Help_Page takes the anchors of the target's parent, so it covers that parent's anchored
        // region.
        Help_Page.anchorMin = par.GetComponent<RectTransform>().anchorMin;
        Help_Page.anchorMax = par.GetComponent<RectTransform>().anchorMax;
        transform.Find("Bubble/Message").GetComponent<Text>().text= Help_Name;
        pointer.localPosition = new Vector2(T.rectTransform.localPosition.x, T.rectTransform.localPosition.y);
        transform.localScale = new Vector2(1f, 1f);
        pointer.transform.localScale = new Vector2(1f, 1f);
        float canvas_x = Canvas.sizeDelta.x;
        float canvas_y = Canvas.sizeDelta.y;
        float target_x = pointer.anchoredPosition.x;
        float target_y = pointer.anchoredPosition.y;
        // dx and dy are the pointer's position as a percentage of canvas size; a pointer at x 250
        // on a 1000-wide canvas gives dx 25 and pivot x 0.25.
        float dx= (target_x * 100) / canvas_x;
        float dy = (target_y * 100) / canvas_y;
        // Above the halfway mark a pivot y of 1.2 puts the bubble below the pointer; otherwise
        // -0.2 puts it above.
        float ey = dy > 50 ? 1.2f : -0.2f;
        screenPos = pointer.GetComponent<RectTransform>().anchoredPosition;
        GetComponent<RectTransform>().pivot = new Vector2(dx/100, ey);
        GetComponent<RectTransform>().anchoredPosition = screenPos;

        yield return new WaitForSeconds(0.1f);
    }
}
