/*
 * Fetches an advertisement record when the component starts and shows or hides this panel by
 * scaling its RectTransform. read_ad_data passes the raw JSON to its callback only when status is
 * "true", and passes the string "null" on a network error. read_data's callback then keeps
 * link_website for openurl and starts DownloadImage on link_picture, which puts the picture into
 * targetImage1. closepage hides the panel again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;
using System;
using TMPro;
using ArabicSupport;


public class ad : MonoBehaviour
{
    public Image targetImage1; 
    /// <summary>
    /// Site address opened by openurl; it stays null until a fetch succeeds.
    /// </summary>
    string data;

    void Start()
    {
        read_data();
    }

    public void read_data()
    {
        StartCoroutine(read_ad_data(delegate (string s)
        {

            // The "null" string sent on a request error is skipped here, so nothing is parsed or
            // downloaded.
            if (s != "null")
            {
                ResponseData ad_data = JsonUtility.FromJson<ResponseData>(s);
                data = ad_data.link_website;
                StartCoroutine(DownloadImage(ad_data.link_picture ?? ""));

            }
        }));
    }
    public void closepage()
    {
        GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
    }

    IEnumerator read_ad_data(Action<string> js)
    {
        using var www = UnityWebRequest.Get("https://www.game-server.example/sd-game/NEW_GOLDENCARS_FILE/info_ad.php");
        www.SetRequestHeader("Authorization", "Bearer YOUR_API_TOKEN");
        yield return www.SendWebRequest();



        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.LogError(www.error);
            js("null");
            yield break;
        }
        else
        {
            ResponseData new_data = JsonUtility.FromJson<ResponseData>(www.downloadHandler.text);
            // For any status other than "true", the callback is never called and the panel is
            // scaled to zero.
            if (new_data.status == "true")
            {
            js(www.downloadHandler.text);
                GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            }
            else
            {
                GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
            }
        }
    }
    public void openurl()
    {
        Application.OpenURL(data);
    }

    IEnumerator DownloadImage(string url)
    {
        using UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);

        // ارسال درخواست و انتظار پاسخ
        yield return request.SendWebRequest();

        if (request.result != UnityWebRequest.Result.Success)
        {
            Debug.LogError(request.error);
            yield break;
        }

        // دریافت تصویر
        Texture2D texture = DownloadHandlerTexture.GetContent(request);

        // ایجاد Sprite از Texture2D
        Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        // قرار دادن تصویر در Image
        targetImage1.sprite = newSprite;

        GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

    }
    public class ResponseData
    {
        public string link_website;
        public string link_picture;
        public string status;

    }
}
