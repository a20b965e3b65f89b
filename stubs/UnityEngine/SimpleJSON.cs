// Stand-in for the SimpleJSON store asset: a thin layer on Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            try { return new JSONNode(JToken.Parse(aJSON)); }
            catch (Newtonsoft.Json.JsonException) { return new JSONNode(null); }
        }
    }

    /// <summary>A missing key gives an empty node (Value "", Count 0); JSON null gives "null"; a number or a bool gives its JSON text.</summary>
    public class JSONNode
    {
        readonly JToken token;
        internal JSONNode(JToken token) => this.token = token;
        public JSONNode this[string aKey] => new JSONNode(token is JObject o ? o[aKey] : null);
        public JSONNode this[int aIndex] => new JSONNode(token is JArray a && aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null);
        public int Count => token is JContainer c ? c.Count : 0;
        public string Value => token == null ? "" : token.Type == JTokenType.String ? (string)token : token.Type == JTokenType.Null ? "null" : token.ToString(Newtonsoft.Json.Formatting.None);
        public override string ToString() => token?.ToString(Newtonsoft.Json.Formatting.None) ?? "";
        public static implicit operator string(JSONNode d) => d?.Value;
    }
}
