/*
 * Waits for the end of the frame, forces canvas updates, then changes the VerticalLayoutGroup
 * spacing to 1 and back to 20, which marks the layout for a rebuild while always ending at spacing
 * 20.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class refresh_Text : MonoBehaviour
{
    public void R()
    {
        StartCoroutine(ForceScrollDown());
    }
    IEnumerator ForceScrollDown()
    {
        yield return new WaitForEndOfFrame();
        Canvas.ForceUpdateCanvases();
        Canvas.ForceUpdateCanvases();
        GetComponent<VerticalLayoutGroup>().spacing = 1;
        GetComponent<VerticalLayoutGroup>().spacing = 20;
    }
}
