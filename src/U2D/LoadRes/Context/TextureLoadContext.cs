/*
 * A load context for one image. When the downloader assigns the finished WWW, the setter keeps the
 * decoded texture instead of the request, and any other value is stored unchanged.
 */
using UnityEngine;

namespace U2D.LoadRes.Context
{
	/// <summary>
	/// 下载一张图片：Resource 为 Texture2D。
	/// </summary>
	public class TextureLoadContext : LoadContext
	{
		public TextureLoadContext(string url) : base(url)
		{
		}

		public override bool IsAssetBundle
		{
			get { return false; }
		}

		public override object Resource
		{
			get { return base.Resource; }
			set
			{
				WWW www = value as WWW;
				base.Resource = null != www ? www.texture : value;
			}
		}

		public Texture GetTexture2D()
		{
			return Resource as Texture;
		}
	}
}
