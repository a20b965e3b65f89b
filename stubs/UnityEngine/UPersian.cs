// Stand-in for the UPersian store asset: RtlText keeps BaseText and shows RtlFix of it, the text in visual (reversed) order.
using System.Linq;

namespace UPersian.Utils
{
    public static class UPersianUtils
    {
        public static string RtlFix(string str) => new string((str ?? "").Reverse().ToArray());
    }
}

namespace UPersian.Components
{
    public class RtlText : UnityEngine.UI.Text
    {
        public string BaseText { get; private set; } = "";
        public override string text
        {
            get => base.text;
            set { BaseText = value ?? ""; base.text = Utils.UPersianUtils.RtlFix(BaseText); }
        }
    }
}
