using UnityEngine;

public class Controller_mode : MonoBehaviour
{
    public float timeS;
    public Animator panel;

    /// <summary>
    /// Keeps the speed in timeS for resume.resume_fun, stops the game and opens the resume panel.
    /// </summary>
    public void Pause()
    {
        timeS = Time.timeScale;
        Time.timeScale = 0;
        panel.SetBool("res", true);
    }

    /// <summary>
    /// The menu's play button: an offline run.
    /// </summary>
    public void Play()
    {
        PlayerPrefs.SetString("Game_Mode", "offline");
        Application.LoadLevel("Game_bdy");
    }
}
