/// <summary>
/// Shared state for skills: level, experience, next-level threshold and slot position. Only the
/// Level setter does more than store its value; it calls the subclass's UpdateInfo, and only when
/// the new level differs.
/// </summary>
public abstract class BaseSkill : U2D.Model.Clone.Basic
{
	protected int _level;

	protected int _exp;

	protected int _expToNextLevel;

	protected int _pos;

	public int Level
	{
		get
		{
			return _level;
		}
		set
		{
			if (_level != value)
			{
				_level = value;
				UpdateInfo();
			}
		}
	}

	public int Exp
	{
		get
		{
			return _exp;
		}
		set
		{
			_exp = value;
		}
	}

	public int ExpToNextLevel
	{
		get
		{
			return _expToNextLevel;
		}
		set
		{
			_expToNextLevel = value;
		}
	}

	public int Pos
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

	public abstract void UpdateInfo();

	public BaseSkill(int _classId)
		: base(_classId)
	{
	}

	public override void Dispose()
	{
		base.Dispose();
	}
}
