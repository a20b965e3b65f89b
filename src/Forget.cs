/*
 * Runs a two-step password recovery. click posts the phone number to request a code, and on
 * success or a resend timeout it enables the code and password fields and starts a countdown shown
 * on the validation button. Click_Change then posts the phone, the code and the new password, and
 * on success it opens the sign-in screen with the fields emptied. A one-second Validation_Timer,
 * started in Start, decrements the countdown that the request coroutine sets. Server replies are
 * JSON with info.status, info.message and info.errors, and each request passes its own key to
 * Loading.OPEN and clear_list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using SimpleJSON;
using System;
using UPersian.Components;
using System.Linq;

public class Forget : MonoBehaviour
{

    public InputField Forget_Phone;
    public InputField Validattion_Code;
    public InputField Pass;
    public InputField Re_Pass;
    public Button Validation_Button;
    public Button Change;
    /// <summary>
    /// Seconds left before another code can be requested. It is set to 300 on success or to the
    /// server's resend_timeout, and Validation_Timer counts it down.
    /// </summary>
    [Header("Float")]
    float Time_Validation;
    /// <summary>
    /// While true, Validation_Timer decrements Time_Validation and rewrites the button label each
    /// second.
    /// </summary>
    [Header("Bool")]
    bool Validation_Time;
    public Transform s_server;

    void Start()
    {

        // The first tick comes one second after Start and then once per second; the method is
        // looked up by its name string, so renaming Validation_Timer stops the countdown.
        InvokeRepeating("Validation_Timer", 1.0f, 1.0f);


    } //void Start

    public void click()
    {
        StartCoroutine(Validate_Code());

    }//public void click


    IEnumerator Validate_Code()
    {

        FindObjectOfType<Loading>().OPEN("1402");
        // The code field is locked while the request is in flight.
        Validattion_Code.interactable = false;
        WWWForm form = new WWWForm();
        form.AddField("phone", Forget_Phone.text);

        using (UnityWebRequest www = UnityWebRequest.Post("https://api.quizroom.example/account/recovery-password-code", form))
        {
            yield return www.SendWebRequest();
            // Network and HTTP errors both show one generic message and end the coroutine without
            // touching the countdown.
            if (www.isNetworkError || www.isHttpError)
            {
                // Nothing was sent: the code field is as it was before this request.
                FindObjectOfType<Loading>().clear_list("1402");
                // In this class Pass becomes interactable only after a code request succeeds or
                // reports code 2, so copying its state re-enables the code field only in that
                // case.
                Validattion_Code.interactable = Pass.interactable;
                FindObjectOfType<Message>().Show("خطا در ارتباط با سرور!", "error");
                yield break;
            }

            JSONNode jd = JSON.Parse(www.downloadHandler.text);
            string status = jd["info"]["status"].Value;
            switch (status)
            {
                case "ok":
                    
                    // A fresh code starts a 300-second countdown: the button reads 299 after the
                    // first tick and 0 after 300 ticks, when the countdown stops.
                    Validation_Time = true;
                    Time_Validation = 300;
                    Pass.interactable = true;
                    Re_Pass.interactable = true;
                    Validattion_Code.interactable = true;
                    Change.interactable = true;
                    FindObjectOfType<Loading>().clear_list("1402");
                    FindObjectOfType<Message>().Show(jd["info"]["message"].Value, "successful");                
                    break;

                case "error":
                    
                    FindObjectOfType<Loading>().clear_list("1402");                    
                    bool Shown = false;
                    // Entries of errors_code are handled in order, so the last one decides the
                    // countdown: a "2" restarts it and any other code clears it.
                    for (int j = 0; j < jd["info"]["errors_code"].Count; j++)
                    {

                        string code = jd["info"]["errors_code"][j].Value;
                        print(code);
                        switch (code)
                        {
                            case "2":
                                Pass.interactable = true;
                                Re_Pass.interactable = true;
                                Validattion_Code.interactable = true;
                                FindObjectOfType<Loading>().clear_list("1402");
                                // Convert.ToInt32 throws on a non-numeric resend_timeout, which
                                // ends the coroutine after the loading key has been cleared.
                                Time_Validation = Convert.ToInt32(jd["info"]["resend_timeout"].Value);
                                Validation_Time = true;

                                break;

                            default:
                                Time_Validation = 0;
                                Validation_Time = false;
                                FindObjectOfType<Loading>().clear_list("1402");
                                int Errors = jd["info"]["errors"].Count;
                                // Shown stays false until the first non-"2" code finishes, so that
                                // code shows every message in info.errors and later ones show
                                // none. For example, errors_code ["5","7"] with two errors gives
                                // two messages, not four.
                                for (int i = 0; i < Errors && !Shown; i++) FindObjectOfType<Message>().Show(jd["info"]["errors"][i].Value, "error");                             
                                Shown = true;
                                break;
                        }
                        
                    }
                    break;




            }












        }//using

    }//IEnumerator Validate_Code




    /// <summary>
    /// The label is written after the decrement, so it shows 0 on the last tick and then stays
    /// unchanged until a new request restarts the countdown.
    /// </summary>
    void Validation_Timer()
    {
        if (Validation_Time)
        {
            Time_Validation--;
            Validation_Button.transform.Find("Text").GetComponent<Text>().text = "زمان باقیمانده: " + Time_Validation.ToString();

            if (Time_Validation <= 0)
            {
                Time_Validation = 0;
                Validation_Time = false;
            }
        }
    }//void Validation_Timer




    public void Click_Change()
    {
        StartCoroutine(Change_Function());
    }//public void Click_Change

    IEnumerator Change_Function()
    {
        // Two empty password fields count as matching. The code only has to be non-empty, and
        // whether it is correct is decided by the server's reply.
        bool Re_check = Pass.text == Re_Pass.text;
        bool Val_check = Validattion_Code.text.Length > 0;

        if (Re_check & Val_check)
        {
            FindObjectOfType<Loading>().OPEN("1403");
            // Waits 0.1 s of unscaled time after opening the loading state and before the form is
            // built.
            yield return new WaitForSecondsRealtime(0.1f);

            WWWForm form = new WWWForm();
            form.AddField("phone", Forget_Phone.text);
            form.AddField("code", Validattion_Code.text);
            form.AddField("new_password", Pass.text);


            using (UnityWebRequest wr = UnityWebRequest.Post("https://api.quizroom.example/account/recovery-password", form))
            {

                yield return wr.SendWebRequest();
                // The auth-token header is read before the error check, so a token is stored under
                // TKN with a "Bearer " prefix whenever the response carries one, whatever the
                // outcome.
                string token = wr.GetResponseHeader("auth-token");
                if (!string.IsNullOrEmpty(token)) PlayerPrefs.SetString("TKN", "Bearer " + token);
                
                if (wr.isNetworkError || wr.isHttpError)
                {
                    FindObjectOfType<Loading>().clear_list("1403");
                    FindObjectOfType<Message>().Show("خطا در ارتباط با سرور!", "error");
                }

                else
                {

                    JSONNode jd = JSON.Parse(wr.downloadHandler.text);
                    string status = jd["info"]["status"].Value;
                    if (status == "ok")
                    {
                        // The password is not kept on the device; a copy kept before is removed.
                        PlayerPrefs.DeleteKey("password");
                        FindObjectOfType<Loading>().clear_list("1403");
                        FindObjectOfType<Message>().Show(jd["info"]["message"].Value, "successful");
                        // After success the sign-in screen is opened and all four fields are
                        // emptied, so coming back to this screen starts blank.
                        FindObjectOfType<Menu_Animation>().Open_Anim("SignIn");
                        
                        Forget_Phone.text = "";
                        Validattion_Code.text = "";
                        Pass.text = "";
                        Re_Pass.text = "";



                    }
                    else
                    {

                        int Errors = jd["info"]["errors"].Count;
                        FindObjectOfType<Loading>().clear_list("1403");
                        // Any status other than ok is handled here as an error, and every entry of
                        // info.errors is shown in order.
                        for (int i = 0; i < Errors; i++) FindObjectOfType<Message>().Show(jd["info"]["errors"][i].Value, "error");
                    }



                }//else

            }//using

        }//if

        else
        { 
            // A password mismatch is reported ahead of a missing code, so when both apply only the
            // mismatch message appears, and no request is sent either way.
            if (!Re_check) FindObjectOfType<Message>().Show("کلمه های عبور مغایر است!", "error");
                else FindObjectOfType<Message>().Show("کد ارسالی را وارد کنید", "error");
        }




    }//IEnumerator Change_Function
}
