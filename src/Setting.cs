/*
 * Binds the settings controls to values kept in PlayerPrefs. On start it plays every AudioSource
 * in the scene, writes the first-run defaults once, then calls sync_setting to copy each stored
 * value into its control and apply it. Each *_fun method works in two directions. With true it
 * reads the control and stores its value, and for quality, sound and effect also applies it. With
 * false, as sync_setting uses it, it reads PlayerPrefs and pushes the value into the control.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Setting : MonoBehaviour
{
    public Dropdown Quality;
    public Slider Move_Intensity;
    public Dropdown Vibrator;
    public Dropdown Sound;
    public Dropdown effect;
    public Slider d;

    private string scene_name;
    private AudioSource[] sources;

    void Start()
    {
        Scene scene = SceneManager.GetActiveScene();
        scene_name = scene.name;

        // This list is taken once here for playback; Sound_fun searches again on each call, so
        // sources created later are also muted or unmuted.
        sources = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        foreach (AudioSource source in sources)
        {
            source.Play();
        }

        // The first-run defaults are written before the controls are loaded, so a fresh install
        // shows them.
        Default_setting();
        sync_setting();
    }

    public void sync_setting()
    {
        quality_fun(false);
        vibrator_fun(false);
        Sound_fun(false);
        Intensity_fun(false);
        effect_fun(false);
    }

    /// <summary>
    /// The writes run only while the Default_setting flag is 0, which is also what PlayerPrefs
    /// returns for a missing key, so they happen once before the flag becomes 1. No Sound value is
    /// written; a missing Sound key reads as 0, which Sound_fun treats as unmuted.
    /// </summary>
    public void Default_setting()
    {
        if (PlayerPrefs.GetInt("Default_setting") == 0)
        {
            PlayerPrefs.SetInt("Quality", 0);
            PlayerPrefs.SetString("Vibrate", "enable");
            PlayerPrefs.SetFloat("Intensity_Move", 0.06f);
            PlayerPrefs.SetInt("effect", 0);
            PlayerPrefs.SetInt("Default_setting", 1);
            print("s");
        }
    }

    /// <summary>
    /// With true, stores the dropdown index, and only in the scene named Game_bdy asks move_ball to
    /// apply it at once. With false, restores a stored 0, 1 or 2 into the dropdown; any other
    /// stored value leaves the dropdown as it is.
    /// </summary>
    public void effect_fun(bool status)
    {
        if (status)
        {
            PlayerPrefs.SetInt("effect", effect.value);

            if (SceneManager.GetActiveScene().name == "Game_bdy")
            {
                FindObjectOfType<move_ball>().SET_EFFECT();
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("effect") == 0)
            {
                effect.value = 0;
                PlayerPrefs.GetInt("effect", 0);
            }

            if (PlayerPrefs.GetInt("effect") == 1)
            {
                effect.value = 1;
                PlayerPrefs.GetInt("effect", 1);
            }

            if (PlayerPrefs.GetInt("effect") == 2)
            {
                effect.value = 2;
                PlayerPrefs.GetInt("effect", 2);
            }
        }
    }

    /// <summary>
    /// With true, stores the index and applies that quality level; the second argument also applies
    /// expensive changes. Restoring a stored 0, 1 or 2 additionally sets a 120 fps target, which
    /// the true branch does not. Other stored values change nothing.
    /// </summary>
    public void quality_fun(bool status)
    {
        if (status)
        {
            PlayerPrefs.SetInt("Quality", Quality.value);
            QualitySettings.SetQualityLevel(Quality.value, true);
        }
        else
        {
            if (PlayerPrefs.GetInt("Quality") == 0)
            {
                Quality.value = 0;
                Application.targetFrameRate = 120;
                QualitySettings.SetQualityLevel(0, true);
            }

            if (PlayerPrefs.GetInt("Quality") == 1)
            {
                Quality.value = 1;
                Application.targetFrameRate = 120;
                QualitySettings.SetQualityLevel(1, true);
            }

            if (PlayerPrefs.GetInt("Quality") == 2)
            {
                Quality.value = 2;
                Application.targetFrameRate = 120;
                QualitySettings.SetQualityLevel(2, true);
            }
        }
    }

    /// <summary>
    /// Dropdown index 0 maps to the string "disable" and index 1 to "enable"; restoring maps the
    /// string back the same way. Any other index or stored string leaves both sides unchanged.
    /// </summary>
    public void vibrator_fun(bool status)
    {
        if (status)
        {
            if (Vibrator.value == 0)
            {
                PlayerPrefs.SetString("Vibrate", "disable");
            }

            if (Vibrator.value == 1)
            {
                PlayerPrefs.SetString("Vibrate", "enable");
            }
        }
        else
        {
            if (PlayerPrefs.GetString("Vibrate") == "disable")
            {
                Vibrator.value = 0;
                PlayerPrefs.SetString("Vibrate", "disable");
            }

            if (PlayerPrefs.GetString("Vibrate") == "enable")
            {
                Vibrator.value = 1;
                PlayerPrefs.SetString("Vibrate", "enable");
            }
        }
    }

    /// <summary>
    /// Index 0 means sound on (sources unmuted) and 1 means muted, both when storing and when
    /// restoring. Every branch searches the scene for AudioSources again, so only objects present
    /// at the time of the call are affected.
    /// </summary>
    public void Sound_fun(bool status)
    {
        if (status)
        {
            if (Sound.value == 0)
            {
                PlayerPrefs.SetInt("Sound", 0);
                sources = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
                foreach (AudioSource source in sources)
                {
                    source.mute = false;
                }
            }

            if (Sound.value == 1)
            {
                PlayerPrefs.SetInt("Sound", 1);
                sources = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
                foreach (AudioSource source in sources)
                {
                    source.mute = true;
                }
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Sound") == 0)
            {
                Sound.value = 0;
                sources = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
                foreach (AudioSource source in sources)
                {
                    source.mute = false;
                }
            }
            if (PlayerPrefs.GetInt("Sound") == 1)
            {
                Sound.value = 1;
                sources = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
                foreach (AudioSource source in sources)
                {
                    source.mute = true;
                }
            }
        }
    }

    /// <summary>
    /// The slider value is stored as a float and read back unchanged; the first-run default is
    /// 0.06.
    /// </summary>
    public void Intensity_fun(bool status)
    {
        if (status)
        {
            PlayerPrefs.SetFloat("Intensity_Move", Move_Intensity.value);
        }
        else
        {
            Move_Intensity.value = PlayerPrefs.GetFloat("Intensity_Move");
        }
    }
}
