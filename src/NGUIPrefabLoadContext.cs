/*
 * Download context for an asset bundle that holds a prefab. On completion it loads the prefab by
 * name, instantiates it and renames the clone, so other code can locate the clone by that name.
 */
using U2D.LoadRes.Context;
using UnityEngine;

public class NGUIPrefabLoadContext : AssetBundleLoadContext
{
	#region 构造
	public NGUIPrefabLoadContext(string prefabName, string cloneName, string url)
		: base(url)
	{
		this.prefabName = prefabName;
		this.cloneName = cloneName;
		Version = LoadUtil.Version;
	}

	public NGUIPrefabLoadContext(string prefabName, string url)
		: base(url)
	{
		this.prefabName = prefabName;
		// With two arguments, the clone keeps the prefab's name.
		this.cloneName = prefabName;
	}
	#endregion
	#region 华丽的属性
	public string Name
	{
		get
		{
			return cloneName;
		}
	}
	#endregion
	#region 重载的方法
	public override void DefaultOnLoadComplete()
	{
		base.DefaultOnLoadComplete();
		GameObject prefab = (Resource as AssetBundle).Load(prefabName, typeof(GameObject)) as GameObject;
		GameObject clone = Object.Instantiate(prefab) as GameObject;//必须得做实例化
		clone.name = cloneName;
	}
	#endregion
	#region 受保护成员
	protected string prefabName;
	protected string cloneName;
	#endregion
}
