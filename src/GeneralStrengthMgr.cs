/*
 * Computes general strengthening figures from a CSV experience table keyed by level: per-level
 * experience needed, experience a sacrificed general or item gives, levels gained from added
 * experience, experience left over, and stat increases. LoadConfig runs during Init and fills
 * expConfig, which every table lookup reads; before Init, those lookups would hit a null
 * dictionary. Level-up paths use UtilFormula and the max level from GeneralEvolutionMgr, not the
 * table. CalcAddLevel yields an addLevel that calcLeftExpAfterStrength, CalcAddLife and
 * CalcAddAttack take to preview the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;

public class GeneralStrengthMgr : BaseMgrSingleton<GeneralStrengthMgr>
{
    string configFileName = "GeneralExp_csv";
    /// <summary>
    /// Row key parsed as an int level, mapped to that row's columns parsed as ints; "exp" and
    /// "materialExp" are the columns read here.
    /// </summary>
    Dictionary<int, Dictionary<string, int>> expConfig;
    Dictionary<int, string> qualityValueToName;
    Dictionary<string, int> transformExpByLevelOneGeneral;

	public GeneralStrengthMgr()
	{
	}
    public override void Init()
    {
        base.Init();
        LoadConfig();
    }
    public override void Dispose()
    {
        base.Dispose();
    }

    // 读取配置文件
    void LoadConfig() {
        // Created before the null check so lookups return 0 instead of throwing when the file
        // cannot be read.
        expConfig = new Dictionary<int, Dictionary<string, int>>();
        var table = ReadFileMgr.ReadCsvConfig(configFileName,".txt");
        if (table == null)
        {
            return;
        }

        DealWithConfig(table);
    }
    void DealWithConfig(Hashtable table)
    {
        foreach (DictionaryEntry item in table)
        {
            var rowConfig = new Dictionary<string, int>();
            var rows = (Hashtable)item.Value;
            foreach (DictionaryEntry vItem in rows)
            {
                // int.Parse throws on any non-numeric cell, so every column of the table must hold
                // integers.
                rowConfig.Add(vItem.Key.ToString(), int.Parse(vItem.Value.ToString()));
            }
            // Add throws if two row keys parse to the same level, for example "1" and "01".
            expConfig.Add(int.Parse(item.Key.ToString()), rowConfig);
        }
    }

    // 根据等级获取所需要的升级经验
    public int getNeedExpByLevel(int level)
    {
        // Levels outside 1..200 return 0 without a table lookup; a level missing from the table or
        // a row without "exp" also gives 0.
        if(level <= 0 || level > 200)
        {
            return 0;
        }
        Dictionary<string,int> strengthConfig;
        if(!expConfig.TryGetValue(level,out strengthConfig))
        {
            return 0;    
        }          
        int needExp = 0;
        strengthConfig.TryGetValue("exp",out needExp);
        return needExp;
    }


    //计算出副将的经验 
    public int CalcViceGeneralExp(ShowGeneral mainGeneral ,ShowGeneral viceGeneral)
    {
        int classId = viceGeneral.classId;
        int totalExp = 0;
        int level = viceGeneral.level;
        // Material generals give a fixed per-level amount from the table; any other general gives
        // its accumulated experience scaled by quality. The main general is not consulted.
        if(GeneralMgr.Instance.IsMaterialGeneral(classId))
        {           
            totalExp = GetMaterialGeneralExp(level);
        }
        else
        {                  
            totalExp = getAllExp(viceGeneral);
        }
        return totalExp;
    }

    // 获取强化物品可以提升的经验
    public int GetItemAddExp(ShowItem item)
    {
        // Only these three item ids give experience; any other id gives 0, matching IsAddExpItem.
        switch (item.classId)
        {
			case 5026: 
				return 6000;    
			case 5027:
				return 12000;    
			case 5028:
				return 24000;    
			default:
                return 0;      
		}
    }
    public bool IsAddExpItem(ShowItem item)
    {
		if(item.classId == 5026 || item.classId==5027 || item.classId==5028)
		{
			return true;
		}
		return false;
    }
    // 通过级别获取升级卡的经验
    public int GetMaterialGeneralExp(int level)
    {
        Dictionary<string, int> strengthConfig;
        if (!expConfig.TryGetValue(level, out strengthConfig))
        {
            return 0;
        }
        int needExp = 0;
        strengthConfig.TryGetValue("materialExp", out needExp);
        return needExp;

    }  
    /// <summary>
    /// Sums the table "exp" of levels 1 through the general's level, then applies a quality
    /// multiplier and truncates. Example: level 3 with exp 100, 200 and 300 gives 600; quality 4
    /// gives 660, and any unlisted quality such as 1 gives 570.
    /// </summary>
    public int getAllExp(ShowGeneral general)
    {
        int level = general.level;  
        int totalExp = 0;                           
        for (int i = 1; i <= level; i++)                              
        {
            totalExp += getNeedExpByLevel(i);
        }
        if(level == 1)
        {
            totalExp = getNeedExpByLevel(level);
        }
		int quality = general.quality;
		double qualityValue = 0d;
		switch(quality)
		{
			case 2 :
				qualityValue = 1d;
				break;
			case 3 :
				qualityValue = 1.05;
				break;
			case 4 :
				qualityValue = 1.1;
				break;
			case 5 :
				qualityValue = 1.3;
				break;
			default :
				qualityValue = 0.95;
				break;
		}
		return (int)(qualityValue * totalExp);
    }
    // 计算升级到下一等级需要的经验
    public int CalcNeedExpForNextLevel(ShowGeneral general , int addLevel)
    {
        int level = general.level + addLevel;
        return UtilFormula.calcGeneralExpToNextLevel(level, general.quality);
    }
    //是否可以强化 返回false附加描述	   
	public bool MainGeneralCanStrength(ShowGeneral general, System.Text.StringBuilder msg)
	{
		int level = general.level;
		int maxLevel = GeneralEvolutionMgr.Instance.GetMaxLevelByStarAndQuality(general.star,general.quality);
		// Strengthening is refused only when the general is at or above max level and its
		// experience bar is full.
		if (level >= maxLevel && general.exp == general.expToNextLevel)
		{
			msg.Append("武将已经达到最大等级，无法强化！");
			return false;
		}
		return true;
	}

    //计算能提升几个等级
    public int CalcAddLevel(ShowGeneral general , int exp)
    {
        int needExp = CalcNeedExpForNextLevel(general, 0);
        int remainExp = general.exp;     
        int calcExp = exp + remainExp;
        int addLevel = 0;
        int maxLevel = GeneralEvolutionMgr.Instance.GetMaxLevelByStarAndQuality(general.star,general.quality);
        while(calcExp >= needExp)
        {
            if(addLevel + general.level >= maxLevel)
            {
                break;
            }
            addLevel ++;
            calcExp -= needExp;
            needExp = CalcNeedExpForNextLevel(general, addLevel);
        }
        return addLevel;
    }

    // 计算该次强化后 剩余经验值
    public int calcLeftExpAfterStrength(ShowGeneral general , int exp , int addLevel)
    {
        int level = general.level;      
        int maxLevel = GeneralEvolutionMgr.Instance.GetMaxLevelByStarAndQuality(general.star,general.quality);
        int costExp = 0;
        // Past max level there is nothing to keep; an addLevel exactly reaching max keeps the
        // leftover, capped at one full max-level bar.
        if (level + addLevel > maxLevel)
        {
            return 0;
        }else if (level + addLevel == maxLevel)
        {
            // Pays the cost of each level crossed, starting from the current level, using the same
            // formula as CalcAddLevel so both agree on the leftover.
            for (; addLevel > 0; addLevel--)
            {
                costExp += UtilFormula.calcGeneralExpToNextLevel(level, general.quality);
                ++level;
            }
            exp = exp + general.exp - costExp;
            costExp = UtilFormula.calcGeneralExpToNextLevel(maxLevel, general.quality);

            return Math.Min(exp , costExp);
        }
        else
        {
            for (; addLevel > 0; addLevel--)
            {
                costExp += UtilFormula.calcGeneralExpToNextLevel(level , general.quality);
                ++level;
            }
            return exp + general.exp - costExp;
        }
    }
    // 计算生命增加了多少
    public int CalcAddLife(ShowGeneral general , int addLevel)
    {
        // Resolves the live general model from the game id to compare its current life with the
        // life at the new level; a drop is reported as 0.
        var id = (U2D.Model.Feature.Common.PId)IdMgr.Instance.GetObjectById(general.gameId);
        SgmrzGeneral lGeneral = id.GetParents<SgmrzGeneral>();
        int curLife = UtilFormula.calcGeneralLife(lGeneral);
        int newLife =  UtilFormula.calcGeneralLife(general.level + addLevel , general.star,
            lGeneral.GetBasicLifeEffect());

        if(newLife > curLife)
        {
            return newLife - curLife;
        }
        return 0;        
    }
    // 计算攻击力增加了多少
    public int CalcAddAttack(ShowGeneral general , int addLevel)
    {
        var id = (U2D.Model.Feature.Common.PId)IdMgr.Instance.GetObjectById(general.gameId);
        SgmrzGeneral lGeneral = id.GetParents<SgmrzGeneral>(); 
        // The current attack is taken from the model's own level, while the new attack uses the
        // shown general's level plus addLevel.
        int curAttack =UtilFormula.calcGeneralAttack(lGeneral.Level, lGeneral.GetQuality());
        int newAttack = UtilFormula.calcGeneralAttack(general.level + addLevel, lGeneral.GetQuality());
        if(newAttack > curAttack)
        {
            return newAttack - curAttack;
        }

        return 0;

    }
    // 计算满级所需经验
    public int CalcGeneralCanAddExp(ShowGeneral general)
    {       
        int maxLevel = GeneralEvolutionMgr.Instance.GetMaxLevelByStarAndQuality(general.star,general.quality);
        if(general.level > maxLevel)
        {
            return 0;
        }
        int addLevel = 0;
        int costExp = 0;
        // The inclusive bound also counts the bar of the max level itself. Example: level 3 with
        // max 5 sums the costs at levels 3, 4 and 5, minus the experience already held.
        for(;addLevel <= maxLevel - general.level;addLevel++)
        {
            costExp += CalcNeedExpForNextLevel(general,addLevel);
        }
        return costExp - general.exp;
    }
}
