// Stand-in for Unity's TextMeshPro package: TextMeshProUGUI.text.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
