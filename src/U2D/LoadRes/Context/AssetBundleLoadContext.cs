/*
 * The setter unwraps a WWW into its assetBundle. Any other value, including an AssetBundle already
 * extracted, is stored as given.
 */
using UnityEngine;

namespace U2D.LoadRes.Context
{
	/// <summary>
	/// 下载资源包：Resource 为 AssetBundle。
	/// </summary>
	public class AssetBundleLoadContext : LoadContext
	{
		public AssetBundleLoadContext(string url) : base(url)
		{
		}

		public override object Resource
		{
			get { return base.Resource; }
			set
			{
				WWW www = value as WWW;
				base.Resource = null != www ? www.assetBundle : value;
			}
		}
	}
}
