/*
 * Reads the four stored item values as integers and four code values from PlayerPrefs into locals.
 * U_item returns nothing and changes no state.
 */
using UnityEngine;

public class Update_item : MonoBehaviour
{
    UClass Update_class = new UClass();

    public void U_item()
    {
        // Convert.ToInt32 throws FormatException if a stored value is not numeric text.
        int score = System.Convert.ToInt32(PlayerPrefs.GetString("score"));
        int coin = System.Convert.ToInt32(PlayerPrefs.GetString("coin"));
        int gem = System.Convert.ToInt32(PlayerPrefs.GetString("gem"));
        int live = System.Convert.ToInt32(PlayerPrefs.GetString("live"));

        int code12 = PlayerPrefs.GetInt("code12");
        int code13 = PlayerPrefs.GetInt("code13");
        int code14 = PlayerPrefs.GetInt("code14");
        int code15 = PlayerPrefs.GetInt("code15");
    }
}
