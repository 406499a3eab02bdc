// Stand-in for the SimpleJSON library: a small JSON tree of its own (objects, arrays, values),
// with the members the game calls. Reading a missing key gives a placeholder node whose text is
// "" (so AsInt 0, AsBool false); assigning into that placeholder attaches a new object to its
// parent, so data["player"]["nickname"] = "..." builds the path. The compressed form is this
// stand-in's own: the JSON text, GZip-compressed with System.IO.Compression, then Base64.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        /// <summary>Text of a value node; "" for objects, arrays and missing keys.</summary>
        public virtual string Value
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// A key that is not there reads as a placeholder (never null); assigning into the
        /// placeholder adds it to this node. Only objects hold keys.
        /// </summary>
        public virtual JSONNode this[string key]
        {
            get { return new JSONLazy(this, key); }
            set { throw new InvalidOperationException("JSON: a " + GetType().Name + " holds no keys (\"" + key + "\")"); }
        }

        /// <summary>Sets the key to the item (replacing an earlier one).</summary>
        public virtual void Add(string key, JSONNode item)
        {
            this[key] = item;
        }

        /// <summary>Removes the key and returns what it held, or null if it was not there.</summary>
        public virtual JSONNode Remove(string key)
        {
            return null;
        }

        public string AsString
        {
            get { return Value; }
        }

        public int AsInt
        {
            get
            {
                int number;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    return number;
                }
                return (int)AsDouble;
            }
        }

        public float AsFloat
        {
            get
            {
                float number;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0f;
            }
        }

        public double AsDouble
        {
            get
            {
                double number;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0.0;
            }
        }

        /// <summary>"true"/"false" (any case); otherwise a number other than 0 is true.</summary>
        public bool AsBool
        {
            get
            {
                bool isTrue;
                return bool.TryParse(Value, out isTrue) ? isTrue : AsDouble != 0.0;
            }
        }

        internal abstract void WriteTo(StringBuilder text);

        /// <summary>The node as JSON text (JSON.Parse reads it back).</summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            WriteTo(text);
            return text.ToString();
        }

        public string SaveToCompressedBase64()
        {
            byte[] raw = Encoding.UTF8.GetBytes(ToString());
            using (MemoryStream buffer = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(buffer, CompressionLevel.Optimal, true))
                {
                    gzip.Write(raw, 0, raw.Length);
                }
                return Convert.ToBase64String(buffer.ToArray());
            }
        }

        /// <summary>
        /// Reads back what SaveToCompressedBase64 wrote. Text in any other form (empty, not
        /// Base64, not GZip) gives null.
        /// </summary>
        public static JSONNode LoadFromCompressedBase64(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            byte[] packed;
            try
            {
                packed = Convert.FromBase64String(text);
            }
            catch (FormatException)
            {
                return null;
            }
            if (packed.Length < 2 || packed[0] != 0x1f || packed[1] != 0x8b)
            {
                return null;
            }
            string json;
            try
            {
                using (GZipStream gzip = new GZipStream(new MemoryStream(packed), CompressionMode.Decompress))
                using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
                {
                    json = reader.ReadToEnd();
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
            return JSON.Parse(json);
        }

        public static implicit operator JSONNode(string value)
        {
            return new JSONData(value);
        }

        internal static void WriteQuoted(StringBuilder text, string value)
        {
            text.Append('"');
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': text.Append("\\\""); break;
                    case '\\': text.Append("\\\\"); break;
                    case '\n': text.Append("\\n"); break;
                    case '\r': text.Append("\\r"); break;
                    case '\t': text.Append("\\t"); break;
                    case '\b': text.Append("\\b"); break;
                    case '\f': text.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            text.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            text.Append(c);
                        }
                        break;
                }
            }
            text.Append('"');
        }
    }

    /// <summary>A JSON object: string keys in the order they were added.</summary>
    public class JSONClass : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> children = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode child;
                return children.TryGetValue(key, out child) ? child : base[key];
            }
            set
            {
                children[key] = value ?? new JSONData(null);
            }
        }

        public override JSONNode Remove(string key)
        {
            JSONNode removed;
            return children.Remove(key, out removed) ? removed : null;
        }

        internal override void WriteTo(StringBuilder text)
        {
            text.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> child in children)
            {
                if (!first)
                {
                    text.Append(',');
                }
                first = false;
                WriteQuoted(text, child.Key);
                text.Append(':');
                child.Value.WriteTo(text);
            }
            text.Append('}');
        }
    }

    /// <summary>A JSON array (JSON.Parse builds these).</summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public void Add(JSONNode item)
        {
            items.Add(item ?? new JSONData(null));
        }

        internal override void WriteTo(StringBuilder text)
        {
            text.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    text.Append(',');
                }
                items[i].WriteTo(text);
            }
            text.Append(']');
        }
    }

    /// <summary>A JSON value: a string (what the game stores), or a number, true/false or null read by JSON.Parse.</summary>
    public class JSONData : JSONNode
    {
        internal enum Kind { Text, Literal, Null }

        private readonly string text;
        private readonly Kind kind;

        /// <summary>A string value; null makes a JSON null.</summary>
        public JSONData(string value)
        {
            text = value ?? "null";
            kind = value == null ? Kind.Null : Kind.Text;
        }

        /// <summary>A number, true or false, kept as its JSON text.</summary>
        internal JSONData(string literal, Kind kind)
        {
            text = literal;
            this.kind = kind;
        }

        public override string Value
        {
            get { return kind == Kind.Null ? string.Empty : text; }
        }

        internal override void WriteTo(StringBuilder output)
        {
            if (kind == Kind.Text)
            {
                WriteQuoted(output, text);
            }
            else
            {
                output.Append(text);
            }
        }
    }

    /// <summary>
    /// What a missing key reads as: text "", and assigning into it attaches a new object under
    /// the key to its parent (once; later uses go to that object).
    /// </summary>
    internal sealed class JSONLazy : JSONNode
    {
        private readonly JSONNode parent;
        private readonly string key;
        private JSONClass attached;

        public JSONLazy(JSONNode parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        public override JSONNode this[string childKey]
        {
            get { return attached != null ? attached[childKey] : base[childKey]; }
            set { Attach()[childKey] = value; }
        }

        public override void Add(string childKey, JSONNode item)
        {
            Attach().Add(childKey, item);
        }

        public override JSONNode Remove(string childKey)
        {
            return attached != null ? attached.Remove(childKey) : null;
        }

        public override string Value
        {
            get { return attached != null ? attached.Value : string.Empty; }
        }

        private JSONClass Attach()
        {
            if (attached == null)
            {
                attached = new JSONClass();
                parent[key] = attached;
            }
            return attached;
        }

        internal override void WriteTo(StringBuilder text)
        {
            if (attached != null)
            {
                attached.WriteTo(text);
            }
            else
            {
                text.Append("null");
            }
        }
    }
}
