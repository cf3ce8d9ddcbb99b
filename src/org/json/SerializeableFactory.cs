using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace org.json
{
    /// <summary>
    /// 创建 ISerializeableObject：空对象，或解析一段 JSON 对象文本（整数解析为 long，小数为 double）。
    /// </summary>
    public static class SerializeableFactory
    {
        public static ISerializeableObject CreateSerializeableObject()
        {
            return new JsonObject();
        }

        public static ISerializeableObject CreateSerializeableObject(string json)
        {
            int pos = 0;
            object value = ParseValue(json, ref pos);
            JsonObject obj = value as JsonObject;
            if (obj == null)
            {
                throw new FormatException("JSON 文本不是对象");
            }
            return obj;
        }

        private class JsonObject : ISerializeableObject
        {
            private readonly Dictionary<string, object> map = new Dictionary<string, object>();

            public Dictionary<string, object>.KeyCollection KeySet
            {
                get { return map.Keys; }
            }

            public object Get(string key)
            {
                object value;
                map.TryGetValue(key, out value);
                return value;
            }

            public void Put(string key, object value)
            {
                map[key] = value;
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                Write(sb, this);
                return sb.ToString();
            }
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string)
            {
                WriteString(sb, (string)value);
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is JsonObject)
            {
                JsonObject obj = (JsonObject)value;
                sb.Append('{');
                bool first = true;
                foreach (string key in obj.KeySet)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    WriteString(sb, key);
                    sb.Append(':');
                    Write(sb, obj.Get(key));
                }
                sb.Append('}');
            }
            else if (value is IList)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IList)value)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(sb, item);
                }
                sb.Append(']');
            }
            else if (value is IFormattable)
            {
                sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(sb, value.ToString());
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        private static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
            {
                pos++;
            }
        }

        private static object ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length)
            {
                throw new FormatException("JSON 文本不完整");
            }
            char c = s[pos];
            if (c == '{')
            {
                JsonObject obj = new JsonObject();
                pos++;
                SkipSpace(s, ref pos);
                if (s[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    string key = ParseString(s, ref pos);
                    SkipSpace(s, ref pos);
                    Expect(s, ref pos, ':');
                    obj.Put(key, ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (s[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                List<object> list = new List<object>();
                pos++;
                SkipSpace(s, ref pos);
                if (s[pos] == ']')
                {
                    pos++;
                    return list;
                }
                while (true)
                {
                    list.Add(ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (s[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(s, ref pos, ']');
                    return list;
                }
            }
            if (c == '"')
            {
                return ParseString(s, ref pos);
            }
            if (string.CompareOrdinal(s, pos, "true", 0, 4) == 0)
            {
                pos += 4;
                return true;
            }
            if (string.CompareOrdinal(s, pos, "false", 0, 5) == 0)
            {
                pos += 5;
                return false;
            }
            if (string.CompareOrdinal(s, pos, "null", 0, 4) == 0)
            {
                pos += 4;
                return null;
            }
            int start = pos;
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
            {
                pos++;
            }
            string number = s.Substring(start, pos - start);
            long l;
            if (long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
            {
                return l;
            }
            return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static string ParseString(string s, ref int pos)
        {
            Expect(s, ref pos, '"');
            StringBuilder sb = new StringBuilder();
            while (s[pos] != '"')
            {
                char c = s[pos++];
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            pos++;
            return sb.ToString();
        }

        private static void Expect(string s, ref int pos, char c)
        {
            if (pos >= s.Length || s[pos] != c)
            {
                throw new FormatException(string.Format("JSON 文本第 {0} 个字符处应为 '{1}'", pos, c));
            }
            pos++;
        }
    }
}
