// Stands in for SimpleJSON (the small JSON reader the scripts use): JSON.Parse and JSONNode,
// with the members the callers use; the parsing itself is System.Text.Json's.
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        // Invalid text throws (the callers catch and log it).
        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
                return new JSONNode(doc.RootElement.Clone());
        }
    }

    // A node of the parsed reply. A key or index that is not there gives a missing node,
    // which compares equal to null and converts to a null string.
    public class JSONNode
    {
        readonly JsonElement? el;

        internal JSONNode(JsonElement? el) { this.el = el; }

        bool Missing { get { return el == null || el.Value.ValueKind == JsonValueKind.Null || el.Value.ValueKind == JsonValueKind.Undefined; } }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement v;
                if (!Missing && el.Value.ValueKind == JsonValueKind.Object && el.Value.TryGetProperty(key, out v))
                    return new JSONNode(v);
                return new JSONNode(null);
            }
        }

        // By position, in an array or among an object's values.
        public JSONNode this[int i]
        {
            get
            {
                if (i >= 0 && i < Count)
                {
                    if (el.Value.ValueKind == JsonValueKind.Array) return new JSONNode(el.Value[i]);
                    return new JSONNode(el.Value.EnumerateObject().ElementAt(i).Value);
                }
                return new JSONNode(null);
            }
        }

        public int Count
        {
            get
            {
                if (Missing) return 0;
                if (el.Value.ValueKind == JsonValueKind.Array) return el.Value.GetArrayLength();
                if (el.Value.ValueKind == JsonValueKind.Object) return el.Value.EnumerateObject().Count();
                return 0;
            }
        }

        public string Value
        {
            get
            {
                if (Missing) return "";
                switch (el.Value.ValueKind)
                {
                    case JsonValueKind.String: return el.Value.GetString();
                    case JsonValueKind.Number: return el.Value.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    default: return "";
                }
            }
        }

        public double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public int AsInt { get { return (int)AsDouble; } }
        public float AsFloat { get { return (float)AsDouble; } }
        public bool AsBool
        {
            get
            {
                bool b;
                return bool.TryParse(Value, out b) ? b : AsInt != 0;
            }
        }

        public override string ToString() { return Missing ? "" : el.Value.GetRawText(); }

        public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }
        public static explicit operator int(JSONNode n) { return n.AsInt; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null) return (object)a == null || a.Missing;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
