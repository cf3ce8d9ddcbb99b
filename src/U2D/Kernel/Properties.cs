/*
 * Parses the whole file once in the constructor into a dictionary, so later lookups never touch
 * the disk. A key repeated in the file keeps its last value.
 */
using System.Collections.Generic;
using System.IO;

namespace U2D.Kernel
{
    /// <summary>
    /// 属性文件：每行"键=值"，#开头的行和空行被忽略。
    /// </summary>
    public class Properties
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// 文件不存在时没有任何属性。
        /// </summary>
        public Properties(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                // eq <= 0 skips lines without '=' and lines starting with it, so keys are never
                // empty; blank lines fail the same test.
                if (line.StartsWith("#") || eq <= 0)
                {
                    continue;
                }
                // Only the first '=' splits: "a = b=c" gives key "a" and value "b=c".
                values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        /// <summary>
        /// 没有该属性时返回null。
        /// </summary>
        public string GetProperty(string key)
        {
            string value;
            values.TryGetValue(key, out value);
            return value;
        }

        /// <summary>
        /// 覆盖一个属性（只在内存中，不写回文件）。
        /// </summary>
        public void SetProperty(string key, string value)
        {
            values[key] = value;
        }
    }
}
