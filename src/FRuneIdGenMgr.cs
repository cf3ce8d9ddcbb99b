/*
 * Hands out increasing integer ids starting at 1 for Rune objects and keeps a map from id back to
 * rune until the id is freed.
 */
using System.Collections.Generic;
using U2D.Model.Feature;

public class FRuneIdGenMgr : FComponent
{
	public FRuneIdGenMgr()
	{
	}

	public override void AfterAdd()
	{
		this.curId = 1;
		this.idMap = new Dictionary<int, Rune>();
	}

	public override void Dispose()
	{
		this.idMap.Clear();
		this.idMap = null;
	}

	public int allocateId(Rune me)
	{
		// Ids are not reused: freeId only removes the mapping while curId keeps rising.
		int result = this.curId++;
		this.idMap.Add(result, me);
		return result;
	}

	public void freeId(int id)
	{
		this.idMap.Remove(id);
	}

	public Rune getObjectById(int id)
	{
		Rune result;
		// Unknown or freed ids give null.
		if (this.idMap.TryGetValue(id, out result))
		{
			return result;
		}
		return null;
	}

	private int curId;

	private Dictionary<int, Rune> idMap;
}
