/*
 * Shows in T_Text how far the first touch moved horizontally, in pixels, during each frame in
 * which it moves.
 */
using UnityEngine;
using UnityEngine.UI;

public class Touch_script : MonoBehaviour
{
    public Text T_Text;

    float ratioScreenToWorld = 2;
    float screenWidth = Screen.width;
    float worldWidth = 14;
    void Update()
    {
        if (Input.touchCount>0)
        {
            Touch theTouch = Input.GetTouch(0);

            if (theTouch.phase == TouchPhase.Moved)
            {
                float moved = theTouch.deltaPosition.x;
                T_Text.text = moved.ToString("");
            }
        }
    }
}
