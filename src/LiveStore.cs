/*
 * Sells an extra life. sale_live opens the shared Dialog and binds its Yes and No buttons. yes_fun
 * then charges the price shown on this component's button in coins or gems through Items.add_item,
 * adds l lives and asks for a server sync.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LiveStore : MonoBehaviour
{
    [Header("Class")]
    encode_data Beta = new encode_data();

    /// <summary>
    /// Lives granted per purchase, passed as add_item's live delta.
    /// </summary>
    int l = 1;
    public Button yes;
    public Button no;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void sale_live()
    {
        FindObjectOfType<Dialog>().Show("دریافت جان اضافه؟", "براي دريافت جان اضافه کسر شود؟");
        yes = GameObject.Find("Canvas/Dialog/Image/dialog_border/Yes").GetComponent<Button>();
        no = GameObject.Find("Canvas/Dialog/Image/dialog_border/No").GetComponent<Button>();
        // Clearing first keeps handlers from stacking when the dialog is opened again from another
        // store button.
        yes.onClick.RemoveAllListeners();
        no.onClick.RemoveAllListeners();
        yes.onClick.AddListener(yes_fun);
        no.onClick.AddListener(no_fun);
    }

    public void no_fun()
    {
        FindObjectOfType<Dialog>().Hide();
    }

    public void yes_fun()
    {
        Button selectedButton = this.GetComponent<Button>();
        string itemName = selectedButton.transform.Find("T_text").GetComponent<Text>().text;

        // The T_text label picks the currency, and any other text charges nothing and just closes
        // the dialog. Example: T_text coin and Price 50 give add_item(0, -50, 0, 1, true). A zero
        // or negative price is skipped, and a non-numeric Price makes Convert.ToInt32 throw before
        // Hide runs.
        switch (itemName)
        {
            case "coin":
                int COIN = Convert.ToInt32(selectedButton.transform.Find("Price").GetComponent<Text>().text);
                if(COIN > 0){
                    FindObjectOfType<Items>().add_item(0, -COIN, 0, l, true);
                    COIN = 0;  
                }
                break;

            case "gem":
                int GEM = Convert.ToInt32(selectedButton.transform.Find("Price").GetComponent<Text>().text);
                if(GEM > 0){
                    FindObjectOfType<Items>().add_item(0,0, -GEM, l, true);
                    GEM = 0;
                }
                break;
        }


        FindObjectOfType<Dialog>().Hide();
    }
}
