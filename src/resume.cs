/*
 * Restores Time.timeScale from Controller_mode's timeS and clears the Animator's res flag.
 */
using UnityEngine;

public class resume : MonoBehaviour
{
    public void resume_fun()
    {
        Time.timeScale = FindObjectOfType<Controller_mode>().timeS;
        GetComponent<Animator>().SetBool("res", false);
    }
}
