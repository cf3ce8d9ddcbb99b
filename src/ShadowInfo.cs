/// <summary>
/// Client copy of one shadow entry, filled from a ShadowInfoImpl and exposed through plain get/set
/// properties. InitFromServer copies every field, while UpdateFromServer copies only fields whose
/// has* check reports a value.
/// </summary>
public class ShadowInfo
{
	public ShadowInfo()
	{

	}

	public void InitFromServer(ShadowInfoImpl info)
	{
		// Copies all seven fields unconditionally.
		_level = info.level;
		_name = info.name;
		_gid = info.gid;
		_winFlag = info.winFlag;
		_icon = info.icon;
		_iid = info.iid;
		_zhanGong = info.zhanGong;
	}

	public void UpdateFromServer(ShadowInfoImpl info)
	{
		// name, gid and iid are never updated here, so they keep the values from InitFromServer.
		if (info.hasIcon())
		{
			_icon = info.icon;
		}

		if (info.hasLevel())
		{
			_level = info.level;
		}

		if (info.hasWinFlag())
		{
			_winFlag = info.winFlag;
		}

		if (info.hasZhanGong())
		{
			_zhanGong = info.zhanGong;
		}
	}

	public void Dispose()
	{
		// Only level, name, gid and winFlag are reset; icon, iid and zhanGong keep their values.
		_level = 0;
		_name = null;
		_gid = null;
		_winFlag = false;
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

	private int _zhanGong;
	public int ZhanGong
	{
		get { return _zhanGong; }
		set { _zhanGong = value; }
	}


}
