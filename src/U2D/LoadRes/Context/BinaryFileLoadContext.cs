/*
 * IsAssetBundle is false, so the WWW result is not turned into an AssetBundle. The setter replaces
 * a WWW with its bytes and stores other values unchanged.
 */
using UnityEngine;

namespace U2D.LoadRes.Context
{
	/// <summary>
	/// 下载一个文件的原始字节：Resource 为 byte[]。
	/// </summary>
	public class BinaryFileLoadContext : LoadContext
	{
		private string fileName;

		public BinaryFileLoadContext(string fileName, string url) : base(url)
		{
			this.fileName = fileName;
		}

		public string FileName
		{
			get { return fileName; }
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
				base.Resource = null != www ? www.bytes : value;
			}
		}
	}
}
