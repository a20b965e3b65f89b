/*
 * On wake, sets a right-to-left text component's text, then logs that text, its base text and the
 * fixed base text.
 */
using UnityEngine;
using UPersian.Components;
using UPersian.Utils;

public class UPersianTextExample : MonoBehaviour
{
    [SerializeField] private RtlText upText;

    private void Awake()
    {
        upText.text = "سلام بدون نیاز به تغییر متن!";
        print(upText.text);
        print(upText.BaseText);
        print(UPersianUtils.RtlFix(upText.BaseText));
    }
}
