/*
 * Lets the player choose an mp3 with NativeFilePicker, rejects files of 10 MiB or more, stores the
 * choice as a file URI in the MusicPath pref and shows its file name. In the Game_bdy scene Start
 * loads that URI through WWW and plays it on the attached AudioSource once the clip data is
 * loaded; an empty MusicPath hides the labels and selects default_music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class pick : MonoBehaviour
{
    public AudioClip clip;
    public AudioSource aus;
    public Text Music_text;
    public Image Music_border;
    public Text Music_titr;
    public AudioClip default_music;
    private string mp3FileType;
    public int File_Size;
    void Start()
    {

        aus = GetComponent<AudioSource>();
        // The extension is turned into the platform file type that picker_fun passes as its
        // filter.
        mp3FileType = NativeFilePicker.ConvertExtensionToFileType("mp3");
        if (SceneManager.GetActiveScene().name == "Game_bdy")
        {
            StartCoroutine(StartSong(PlayerPrefs.GetString("MusicPath")));
        }
        
    }
    public void Show_Music_detail()
    {
        if (PlayerPrefs.GetString("MusicPath") == "")
        {
            Music_border.rectTransform.localScale = new Vector3(0,0,0);
            Music_titr.rectTransform.localScale = new Vector3(0,0,0);
            // The clip is set on whichever pick FindObjectOfType returns, not necessarily this
            // instance.
            FindObjectOfType<pick>().aus.clip = default_music;
        }
        else
        {
            string Name = PlayerPrefs.GetString("MusicPath");
            string[] Name_Split = Name.Split('/');
            Music_text.text = Name_Split[Name_Split.Length-1];
            Music_border.rectTransform.localScale = new Vector3(1, 1, 1);
            Music_titr.rectTransform.localScale = new Vector3(1, 1, 1);
        }
       
    }
    public void delete_music()
    {
        PlayerPrefs.SetString("MusicPath", "");
        Music_border.rectTransform.localScale = new Vector3(0, 0, 0);
        Music_titr.rectTransform.localScale = new Vector3(0, 0, 0);
    }
    public void picker_fun()
    {
        NativeFilePicker.Permission permission = NativeFilePicker.PickFile((path) =>
        {
            if(path == null)
            {
                Debug.Log("Operation cancelled");
            }
            else
            {
                FileInfo fi = new FileInfo(path);
                long info = fi.Length;
                // Integer division by 1048576 bytes truncates to whole MiB: a 9.9 MiB file gives 9
                // and passes, a 10 MiB file gives 10 and is rejected.
                File_Size =System.Convert.ToInt32(info/1048576);
                if(File_Size > 9)
                {
                    FindObjectOfType<Message>().Show("حجم فایل بیشتر از حد مجاز است!", "error");
                }
                else
                {
                    PlayerPrefs.SetString("MusicPath", "file:///" + path);
                    Show_Music_detail();
                }
            }
        }
        , mp3FileType);
        
    }

    public IEnumerator StartSong(string path)
    {
        // The check reads the pref, not the path argument, so an empty MusicPath skips loading
        // entirely.
        if(PlayerPrefs.GetString("MusicPath") != "")
        {
            using WWW request = new WWW(path);
            yield return request;
            if (request.error != null)
            {
                Debug.Log(request.error);
            }
            else
            {
                aus.clip = request.GetAudioClip();
                // wait until the file's loaded
                while (aus.clip.loadState != AudioDataLoadState.Loaded) yield return new WaitForSeconds(0.1f);
                aus.Play();
            }
        }
     
    }
}
