/*
 * Skill config record holding cooldown, damage rate, AI selection data, forbidden rune types and a
 * required amount per element. GetPolarValue maps an element name to the matching field.
 */
using UnityEngine;
using U2D.Model.DataObjects;
using System.Collections.Generic;

/// <summary>
/// 技能
/// </summary>
public class SkillData : DataObject
{
    public int Level;					//技能等级
    public string Effect;
    public int MaxCd;
    public int NeedRuneNum;
    public int Metal;					//金
    public int Wood;					//木
    public int Earth;					//土
    public int Water;					//水
    public int Fire;					//火
    public string Desc;					//技能说明

    public float DamageRate;
    public string Name;

    public string SkillType;			//符文类型
    public string AiSelectTactic;		//技能选择系数

    public string ForbiddenSelectRuneClassId;  //禁止释放技能的符文类型


    private static Dictionary<string, int> mh;

    public SkillData(int classId): base(classId, (int)DataType.SKILL)
    {
    }

    public int GetPolarValue(string polar)
    {
        // Matching is exact and case-sensitive; any other string, including null, returns 0.
        switch (polar)
        { 
            case "Metal":
                return Metal;
            case "Wood":
                return Wood;
            case "Earth":
                return Earth;
            case "Water":
                return Water;
            case "Fire":
                return Fire;
            default:
                return 0;
        }
    }
}
