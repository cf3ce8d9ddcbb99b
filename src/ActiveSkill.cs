/*
 * Holds a general's active skill. The constructor reads its SkillData record once, building a
 * table of per-polar costs and a key/value effect table. The description is rebuilt from that
 * record each time UpdateInfo runs. BaseSkill's Level setter calls UpdateInfo when the level
 * changes; UpdateInfo casts Parent to SgmrzGeneral and fills the X, Y, Z, R and T placeholders.
 * The dictionary properties hand out copies, so only ClearNeedPolarValue and SetNeedPolarValue
 * change the cost table.
 */
using System.Collections.Generic;

public class ActiveSkill : BaseSkill
{
	/// <summary>
	/// Maps a polar name to the amount the skill requires. Only polars with a positive value in the
	/// data record are kept.
	/// </summary>
	private Dictionary<string, int> _needPolarValue;

	/// <summary>
	/// Parsed from the data record's Effect string; for example, "a:1,b:2" gives a→1 and b→2.
	/// </summary>
	private Dictionary<string, string> _effectMap;

	/// <summary>
	/// Starts as the raw template; UpdateDesc replaces it with the filled-in text.
	/// </summary>
	private string _desc;

	/// <summary>
	/// The polar whose text replaces T in the description. It stays empty until it is set from the
	/// server or copied from another skill.
	/// </summary>
	private string _noCostRoundPolar;

	public string Desc
	{
		get
		{
			return _desc;
		}
	}

	public Dictionary<string, int> NeedPolarValue
	{
		get
		{
			// Returns a copy, so editing the result does not change this skill's costs.
			return new Dictionary<string, int>(_needPolarValue);
		}
	}

	public Dictionary<string, string> EffectMap
	{
		get
		{
			return new Dictionary<string, string>(_effectMap);
		}
	}

	public string NoCostRoundPolar
	{
		get
		{
			return _noCostRoundPolar;
		}
		set
		{
			_noCostRoundPolar = value;
		}
	}

	public ActiveSkill(int _classId)
		: base(_classId)
	{
		_needPolarValue = new Dictionary<string, int>();
		_effectMap = new Dictionary<string, string>();
		_desc = GetDataObject<SkillData>().Desc;
		_noCostRoundPolar = string.Empty;
		// A polar with a value of 0 or less is left out, so a key being present means the skill
		// needs that polar.
		for (int i = 0; i < GsConst.POlAR_LIST.Length; i++)
		{
			int polarValue = GetDataObject<SkillData>().GetPolarValue(GsConst.POlAR_LIST[i]);
			if (polarValue > 0)
			{
				_needPolarValue.Add(GsConst.POlAR_LIST[i], polarValue);
			}
		}
		// An empty Effect string leaves the effect map empty.
		if (GetDataObject<SkillData>().Effect.Length <= 0)
		{
			return;
		}
		string[] array = GetDataObject<SkillData>().Effect.Split(',');
		if (array.Length <= 0)
		{
			return;
		}
		// Each comma-separated entry is split on ':' into key and value, and text after a second
		// colon is dropped. An entry without a colon throws IndexOutOfRangeException, and a
		// repeated key throws ArgumentException from Add.
		for (int j = 0; j < array.Length; j++)
		{
			string[] array2 = array[j].Split(':');
			_effectMap.Add(array2[0], array2[1]);
		}
	}

	public override void Dispose()
	{
		base.Dispose();
		_needPolarValue.Clear();
		_effectMap.Clear();
	}

	public void UpdateNeedPolarValue(SgmrzGeneral general)
	{
	}

