/*
 * Doubles Time.timeScale, then shows the seconds since start in unscaled time next to Time.time,
 * which now runs about twice as fast.
 */
using UnityEngine;
using UnityEngine.UI;

public class timmme : MonoBehaviour
{
    public Text d1;
    public Text d2;

    float t;
    void Start()
    {
        Time.timeScale = 2.0f;
    }
    void Update()
    {
        t += Time.unscaledDeltaTime;
        d1.text = "normal: " + ((int)t).ToString();
        d2.text = "scaled: " + ((int)Time.time).ToString();
    }
}
