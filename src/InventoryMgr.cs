/*
 * Keeps ShowItem objects in one dictionary keyed by an integer index; Init and Dispose empty it,
 * Add inserts or overwrites, and GetItemByIndex looks one up.
 */
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Kernel;
using U2D.Communication;
using U2D.ViewModel.ViewMgrs;

public class InventoryMgr : BaseMgrSingleton<InventoryMgr> {

	private Dictionary<int, ShowItem> items = new Dictionary<int, ShowItem>();

	// Use this for initialization

	public override void Init()
	{
		base.Init();

		if(items == null)
		{
			items = new Dictionary<int, ShowItem>();
		}
		// Init can run again on re-login, so entries left from an earlier session are dropped
		// here.
		if(items.Count>0)
		{
			items.Clear();
		}
	}
	/// <summary>
	/// 结束（Call this function before destroy instance）
	/// </summary>
	public override void Dispose()
	{
		if(items.Count>0)
		{
			items.Clear();
		}
		base.Dispose();
	}

	/// <summary>
	/// Reloggin时是否要重新初始化
	/// </summary>
	public override bool CanReInitialized
	{
		get { return true; }
	}

	/// <summary>
	/// 清空所有Item
	/// </summary>
	public  void ClearAllItem()
    {
        if (items.Count > 0)
        {
            items.Clear();
        }
    }
	

	/// <summary>
	/// Adding again with the same index replaces the earlier item instead of throwing.
	/// </summary>
	public void Add(int index,ShowItem item)
	{
		if(!items.ContainsKey(index))
		{
			items.Add(index,item);
		}
		else
		{
			items[index] = item;
		}
	}

	public ShowItem GetItemByIndex(int index)
	{
		ShowItem meta;
		if(items.TryGetValue(index,out meta))
		{
			return meta;
		}
		
		// An index that was never added gives null.
		return null;
	}

}
