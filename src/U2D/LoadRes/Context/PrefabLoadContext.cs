/*
 * Carries the prefab's file name, without prefix, alongside its URL, exposes it through FileName,
 * and reports IsAssetBundle as false.
 */
namespace U2D.LoadRes.Context
{
    using UnityEngine;
    using U2D.DesignPattern;
    using U2D.LoadRes;

    public class PrefabLoadContext : AssetBundleLoadContext
    {
        //文件名称，不带前缀
        string file_name = string.Empty;

        public PrefabLoadContext(string file_name, string url) : base(url)
        {
            this.file_name = file_name;
        }

        /// <summary>
        /// 获得名称
        /// </summary>
        public string FileName
        {
            get
            {
                return file_name;
            }
        }

        public override bool IsAssetBundle
        {
            get
            {
                return false;
            }
        }
    }
}
