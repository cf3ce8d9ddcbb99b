/*
 * Loads a prefab holding a tk2dSpriteAnimation from an asset bundle, instantiates and renames it,
 * and registers the clone's animation with tk2dx, where GameLoader then looks it up by name.
 */
using UnityEngine;
using U2D.LoadRes.Context;
using tk2dxNS;

public class tk2dSpriteAnimationLoadContext : NGUIPrefabLoadContext
{
	#region 构造
	public tk2dSpriteAnimationLoadContext(string prefabName, string cloneName, string url)
		: base(prefabName, cloneName, url)
	{
		this.prefabName = prefabName;
		this.cloneName = cloneName;
		Version = LoadUtil.Version;
	}

	public tk2dSpriteAnimationLoadContext(string prefabName, string url)
		: base(prefabName, url)
	{
		this.prefabName = prefabName;
		this.cloneName = prefabName;
	}
	#endregion
	#region 重载的方法
	/// <summary>
	/// The base override is not called, so NGUIPrefabLoadContext's own instantiation does not also
	/// run.
	/// </summary>
	public override void DefaultOnLoadComplete()
	{
		GameObject tk2dsaPrefab = (Resource as AssetBundle).Load(prefabName, typeof(GameObject)) as GameObject;
		GameObject clone = Object.Instantiate(tk2dsaPrefab) as GameObject;//必须得做实例化
		clone.name = cloneName;

		tk2dx.CreateSpriteAnimation(clone.GetComponent<tk2dSpriteAnimation>());
	}
	#endregion
}
