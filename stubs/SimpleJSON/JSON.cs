// Stand-in for SimpleJSON's JSON.Parse: a strict reader of JSON text into the tree of
// JSONNode.cs. Malformed text throws FormatException.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            Reader reader = new Reader(text);
            JSONNode node = reader.ReadValue();
            reader.SkipSpace();
            if (!reader.AtEnd)
            {
                throw reader.Error("text after the JSON value");
            }
            return node;
        }

        private sealed class Reader
        {
            private readonly string text;
            private int pos;

            public Reader(string text)
            {
                this.text = text;
            }

            public bool AtEnd
            {
                get { return pos >= text.Length; }
            }

            public FormatException Error(string what)
            {
                return new FormatException("JSON Parse: " + what + " at position " + pos);
            }

            public void SkipSpace()
            {
                while (!AtEnd && char.IsWhiteSpace(text[pos]))
                {
                    pos++;
                }
            }

            public JSONNode ReadValue()
            {
                SkipSpace();
                if (AtEnd)
                {
                    throw Error("a value is missing");
                }
                char c = text[pos];
                switch (c)
                {
                    case '{': return ReadObject();
                    case '[': return ReadArray();
                    case '"': return new JSONData(ReadString());
                    case 't': return ReadWord("true");
                    case 'f': return ReadWord("false");
                    case 'n': ReadWord("null"); return new JSONData(null);
                }
                if (c == '-' || (c >= '0' && c <= '9'))
                {
                    return ReadNumber();
                }
                // An unquoted word other than true, false or null (such as abc) throws a
                // FormatException here, whereas SimpleJSON's own parser reads such a bare token as
                // a value.
                throw Error("unexpected '" + c + "'");
            }

            private JSONClass ReadObject()
            {
                JSONClass node = new JSONClass();
                pos++;
                SkipSpace();
                if (Take('}'))
                {
                    return node;
                }
                while (true)
                {
                    SkipSpace();
                    if (AtEnd || text[pos] != '"')
                    {
                        throw Error("a key is missing");
                    }
                    string key = ReadString();
                    SkipSpace();
                    Expect(':');
                    node[key] = ReadValue();
                    SkipSpace();
                    if (!Take(','))
                    {
                        Expect('}');
                        return node;
                    }
                }
            }

            private JSONArray ReadArray()
            {
                JSONArray node = new JSONArray();
                pos++;
                SkipSpace();
                if (Take(']'))
                {
                    return node;
                }
                while (true)
                {
                    node.Add(ReadValue());
                    SkipSpace();
                    if (!Take(','))
                    {
                        Expect(']');
                        return node;
                    }
                }
            }

            private string ReadString()
            {
                StringBuilder value = new StringBuilder();
                pos++;
                while (true)
                {
                    if (AtEnd)
                    {
                        throw Error("a string is not closed");
                    }
                    char c = text[pos++];
                    if (c == '"')
                    {
                        return value.ToString();
                    }
                    if (c != '\\')
                    {
                        value.Append(c);
                        continue;
                    }
                    if (AtEnd)
                    {
                        throw Error("an escape is cut short");
                    }
                    char escape = text[pos++];
                    switch (escape)
                    {
                        case '"': value.Append('"'); break;
                        case '\\': value.Append('\\'); break;
                        case '/': value.Append('/'); break;
                        case 'b': value.Append('\b'); break;
                        case 'f': value.Append('\f'); break;
                        case 'n': value.Append('\n'); break;
                        case 'r': value.Append('\r'); break;
                        case 't': value.Append('\t'); break;
                        case 'u':
                            int code;
                            if (pos + 4 > text.Length
                                || !int.TryParse(text.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            {
                                throw Error("a bad \\u escape");
                            }
                            value.Append((char)code);
                            pos += 4;
                            break;
                        default:
                            throw Error("an unknown escape \\" + escape);
                    }
                }
            }

            private JSONData ReadNumber()
            {
                int start = pos;
                while (!AtEnd && "+-.eE0123456789".IndexOf(text[pos]) >= 0)
                {
                    pos++;
                }
                string number = text.Substring(start, pos - start);
                double check;
                if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out check))
                {
                    pos = start;
                    throw Error("a bad number '" + number + "'");
                }
                return new JSONData(number, JSONData.Kind.Literal);
            }

            private JSONData ReadWord(string word)
            {
                if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
                {
                    throw Error("unexpected '" + text[pos] + "'");
                }
                pos += word.Length;
                return new JSONData(word, JSONData.Kind.Literal);
            }

            private bool Take(char c)
            {
                if (!AtEnd && text[pos] == c)
                {
                    pos++;
                    return true;
                }
                return false;
            }

            private void Expect(char c)
            {
                if (!Take(c))
                {
                    throw Error("'" + c + "' expected");
                }
            }
        }
    }
}
