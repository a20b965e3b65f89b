using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class PhoneNumberListUI : MonoBehaviour
{
    public TextMeshProUGUI textMeshPro; // Reference to the TextMeshProUGUI component

    /// <summary>
    /// Each number ends up on its own line, including the last one, so the text always ends with a
    /// line break; an empty list leaves the text empty.
    /// </summary>
    public void UpdatePhoneNumberList(List<string> formattedPhoneNumbers)
    {
        // Concatenate the formatted phone numbers into a single string
        System.Text.StringBuilder finalText = new System.Text.StringBuilder();
        for(int i = 0; i < formattedPhoneNumbers.Count; i++)
        {
            finalText.AppendLine(formattedPhoneNumbers[i]);
        }

        // Set the text of the TextMeshProUGUI component
        textMeshPro.text = finalText.ToString();
    }
}