	public void UpdateDesc(SgmrzGeneral general)
	{
		// Always restarts from the template, so repeated calls do not stack substitutions on text
		// that is already filled.
		_desc = GetDataObject<SkillData>().Desc;
		// Replace substitutes every X in the text, not just the first. A whole-number result
		// prints without decimals: 15.0 becomes "15", while 12.5 stays "12.5".
		if (_desc.Contains("X"))
		{
			double num = UtilFormula.calcSkillEffectX(general, this);
			int num2 = (int)num;
			string value = string.Empty;
			if (num2 == num)
			{
				value = num2.ToString();
			}
			else
			{
				value = num.ToString();
			}
			_desc = _desc.Replace("X", value);
		}
		// Y, Z and R follow the same rule, each with its own formula.
		if (_desc.Contains("Y"))
		{
			double num3 = UtilFormula.calcSkillEffectY(general, this);
			int num4 = (int)num3;
			string value2 = string.Empty;
			if (num4 == num3)
			{
				value2 = num4.ToString();
			}
			else
			{
				value2 = num3.ToString();
			}
			_desc = _desc.Replace("Y", value2);
		}
		if (_desc.Contains("Z"))
		{
			double num5 = UtilFormula.calcSkillEffectZ(general, this);
			int num6 = (int)num5;
			string value3 = string.Empty;
			if (num6 == num5)
			{
				value3 = num6.ToString();
			}
			else
			{
				value3 = num5.ToString();
			}
			_desc = _desc.Replace("Z", value3);
		}
		if (_desc.Contains("R"))
		{
			double num7 = UtilFormula.calcSkillEffectR(general, this);
			int num8 = (int)num7;
			string value4 = string.Empty;
			if (num8 == num7)
			{
				value4 = num8.ToString();
			}
			else
			{
				value4 = num7.ToString();
			}
			_desc = _desc.Replace("R", value4);
		}
		// T becomes GeneralMgr's text for _noCostRoundPolar, using whatever polar was last stored.
		if (_desc.Contains("T"))
		{
			string value5 = U2D.DesignPattern.Singleton<GeneralMgr>.Instance.PolarToChinese(_noCostRoundPolar);
			_desc = _desc.Replace("T", value5);
		}
	}

	public string getAiSelectTactic()
	{
		return GetDataObject<SkillData>().AiSelectTactic;
	}

	public int GetMaxCd()
	{
		return GetDataObject<SkillData>().MaxCd;
	}

	public float GetDamageRate()
	{
		return GetDataObject<SkillData>().DamageRate;
	}

	public int GetNeedRuneNum()
	{
		return GetDataObject<SkillData>().NeedRuneNum;
	}

	public string GetForbiddenSelectRuneClassId()
	{
		return GetDataObject<SkillData>().ForbiddenSelectRuneClassId;
	}

	public string GetName()
	{
		return GetDataObject<SkillData>().Name;
	}

	public void InitFromServer(SkillImpl skillInfo)
	{
		// Level goes through BaseSkill's setter, which calls UpdateInfo when the value changes.
		base.Pos = skillInfo.index;
		base.Level = skillInfo.level;
		_noCostRoundPolar = skillInfo.noCostRoundPolar;
	}

	public void InitFromActiveSkill(ActiveSkill skill)
	{
		base.Level = skill.Level;
		base.Exp = skill.Exp;
		base.ExpToNextLevel = skill.ExpToNextLevel;
		base.Pos = skill.Pos;
		_noCostRoundPolar = skill.NoCostRoundPolar;
	}

	public override void UpdateInfo()
	{
		// Without a parent there is no general to feed the formulas, so the description keeps its
		// previous text.
		if (base.Parent != null)
		{
			SgmrzGeneral general = (SgmrzGeneral)(object)base.Parent;
			UpdateDesc(general);
			UpdateNeedPolarValue(general);
		}
	}

	public void ClearNeedPolarValue()
	{
		_needPolarValue.Clear();
	}

	public void SetNeedPolarValue(string polar, int value)
	{
		// Dictionary.Add throws for a polar that is already present, so call ClearNeedPolarValue
		// before refilling.
		_needPolarValue.Add(polar, value);
	}

	/// <summary>
	/// A skill that needs no runes never selects one. The forbidden list is matched by whole
	/// numbers, so class 1 does not match "12".
	/// </summary>
	public bool CanSelectRune(int runeClassId)
	{
		if (GetNeedRuneNum() == 0)
		{
			return false;
		}
		string forbiddenSelectRuneClassId = GetForbiddenSelectRuneClassId();
		if (System.Text.RegularExpressions.Regex.IsMatch(forbiddenSelectRuneClassId, "\\b" + runeClassId + "\\b"))
		{
			return false;
		}
		return true;
	}
}
