using UnityEngine;
using UnityEngine.UI;

public class fpss : MonoBehaviour
{
    public float updateInterval = 0.5F;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private float fps = 0;

    GUIStyle textStyle = new GUIStyle();
    public Text f;
    // Start is called before the first frame update
    void Start()
    {
        


        timeleft = updateInterval;
        textStyle.fontStyle = FontStyle.Bold;
        textStyle.normal.textColor = Color.white;
    }

    // Update is called once per frame
    void Update()
    {

        timeleft -= Time.deltaTime;
        // Sums per-frame rates scaled by timeScale, so fps is their mean; 30 frames of 0.0167s at
        // timeScale 1 give about 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            fps = (accum/frames);
            
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }

        // Written every frame but changes once per interval; it shows 0 until the first interval
        // ends.
        f.text = ((int)fps).ToString() ;
    }
}
