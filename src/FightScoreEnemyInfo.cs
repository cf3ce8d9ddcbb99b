/// <summary>
/// Client copy of one fight-score enemy, filled from a FightScoreEnemyInfoImpl and exposed through
/// plain get/set properties. InitFromServer copies every field, while UpdateFromServer copies only
/// the fields whose has* check reports a value.
/// </summary>
public class FightScoreEnemyInfo
{
	public FightScoreEnemyInfo()
	{

	}

	public void InitFromServer(FightScoreEnemyInfoImpl info)
	{
		// Copies all seven fields unconditionally, so anything unset in info overwrites the stored
		// value.
		_level = info.level;
		_name = info.name;
		_gid = info.gid;
		_winFlag = info.winFlag;
		_icon = info.icon;
		_iid = info.iid;
		_dungeonId = info.dungeonId;
	}

	public void Dispose()
	{
		// Only level, name, gid and winFlag are reset; icon, iid and dungeonId keep their values.
		_level = 0;
		_name = null;
		_gid = null;
		_winFlag = false;
	}

	public void UpdateFromServer(FightScoreEnemyInfoImpl info)
	{
		// gid and iid are never updated here, so they keep the values from InitFromServer.
		if (info.hasLevel())
		{
			_level = info.level;
		}

		if (info.hasName())
		{
			_name = info.name;
		}

		if (info.hasIcon())
		{
			_icon = info.icon;
		}

		if (info.hasWinFlag())
		{
			_winFlag = info.winFlag;
		}

		if (info.hasDungeonId())
		{
			_dungeonId = info.dungeonId;
		}
	}

	private int _level;
	public int Level
	{
		get { return _level; }
		set { _level = value; }
	}

	private string _name;
	public string name
	{
		get { return _name; }
		set { _name = value; }
	}

	private string _gid;
	public string Gid
	{
		get { return _gid; }
		set { _gid = value; }
	}

	private bool _winFlag;
	public bool WinFlag
	{
		get { return _winFlag; }
		set { _winFlag = value; }
	}

	private string _icon;
	public string Icon
	{
		get { return _icon; }
		set { _icon = value; }
	}

	private string _iid;
	public string Iid
	{
		get { return _iid; }
		set { _iid = value; }
	}

	private int _dungeonId;
	public int DungeonId
	{
		get { return _dungeonId; }
		set { _dungeonId = value; }
	}


}
