/*
 * Writes a frames-per-second figure to the attached Text every frame, but recomputes it only once
 * every refresh seconds as the truncated value of 1/Time.smoothDeltaTime, so 0.016 s gives 62.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    public float timer, refresh, avgFramerate;
    string display = "{0} FPS";

    private void Update()
    {
        float timelapse = Time.smoothDeltaTime;
        timer = timer <= 0 ? refresh : timer -= timelapse;

        if (timer <= 0) avgFramerate = (int)(1f / timelapse);
        GetComponent<Text>().text = string.Format(display, avgFramerate.ToString());
    }
}
