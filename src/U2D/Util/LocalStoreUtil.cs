/*
 * Keeps a typed key-value map in memory, loads it from a tab-separated text file on first use, and
 * rewrites the whole file after every Put or Remove. Each value is saved with its TypeCode name so
 * that loading converts it back; e.g. Put("vol", 3) writes vol, Int32 and 3 separated by tabs, and
 * reloads as an int.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace U2D.Util
{
    /// <summary>
    /// 本地键值存储，保存在Application.persistentDataPath下的LocalStore.txt。
    /// 值保留类型（bool、int、string等），每次修改后写回文件。
    /// 文件每行一项：键、类型、值，以制表符分隔。
    /// </summary>
    public static class LocalStoreUtil
    {
        private const string FILE_NAME = "LocalStore.txt";

        private static Dictionary<string, object> store;
        private static string storePath;

        private static Dictionary<string, object> Store
        {
            get
            {
                // persistentDataPath改变时（换了存储目录）重新读取。
                if (store == null || storePath != Application.persistentDataPath)
                {
                    storePath = Application.persistentDataPath;
                    store = new Dictionary<string, object>();
                    // A null result from ReadFile leaves the store empty.
                    byte[] bytes = LocalFileUtil.ReadFile(FILE_NAME);
                    if (bytes != null)
                    {
                        foreach (string line in Encoding.UTF8.GetString(bytes).Split('\n'))
                        {
                            // Splitting into at most three parts lets a value contain tabs. Lines
                            // with fewer parts, such as the empty one after the final newline, are
                            // skipped.
                            string[] parts = line.Split(new char[] { '\t' }, 3);
                            if (parts.Length == 3)
                            {
                                TypeCode type = (TypeCode)Enum.Parse(typeof(TypeCode), parts[1]);
                                // Enum.Parse and Convert.ChangeType throw on a type name or value
                                // they cannot read.
                                store[parts[0]] = Convert.ChangeType(parts[2], type, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
                return store;
            }
        }

        public static bool HasKey(string key)
        {
            return Store.ContainsKey(key);
        }

        /// <summary>
        /// 没有该键时返回null。
        /// </summary>
        public static object Get(string key)
        {
            object value;
            // Returns the object as held in memory, so its type is the one it was put with, or the
            // saved TypeCode after a reload.
            Store.TryGetValue(key, out value);
            return value;
        }

        public static void Put(string key, object value)
        {
            Store[key] = value;
            Save();
        }

        public static void Remove(string key)
        {
            Store.Remove(key);
            Save();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Store)
            {
                // Values are written with the invariant culture, which matches the invariant parse
                // on load.
                sb.Append(kv.Key).Append('\t').Append(Convert.GetTypeCode(kv.Value)).Append('\t')
                    .Append(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)).Append('\n');
            }
            LocalFileUtil.WriteFile(FILE_NAME, Encoding.UTF8.GetBytes(sb.ToString()));
        }
    }
}
