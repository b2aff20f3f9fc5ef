// Stand-in for SimpleJSON's JSONNode: parsing is handed to System.Text.Json. A missing key gives a
// node whose Value is empty.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement element;
        readonly bool present;
        JSONNode(JsonElement element, bool present) { this.element = element; this.present = present; }

        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON)) return new JSONNode(doc.RootElement.Clone(), true);
        }
        public JSONNode this[string aKey]
        {
            get
            {
                if (present && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out JsonElement child))
                    return new JSONNode(child, true);
                return new JSONNode(default(JsonElement), false);
            }
        }
        public string Value
        {
            get
            {
                if (!present) return string.Empty;
                // An object or array gives its raw JSON text here; in SimpleJSON their Value is an
                // empty string.
                return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            }
        }
    }
}
