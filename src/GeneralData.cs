using U2D.Model.DataObjects;

/// <summary>
/// 武将
/// </summary>
public class GeneralData : CharacterDataObject
{
    /// <summary>
    /// Record for a general, typed as GENERAL. Star is the base star count and MaxStar is the
    /// ceiling.
    /// </summary>
    public int Star;				//基础星数
    public int MaxStar;				//最大星数
    public string Polar;			//属性
    public int BasicLifeEffect;		//承受效果
    public int BasicAttackEffect;	//攻击效果
    public int Skill;				//专属技能
    public int Quality;				//品质Id
    public string GeneralType;		//武将类型-武，智，速
    public int SubType;				//"大众","魏","蜀","吴","群"
    public string IconContainer;	//武将头像容器名
    public string IconAtlas;		//图集名
	public string GeneralAttribType;		//武将属性-力量、智力、敏捷
    
    public GeneralData(int _classId)
        : base(_classId, (int)DataType.GENERAL)
    {
    }
}
