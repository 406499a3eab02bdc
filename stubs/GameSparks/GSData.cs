// Stand-in for GameSparks' GSData (GameSparks.Core): the key/value data of a request or a response
// (ScriptData, Errors). Values are kept as string, long, double, bool, nested GSData or null, in the
// order they were set; JSON gives them back as compact JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GameSparks.Core
{
    public class GSData
    {
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal GSData()
        {
        }

        // Builds data from pairs: key, value, key, value...
        internal GSData(params object[] pairs)
        {
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                Set((string)pairs[i], pairs[i + 1]);
            }
        }

        internal GSData Set(string key, object value)
        {
            if (!values.ContainsKey(key))
            {
                keys.Add(key);
            }
            values[key] = Normalize(value);
            return this;
        }

        public string GetString(string key)
        {
            object value;
            if (!values.TryGetValue(key, out value) || value == null)
            {
                return null;
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is GSData)
            {
                return ((GSData)value).JSON;
            }
            return ValueToJson(value);
        }

        public int? GetInt(string key)
        {
            object value;
            values.TryGetValue(key, out value);
            if (value is long)
            {
                return (int)(long)value;
            }
            if (value is double)
            {
                return (int)(double)value;
            }
            return null;
        }

        public double? GetDouble(string key)
        {
            object value;
            values.TryGetValue(key, out value);
            if (value is long)
            {
                return (long)value;
            }
            if (value is double)
            {
                return (double)value;
            }
            return null;
        }

        public bool? GetBoolean(string key)
        {
            object value;
            values.TryGetValue(key, out value);
            if (value is bool)
            {
                return (bool)value;
            }
            return null;
        }

        public GSData GetGSData(string key)
        {
            object value;
            values.TryGetValue(key, out value);
            return value as GSData;
        }

        public string JSON
        {
            get
            {
                StringBuilder text = new StringBuilder("{");
                for (int i = 0; i < keys.Count; i++)
                {
                    if (i > 0)
                    {
                        text.Append(',');
                    }
                    text.Append(Quote(keys[i])).Append(':').Append(ValueToJson(values[keys[i]]));
                }
                return text.Append('}').ToString();
            }
        }

        public override string ToString()
        {
            return JSON;
        }

        private static object Normalize(object value)
        {
            if (value is int || value is long || value is short || value is byte)
            {
                return Convert.ToInt64(value);
            }
            if (value is float || value is double || value is decimal)
            {
                return Convert.ToDouble(value);
            }
            if (value == null || value is string || value is bool || value is GSData)
            {
                return value;
            }
            return value.ToString();
        }

        private static string ValueToJson(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is string)
            {
                return Quote((string)value);
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is long)
            {
                return ((long)value).ToString(CultureInfo.InvariantCulture);
            }
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return ((GSData)value).JSON;
        }

        private static string Quote(string text)
        {
            StringBuilder result = new StringBuilder("\"");
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': result.Append("\\\""); break;
                    case '\\': result.Append("\\\\"); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            result.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            result.Append(c);
                        }
                        break;
                }
            }
            return result.Append('"').ToString();
        }
    }
}
