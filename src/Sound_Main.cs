/*
 * Plays clips[clip_num] on this object's AudioSource, stopping any clip already playing first.
 */
using UnityEngine;

public class Sound_Main : MonoBehaviour
{
    public AudioSource SE;
    public AudioClip[] clips;


    void Start()
    {
        SE = GetComponent<AudioSource>();
    }

    public void click(int clip_num)
    {
        SE.Stop();
        SE.clip = clips[clip_num];
        SE.Play();
    }
}
