/*
 * Parses JSON object text with System.Text.Json's JsonDocument into nested JsonObject maps,
 * List<object> arrays and plain values, and writes such a tree back out with Utf8JsonWriter.
 * ToValue reads by recursing on the element kind; Write writes by recursing on the runtime type. A
 * value of any type Write does not handle is written as its ToString text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace org.json
{
    /// <summary>
    /// 创建 ISerializeableObject：空对象，或解析一段 JSON 对象文本（整数解析为 long，小数为 double）。
    /// 解析和写出交给 System.Text.Json。
    /// </summary>
    public static class SerializeableFactory
    {
        public static ISerializeableObject CreateSerializeableObject()
        {
            return new JsonObject();
        }

        public static ISerializeableObject CreateSerializeableObject(string json)
        {
            // Parse throws on malformed text. Disposing the document on exit is fine because
            // ToValue has already copied every value into new objects.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonObject obj = ToValue(doc.RootElement) as JsonObject;
                if (obj == null)
                {
                    throw new FormatException("JSON 文本不是对象");
                }
                return obj;
            }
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
                // A missing key and a key stored with null both give null.
                map.TryGetValue(key, out value);
                return value;
            }

            public void Put(string key, object value)
            {
                map[key] = value;
            }

            public override string ToString()
            {
                MemoryStream stream = new MemoryStream();
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    // The writer is disposed, and so flushed, before the stream is read; reading
                    // first would miss buffered output.
                    Write(writer, this);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonObject obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj.Put(p.Name, ToValue(p.Value));
                    }
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        list.Add(ToValue(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    // Numbers that fit a long become long, and others become double. For example,
                    // 42 gives 42L, 1.5 gives 1.5, and 9223372036854775808 (one past
                    // long.MaxValue) gives a double.
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    // JSON null, and any other kind, becomes null.
                    return null;
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            if (value is JsonObject)
            {
                JsonObject obj = (JsonObject)value;
                writer.WriteStartObject();
                foreach (string key in obj.KeySet)
                {
                    writer.WritePropertyName(key);
                    Write(writer, obj.Get(key));
                }
                writer.WriteEndObject();
            }
            else if (value is IList)
            {
                // Covers the List<object> that ToValue builds, as well as any other list or array.
                writer.WriteStartArray();
                foreach (object item in (IList)value)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else if (value is IFormattable || value is bool || value == null)
            {
                // Numeric types are IFormattable, so numbers, bools and null are serialized as
                // JSON numbers, true/false and null. String is not IFormattable, so it falls to
                // the last branch as a string value.
                JsonSerializer.Serialize(writer, value);
            }
            else
            {
                writer.WriteStringValue(value.ToString());
            }
        }
    }
}
