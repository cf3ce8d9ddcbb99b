/*
 * Loads the properties file on first access and caches it together with its path. Each access
 * rebuilds the path and reloads only when it differs from the cached one. A missing file gives an
 * empty Properties, so GetProperty returns null.
 */
using UnityEngine;

namespace U2D.Kernel
{
    /// <summary>
    /// 全局属性，读自Application.streamingAssetsPath下的global.properties
    /// （aaa_ip、aaa_port：账号服务器的地址）。
    /// </summary>
    public static class Global
    {
        private const string FILE_NAME = "global.properties";

        private static Properties properties;
        private static string propertiesPath;

        public static Properties Properties
        {
            get
            {
                // streamingAssetsPath改变时（换了数据目录）重新读取。
                string path = Application.streamingAssetsPath + "/" + FILE_NAME;
                if (properties == null || propertiesPath != path)
                {
                    properties = new Properties(path);
                    propertiesPath = path;
                }
                return properties;
            }
        }

        public static string GetProperty(string key)
        {
            return Properties.GetProperty(key);
        }
    }
}
