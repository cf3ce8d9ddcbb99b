using System.Collections.Generic;

namespace org.json
{
    /// <summary>
    /// 可序列化为 JSON 文本的键值对象：值为 string、long、double、bool、null、嵌套对象或 List&lt;object&gt;。
    /// </summary>
    public interface ISerializeableObject
    {
        Dictionary<string, object>.KeyCollection KeySet { get; }

        object Get(string key);

        void Put(string key, object value);

        /// <summary>JSON 文本。</summary>
        string ToString();
    }
}
