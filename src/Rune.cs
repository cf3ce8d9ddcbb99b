/*
 * Wraps one rune's RuneData record. Most properties read and write straight through
 * GetDataObject<RuneData>(), while id, pos, status and wjyRate live on the instance. changeRune
 * overwrites five data fields from another class's record and leaves classId, name and
 * containerName as they were. Per-polar row and column collision marks are created lazily and
 * reset by CleanCollisionChecked.
 */
using System.Collections.Generic;

public class Rune : U2D.Model.Clone.Basic
{
	private int _pos;

	private int _id;

	/// <summary>
	/// Polars already checked along a row. Null means none, as after CleanCollisionChecked.
	/// </summary>
	private Dictionary<string, bool> rowChecked;

	private Dictionary<string, bool> columnChecked;

	/// <summary>
	/// Bit flags: SetStatus replaces all of them, and addStatus ORs one in.
	/// </summary>
	public int status;

	public double wjyRate;

	public int classId
	{
		get
		{
			return GetDataObject<RuneData>().ClassId;
		}
	}

	public int type
	{
		get
		{
			return GetDataObject<RuneData>().Type;
		}
	}

	public int id
	{
		get
		{
			return _id;
		}
		set
		{
			_id = value;
		}
	}

	public int pos
	{
		get
		{
			return _pos;
		}
		set
		{
			_pos = value;
		}
	}

	public string polar
	{
		get
		{
			return GetDataObject<RuneData>().Polar;
		}
		set
		{
			GetDataObject<RuneData>().Polar = value;
		}
	}

	public int polarValue
	{
		get
		{
			return GetDataObject<RuneData>().PolarValue;
		}
		set
		{
			GetDataObject<RuneData>().PolarValue = value;
		}
	}

	public string icon
	{
		get
		{
			return GetDataObject<RuneData>().Icon;
		}
		set
		{
			GetDataObject<RuneData>().Icon = value;
		}
	}

	public string containerName
	{
		get
		{
			return GetDataObject<RuneData>().ContainerName;
		}
	}

	public string runeType
	{
		get
		{
			return GetDataObject<RuneData>().RuneType;
		}
		set
		{
			GetDataObject<RuneData>().RuneType = value;
		}
	}

	public int attack
	{
		get
		{
			return GetDataObject<RuneData>().Attack;
		}
		set
		{
			GetDataObject<RuneData>().Attack = value;
		}
	}

	public string name
	{
		get
		{
			return GetDataObject<RuneData>().Name;
		}
		set
		{
			GetDataObject<RuneData>().Name = value;
		}
	}

	public Rune(int classId)
		: base(classId)
	{
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	/// <summary>
	/// Frees the id before Dispose, so the combat room's generator can hand it out again.
	/// </summary>
	public void DestroyRune(BaseCombatRoom cob)
	{
		cob.GetFRuneIdGenMgr().freeId(_id);
		Dispose();
	}

	public bool HasCollisionChecked(bool asRow, string polar)
	{
		Dictionary<string, bool> dictionary;
		if (asRow)
		{
			dictionary = rowChecked;
		}
		else
		{
			dictionary = columnChecked;
		}
		// A map that was never created counts as no polar checked.
		if (dictionary == null)
		{
			return false;
		}
		return dictionary.ContainsKey(polar);
	}

	public void SetCollisionChecked(bool asRow, string polar)
	{
		Dictionary<string, bool> dictionary;
		if (asRow)
		{
			if (rowChecked == null)
			{
				rowChecked = new Dictionary<string, bool>();
			}
			dictionary = rowChecked;
		}
		else
		{
			if (columnChecked == null)
			{
				columnChecked = new Dictionary<string, bool>();
			}
			dictionary = columnChecked;
		}
		// Add throws if this polar is already marked, so call HasCollisionChecked first or clean
		// between passes.
		dictionary.Add(polar, true);
	}

	public void CleanCollisionChecked()
	{
		rowChecked = null;
		columnChecked = null;
	}

	public void SetStatus(int totalStatus)
	{
		status = totalStatus;
	}

	public void addStatus(int subStatus)
	{
		// Example: status 1 with subStatus 4 gives 5. Adding a bit that is already set changes
		// nothing.
		status |= subStatus;
	}

	public int GetStatus()
	{
		return status;
	}

	public void setWjyRate(double rate)
	{
		wjyRate = rate;
	}

	public double getWjyRate()
	{
		return wjyRate;
	}

	public void changeRune(int _classId)
	{
		// Each line looks up the class's RuneData again. The setters write into the object that
		// GetDataObject<RuneData>() returns for this rune.
		polar = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<RuneData>(_classId).Polar;
		icon = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<RuneData>(_classId).Icon;
		polarValue = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<RuneData>(_classId).PolarValue;
		runeType = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<RuneData>(_classId).RuneType;
		attack = U2D.DesignPattern.Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<RuneData>(_classId).Attack;
	}
}
