/*
 * Loads a text file over WWW and keeps the downloaded text, along with its name, as the resource.
 */
namespace U2D.LoadRes.Context
{
    using UnityEngine;
    using U2D.LoadRes;

    /// <summary>
    /// 加载文本文件
    /// </summary>
    public class TextLoadContext : LoadContext
    {
        private string name;

        public TextLoadContext(string name, string url) : base(url)
        {
            this.name = name;
        }

        /// <summary>
        /// 获得名称
        /// </summary>
        public string FileName
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Only the setter is overridden: it stores the WWW's text, so the inherited getter and the
        /// text property both return a string.
        /// </summary>
        public override object Resource
        {
            set
            {
                WWW www = value as WWW;
                base.Resource = www.text;
            }
        }

        public override bool IsAssetBundle
        {
            get
            {
                return false;
            }
        }

        public virtual string text
        {
            get
            {
                return this.Resource as string;
            }
        }
    }
}
