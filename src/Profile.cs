/*
 * Drives the account profile screen: it enables the change-info and change-password buttons from
 * field contents, fills the inputs from PlayerPrefs, and posts edits to the account server with
 * the saved TKN value as the Authorization header. Replies are parsed as JSON, where info.status
 * picks a success message or one error message per entry in info.errors. Logging out goes through
 * a yes/no Dialog, then uploads item data, wipes prefs except the username and reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.Networking;

public class Profile : MonoBehaviour
{
    [Header("Json")]
    public InputField username;
    public InputField fullname;
    public InputField password;
    public InputField new_password;
    public InputField re_new_password;
    public Button change_pass;
    public Button change_inf;
    public Text f;
    public Text About_us;
    public Text Username_text;
    public Button yes;
    public Button no;
    [Header("Json")]
    JSONNode jd;
    // Start is called before the first frame update
    void Start()
    {
        // The button stays disabled until check_re_pass sees a non-empty current password and two
        // matching non-empty new ones.
        change_pass.interactable = false;
    }

    public void change_info_fun()
    {
        StartCoroutine(change_info());
    }
    // Update is called once per frame
    void Update()
    {
        
    }
    public void User_exit()
    {
        FindObjectOfType<Dialog>().Show("خروج از حساب؟", "برای خروج از حساب کاربری خود کلیک کنید!");
        // The inspector values of yes and no are replaced by the dialog's own buttons, found by
        // hierarchy path, so these paths must match the Dialog's layout.
        yes = GameObject.Find("Canvas/Dialog/Image/dialog_border/Yes").GetComponent<Button>();
        no = GameObject.Find("Canvas/Dialog/Image/dialog_border/No").GetComponent<Button>();
        // Clearing listeners first keeps repeated calls from stacking handlers, so one click runs
        // yes_fun or no_fun once.
        yes.onClick.RemoveAllListeners();
        no.onClick.RemoveAllListeners();
        yes.onClick.AddListener(yes_fun);
        no.onClick.AddListener(no_fun);
    }
    public void yes_fun()
    {
        StartCoroutine(exit_account());
    }
    // The upload finishes before the prefs are cleared and the menu reloads.
    IEnumerator exit_account()
    {
        // The four code prefs are read here, before DeleteAll, and passed in the order 12, 14, 13,
        // 15.
        yield return StartCoroutine(FindObjectOfType<Items>().Update_data(PlayerPrefs.GetInt("code12"), PlayerPrefs.GetInt("code14"), PlayerPrefs.GetInt("code13"), PlayerPrefs.GetInt("code15")));
        // Only the username is carried across DeleteAll; every other key, TKN included, is gone
        // afterwards.
        string User_name = PlayerPrefs.GetString("username");
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("username",User_name);
        // Reloading the current scene restarts it with the emptied prefs.
        Application.LoadLevel(Application.loadedLevel);
    }
    public void no_fun()
    {
        FindObjectOfType<Dialog>().Hide();
    }
    public void check_re_pass()
    {
        // Example: current "x" with new and repeat both "" passes this equality test but fails the
        // inner non-empty check, so the button stays disabled.
        if(new_password.text == re_new_password.text && password.text !="")
        {
            if(new_password.text != "" && re_new_password.text != "")
            {
                change_pass.interactable = true;
            }
            else
            {
                change_pass.interactable = false;
            }

        }
        else
        {
            change_pass.interactable = false;
        }
    }
    public void Load_input()
    {
        // A BetaPlayer account is shown as an empty username field.
        if(PlayerPrefs.GetString("username") == "BetaPlayer")
        {
            username.text = "";
        }
        else
        {
            username.text = PlayerPrefs.GetString("username");
        }
        // The literal string "null" stored for full_name also shows as an empty field.
        if( PlayerPrefs.GetString("full_name") == "null")
        {
            fullname.text = "";
        }
        else
        {
            fullname.text = PlayerPrefs.GetString("full_name");
        }
        
    }
    public void changed_Info()
    {
        // For a BetaPlayer account the empty username field differs from the stored name, yet its
        // zero length still keeps the button disabled.
        if(username.text != PlayerPrefs.GetString("username") || fullname.text != PlayerPrefs.GetString("full_name"))
        {
            if (username.text.Length > 0 && fullname.text.Length > 0)
                change_inf.interactable = true;
            else
                change_inf.interactable = false;
        }
        else
        {
            change_inf.interactable = false;
        }
    }
    public void Show_About()
    {
        About_us.text = PlayerPrefs.GetString("info_about_us");
    }
    IEnumerator change_info()
    {

        WWWForm form = new WWWForm();
        form.AddField("username", username.text);
        form.AddField("full_name", fullname.text);
        using UnityWebRequest www = UnityWebRequest.Post("https://game.example/account/update-info", form);
        www.SetRequestHeader("Authorization", PlayerPrefs.GetString("TKN"));
        yield return www.SendWebRequest();
        // Network and HTTP failures show one generic Message and never touch prefs.
        if (www.isNetworkError || www.isHttpError)
        {
            FindObjectOfType<Message>().Show("مشکل در برقراری ارتباط!", "error");
        }
        else
        {
            jd = JSON.Parse(www.downloadHandler.text);
            string respons_status = jd["info"]["status"].Value;
            // A status other than ok or error matches no case, so nothing is shown.
            switch (respons_status)
            {
                case "ok":
                    FindObjectOfType<Message>().Show(jd["info"]["message"].Value, "successful");
                    // Prefs change only after the server accepts, then Load_input refills the
                    // fields from them.
                    PlayerPrefs.SetString("username",username.text);
                    PlayerPrefs.SetString("full_name", fullname.text);
                    Username_text.text = PlayerPrefs.GetString("username");
                    Load_input();
                    break;

                case "error":
                    for (int i = 0; i < jd["info"]["errors"].Count; i++)
                    {
                        FindObjectOfType<Message>().Show(jd["info"]["errors"][i].Value, "error");

                    }
                    break;
            }
        }
    }
    public void change_pass_fun()
    {
        StartCoroutine(change_password());
    }
    IEnumerator change_password()
    {

        WWWForm form = new WWWForm();
        form.AddField("current_password", password.text);
        // The repeated field is sent as the new password; check_re_pass only enables the button
        // when it equals new_password.
        form.AddField("new_password", re_new_password.text);
        using UnityWebRequest www = UnityWebRequest.Post("https://game.example/account/update-password", form);
        www.SetRequestHeader("Authorization", PlayerPrefs.GetString("TKN"));
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            FindObjectOfType<Message>().Show("مشکل در برقراری ارتباط!", "error");
        }
        else
        {
            jd = JSON.Parse(www.downloadHandler.text);
            string respons_status = jd["info"]["status"].Value;
            switch (respons_status)
            {
                case "ok":
                    FindObjectOfType<Message>().Show(jd["info"]["message"].Value, "successful");
                    // The password is not kept on the device; a copy kept before is removed.
                    PlayerPrefs.DeleteKey("password");
                    // Clearing the three inputs empties the form after a successful change.
                    password.text = "";
                    re_new_password.text = "";
                    new_password.text = "";
                    break;

                case "error":
                    for (int i = 0; i < jd["info"]["errors"].Count; i++)
                    {
                        FindObjectOfType<Message>().Show(jd["info"]["errors"][i].Value, "error");

                    }
                    break;
            }
        }
    }
}
