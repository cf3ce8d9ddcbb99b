/*
 * Groups the battles of one map and tracks the lowest and highest dungeon id among them.
 */
using System;
using System.Collections.Generic;

public class MapInfo
{
	public int dugeonStartId;
	public int dugeonEndId;
	public string mapName;
	public string lastMap;
	public string nextMap;
	public string lineName;
	public string BackSprite;
	public string GeneralSprite;
	public string MapLevel;
	public List<BattleInfo> battleList;

	public MapInfo()
	{
		battleList = new List<BattleInfo>();
		// Start begins high and end begins at 0, so the first accepted battle sets both; for
		// example, adding ids 5 and then 3 gives a start of 3 and an end of 5.
		dugeonStartId = 100000;
		dugeonEndId = 0;
	}

	public void AddBattle(BattleInfo info)
	{
		// Battles for another map are ignored. info.mapName must not be null, since Equals is
		// called on it.
		if (!info.mapName.Equals(mapName))
		{
			return;
		}
		if (info.dugeonId < dugeonStartId)
		{
			dugeonStartId = info.dugeonId;
		}
		if (info.dugeonId > dugeonEndId)
		{
			dugeonEndId = info.dugeonId;
		}
		battleList.Add(info);
	}
}
