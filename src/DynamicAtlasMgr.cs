/*
 * Keeps a cache of instantiated atlas GameObjects keyed by atlas name, and records which caller
 * keys are using each one. ApplyFor records references on atlases that are already live and sends
 * the rest to one batched asset-bundle download. Each atlas's load context calls
 * AfterLoadAtlasSucc to instantiate the atlas and record the key, while the batch context reports
 * to the caller through BatchDynamicAtlasDelegate. Back releases keys and then evicts atlases once
 * more than MAX_REMAIN_OB are cached. Init must run first: until then atlasDict is null, so Take
 * returns null and ApplyFor calls fail.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using U2D.LoadRes;
using U2D.LoadRes.Context;

//口户逻辑层面的动态图集资源管理
public class DynamicAtlasMgr : U2D.Mgrs.BaseMgrSingleton<DynamicAtlasMgr>
{
	//剩余Atlas数量上限（粗略）
	private const int MAX_REMAIN_OB = 10;
	//文件名和图集的映射
	private Dictionary<string, DynamicAtlas> atlasDict;

	public override void Init()
	{
		atlasDict = new Dictionary<string, DynamicAtlas>();
		
		base.Init();
	}

	public override void Dispose()
	{
		foreach(var pair in atlasDict)
		{
			var atlasItem = pair.Value;
			if(atlasItem != null)
				atlasItem.Destroy();
		}
		atlasDict.Clear();
		
		base.Dispose();
	}

	//返回true表示该系统可以重新初始化
	public override bool CanReInitialized
	{
		get
		{
			return true;
		}
	}
	
	internal delegate void LoadComplete(AssetBundle resouce, string atlasName, string key);
	/// <summary>
	/// If another request already produced a live atlas under this name, only the key is recorded,
	/// so the prefab is not instantiated twice.
	/// </summary>
	private void AfterLoadAtlasSucc(AssetBundle resource, string atlasName, string key)
	{
		DynamicAtlas atlasItem;
		if(atlasDict.TryGetValue(atlasName, out atlasItem))
		{
			if(atlasItem.GetAtlas() != null)
			{
				atlasItem.RecordRef(key);
				return;
			}
		}
		// Drops an entry whose atlas was destroyed, because the Add below throws on a duplicate
		// key.
		atlasDict.Remove(atlasName);
		
		var atlasOb = resource.Load(atlasName, typeof(GameObject)) as GameObject;
		var obj = GameObject.Instantiate(atlasOb) as GameObject;
		// Unity names instantiated copies with a "(Clone)" suffix, so the copy is renamed to the
		// plain atlas name.
		obj.name = atlasName;
		
		atlasItem = new DynamicAtlas(atlasName, obj);
		atlasItem.RecordRef(key);
		
		atlasDict.Add(atlasName, atlasItem);
	}

	internal delegate void LoadFailed(string atlasName, string key);
	private void AfterLoadAtlasFail(string atlasName, string key)
	{
	}

	/// <summary>
	/// Int32.Parse throws if the cached "version" string is not numeric. Every atlas in the list
	/// shares one batch context, so the caller's callbacks depend on the batch outcome rather than
	/// on each atlas.
	/// </summary>
	private void DoLoadAtlas(List<string> atlasNames, string key, BatchDynamicAtlasDelegate batchAtlasDelegate)
	{
		var assetBundleData = U2dLoadResCache.Instance.GetResource<string>("version");
		int assetBundleVersion = Int32.Parse(assetBundleData);

		var batchContext = new XmlBatchLoadContext(U2dLoadResCache.Instance.GetResource<string>("basePath"), assetBundleVersion);
		batchContext.OnLoadComplete 		+= batchAtlasDelegate.HandleSucc;
		batchContext.OnLoadFailed 			+= batchAtlasDelegate.HandleFail;
		
		foreach(var atlasName in atlasNames)
		{
			var ctx = new DynamicAtlasLoadContext(
				AfterLoadAtlasSucc, 
				AfterLoadAtlasFail, 
				atlasName, 
				key,
				LoadUtil.GetResourcePath(string.Format("/Atlas/{0}.unity3d",atlasName))); 
			batchContext.Add(ctx);
		}

		U2DHelper.Instance.StartCoroutine(U2D.DesignPattern.Singleton<LoadResMgr>.Instance.CoroutineRequestDownload(batchContext));
	}

	private void DoLoadAtlas(string atlasName, string key, BatchDynamicAtlasDelegate batchAtlasDelegate)
	{
		List<string> arr = new List<string>();
		arr.Add(atlasName);
		
		DoLoadAtlas(arr, key, batchAtlasDelegate);
	}
	
	/// <summary>
	/// Returns null when Init has not run, when the name is unknown, or when the entry's atlas has
	/// been destroyed.
	/// </summary>
	public GameObject Take(string atlasName)
	{
		if(atlasDict == null)  
			return null;
		
		DynamicAtlas atlasItem;
		if(!atlasDict.TryGetValue(atlasName, out atlasItem))
		{
			return null;
		}
		
		return atlasItem.GetAtlas();
	}
	
	public delegate void RecordComplete(bool isDirect);
	public delegate void RecordFailed();
			
	//记录图集的引用计数	
	public void ApplyFor(string[] atlasNames, string key, RecordComplete succ, RecordFailed fail)
	{
		if(atlasDict == null)
		{
			if(fail != null)
				fail();
			return ;
		}
		
		if(atlasNames == null || atlasNames.Length == 0 || String.IsNullOrEmpty(key))
			return;
		
		var loadNeeded = new List<string>();
		foreach(var atlasName in atlasNames)
		{
			if(String.IsNullOrEmpty(atlasName))
				continue;
			
			DynamicAtlas atlasItem;
			if(!atlasDict.TryGetValue(atlasName, out atlasItem) || atlasItem.GetAtlas() == null)
			{
				loadNeeded.Add(atlasName);
			}
			else
			{
				atlasItem.RecordRef(key);
			}
		}
		
		if(loadNeeded.Count == 0)
		{
			if(succ != null)
				succ(true);
			return;
		}
		
		var batchDelegate = new BatchDynamicAtlasDelegate(succ, fail);
		DoLoadAtlas(loadNeeded, key, batchDelegate);
	}

	public void ApplyFor(string atlasName, string key, RecordComplete succ, RecordFailed fail)
	{
		ApplyFor(new string[] { atlasName }, key, succ, fail);
	}

	public void ApplyFor(List<string> atlasNames, string key, RecordComplete succ, RecordFailed fail)
	{
		ApplyFor(atlasNames.ToArray(), key, succ, fail);
	}
	
	//释放图集的引用计数
	public void Back(string key) 
	{
		if(atlasDict == null)
			return;
		
		foreach(var pair in atlasDict)
		{
			var atlasItem = pair.Value;
			atlasItem.ReleaseRef(key);
		}
		
		UninstallUnusedAtlas();
	}

	public void Back(string atlasName, string key) 
	{
		if(atlasDict == null)
			return;
		
		if(string.IsNullOrEmpty(atlasName) || string.IsNullOrEmpty(key))
			return ;
		
		DynamicAtlas atlasItem = null;
		if(!atlasDict.TryGetValue(atlasName, out atlasItem))
		{
			return;
		}
		if(atlasItem == null)
			return;
		
		atlasItem.ReleaseRef(key);
		
		UninstallUnusedAtlas();
	}

	/// <summary>
	/// Evicts only while more than MAX_REMAIN_OB atlases are cached. An atlas is unused if it has
	/// been destroyed or has no current keys. Example: with 14 cached and 3 unused, 11 would
	/// remain, which is at least 10, so all 3 are destroyed. With 14 cached and 6 unused, 8 would
	/// remain, so only removeCount = 4 are taken from the sorted list. Because 14 - 6 &lt; 10 in
	/// that case, removeCount is always smaller than the number of unused atlases.
	/// </summary>
	private void UninstallUnusedAtlas()
	{
		if(atlasDict.Count <= MAX_REMAIN_OB)
			return;
		
		var unusedItems = new List<DynamicAtlas>();
		
		foreach(var pair in atlasDict)
		{
			var atlasItem = pair.Value;
			
			//存在资源实体
			if(atlasItem.GetAtlas() != null)
			{
				//存在引用记录
				if(atlasItem.HasRef())
				{
					continue;
				}
			}
			
			unusedItems.Add(atlasItem);
		}
		
		if(unusedItems.Count == 0)
			return;
		
		//直接删除
		if(atlasDict.Count - unusedItems.Count >= MAX_REMAIN_OB)
		{
			for(int i = 0; i < unusedItems.Count; ++i)
			{
				var item = unusedItems[i];
				item.Destroy();
				atlasDict.Remove(item.GetAtlasName());
			}
			U2D.DesignPattern.Singleton<LoadResMgr>.Instance.UnloadUnusedAssets();
			return;
		}
		
		//存在部分可用对象，按照使用基数 升序排序，然后删除
		unusedItems.Sort(new RefTimesComparer());
		int removeCount = atlasDict.Count - MAX_REMAIN_OB;
		for(int i = 0; i < removeCount; ++i)
		{
			var item = unusedItems[i];
			item.Destroy();
			atlasDict.Remove(item.GetAtlasName());
		}
		U2D.DesignPattern.Singleton<LoadResMgr>.Instance.UnloadUnusedAssets();
	}

	/// <summary>
	/// Sorts in ascending order of lifetime reference count, so the least-requested atlases are
	/// evicted first.
	/// </summary>
	internal class RefTimesComparer : IComparer<DynamicAtlas>
	{
		public int Compare(DynamicAtlas x, DynamicAtlas y)
		{
			return x.GetTotalRefTimes().CompareTo(y.GetTotalRefTimes());
		}
	} 
}

//批量加载完成后的回调转发
internal class BatchDynamicAtlasDelegate
{
	private DynamicAtlasMgr.RecordComplete recordComplete;
	private DynamicAtlasMgr.RecordFailed recordFailed;

	public BatchDynamicAtlasDelegate(DynamicAtlasMgr.RecordComplete recordComplete, DynamicAtlasMgr.RecordFailed recordFailed)
	{
		this.recordComplete = recordComplete;
		this.recordFailed = recordFailed;
	}

	public void HandleSucc(ILoadContext ctx)
	{
		if(recordComplete != null)
			recordComplete(false);
	}

	public void HandleFail(ILoadContext ctx)
	{
		if(recordFailed != null)
			recordFailed();
	}
}

//单个图集的加载上下文
internal class DynamicAtlasLoadContext : AssetBundleLoadContext
{
	private string atlasName;
	private DynamicAtlasMgr.LoadComplete succ;
	private DynamicAtlasMgr.LoadFailed fail;
	private string key;

	public DynamicAtlasLoadContext(DynamicAtlasMgr.LoadComplete succ, DynamicAtlasMgr.LoadFailed fail, string atlasName, string key, string url)
		: base(url)
	{
		this.atlasName = atlasName;
		this.succ = succ;
		this.fail = fail;
		this.key = key;
	}

	public override void DefaultOnLoadComplete()
	{
		if(succ != null)
			succ(Resource as AssetBundle, atlasName, key);
	}

	public override void DefaultOnLoadFailed()
	{
		if(fail != null)
			fail(atlasName, key);
	}
}

//图集实体及其引用记录
internal class DynamicAtlas
{
	private GameObject atlasOb;
	private string atlasName;
	//累计引用次数
	private int totalRefCount;
	//当前引用者
	private HashSet<string> refKeySet = new HashSet<string>();

	public DynamicAtlas(string atlasName, GameObject gameObject)
	{
		this.atlasName = atlasName;
		atlasOb = gameObject;
		totalRefCount = 0;
	}

	public string GetAtlasName()
	{
		return atlasName;
	}

	public bool IsRef(string key)
	{
		return refKeySet.Contains(key);
	}

	public bool HasRef()
	{
		return refKeySet.Count != 0;
	}

	public void RecordRef(string key)
	{
		if(IsRef(key))
			return;
		
		totalRefCount++;
		refKeySet.Add(key);
	}

	public int GetTotalRefTimes()
	{
		return totalRefCount;
	}

	public void ReleaseRef(string key)
	{
		if(!IsRef(key))
			return;
		
		refKeySet.Remove(key);
	}

	public GameObject GetAtlas()
	{
		return atlasOb;
	}

	/// <summary>
	/// Nulling atlasOb makes GetAtlas return null, so an entry left in the dictionary is treated as
	/// needing a reload.
	/// </summary>
	public void Destroy()
	{
		if(atlasOb != null)
			NGUITools.Destroy(atlasOb);
		atlasOb = null;
	}
}
