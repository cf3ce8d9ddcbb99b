/*
 * Keeps the client's list of one-time benefits in step with the server and joins it with per-type
 * display config from a CSV. Message 10322 replaces the whole list, 10320 updates or adds one
 * entry, and the 10166 hook recomputes dungeon and score progress from the local player. After
 * each change the list is re-sorted: finished benefits first, then by config sortIndex, then by
 * name. SortList and QueryDesc look up the config by the benefit's type with the indexer, so a
 * type with no config row throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Model;
using U2D.Model.Feature.Common;
using U2D.Util;
using UnityEngine;


public  class BenefitMgr : BaseMgrSingleton<BenefitMgr>
{
	#region 常量
	private const string BENEFIT_ETC = "Benefit_csv";
	#endregion
	
	#region 变量
	private Dictionary<string, BenefitConfig> benefigConfDict; //福利名字到配置的映射
	private List<Benefit> benefitLst;
	private Dictionary<string, Benefit> benefitDict;	
	#endregion
	
	/// <summary>
	/// num is progress toward maxNum, and IsFinish is true once num reaches maxNum.
	/// </summary>
	public class Benefit	//福利， 一次性奖励
	{
		public string name;    //服务器的id
		public string type;
		public int num;
		public int maxNum;
		
		public Benefit()
		{
		}
		
		public bool IsFinish
		{
			get { return num >= maxNum; }
		}
	}
	
	private struct BenefitConfig
	{
		public string type;
		public string icon;
		public string desc;
		public int sortIndex;
	}
	
	public BenefitMgr()
	{
	}
	
	public override void Init()
	{
		base.Init();
		LoadEtc();
		benefitLst = new List<Benefit>();		
		
		MessageDispatcher.RegisterCallback(10320, OnMsgBenefit);
		MessageDispatcher.RegisterCallback(10322, OnMsgBenefitList);
		MessageDispatcher.RegisterHook(10166, OnHook);
	}
	public override void Dispose()
	{
		MessageDispatcher.UnregisterCallback(10320, OnMsgBenefit);
		MessageDispatcher.UnregisterCallback(10322, OnMsgBenefitList);
		MessageDispatcher.UnregisterHook(10166, OnHook);
		base.Dispose();
	}
	
	public override bool CanReInitialized
	{
		get { return true; }
	}
	
	private void LoadEtc()
	{
		benefigConfDict = new Dictionary<string, BenefitConfig>();
		
		Hashtable hashtable = ReadFileMgr.ReadCsvConfig(BenefitMgr.BENEFIT_ETC, ".txt");
		if (null == hashtable)
		{
			Singleton<LogManager>.Instance.LogWarning(string.Format("读取配置{0}失败。", BenefitMgr.BENEFIT_ETC));
			return;
		}
			
		foreach (DictionaryEntry de in hashtable)
		{
			string key = de.Key as string;
			Hashtable t = de.Value as Hashtable;
			BenefitConfig conf;
			conf = new BenefitConfig();
			// The row key becomes the type, and Benefit.type is matched against it. A missing
			// sortIndex column leaves it at 0.
			conf.type = key;
			foreach (DictionaryEntry dt in t)
			{
				switch (dt.Key.ToString())
				{
					case "icon":
						conf.icon = dt.Value.ToString();
						break;
					case "desc":
						conf.desc = dt.Value.ToString();
						break;
					case "sortIndex":
						// int.Parse throws if the sortIndex cell is not numeric.
						conf.sortIndex = int.Parse(dt.Value.ToString());
						break;
				}
			}
			benefigConfDict[conf.type] = conf;
		}
	}
	
	private void CreateBenefit(string name, string type, int num, int maxNum)
	{
		Benefit benefit = new Benefit();
		benefit.name = name;
		benefit.type = type;
		benefit.maxNum = maxNum;
		// For these two types the server's num is a remaining count, so progress is maxNum - num.
		// For example, maxNum 3 and num 1 give progress 2.
		if ("daily_cash" == benefit.type || "daily_con" == benefit.type)
		{
			benefit.num = benefit.maxNum - num;
		}
		else
		{
			benefit.num = num;
		}
		benefitLst.Add(benefit);
	}
	
	private void UpdateBenefit(string name, string type, int num, int maxNum)
	{
		if (benefitLst == null)
		{
			return;
		}
		bool findIt = false;
		foreach(Benefit b in benefitLst)
		{
			// Benefits are matched by name only. An existing entry keeps its stored type, and the
			// type argument is used only when no match is found and a new entry is created.
			if (b.name == name)
			{
				b.maxNum = maxNum;
				if ("daily_cash" == b.type || "daily_con" == b.type)
				{
					b.num = b.maxNum - num;
				}
				else
				{
					b.num = num;
				}
				findIt = true;
				break;
			}
		}
		
		if (!findIt)
		{
			CreateBenefit(name, type, num, maxNum);
		}
		SortList();
	}
	
	private void DeleteBenefit(string name)
	{
		if (benefitLst == null)
		{
			return;
		}
		
		foreach (Benefit b in benefitLst)
		{
			if(b.name == name)
			{
				// Removing inside the foreach does not break enumeration because the loop exits
				// right after.
				benefitLst.Remove(b);
				break;
			}
		}
	}
	
	private void RemoveAllBenefit()
	{
		if(benefitLst != null)
			benefitLst.Clear();
	}
	
	public int Count
	{
		get { return benefitLst.Count; }
	}
	
	public bool HasFinishTask
	{
		get 
		{
			foreach (Benefit b in benefitLst)
			{
				if (b.num >= b.maxNum)
				{
					return true;
				}
			}
			return false;
		}
	}
	
	public int GetCanBonusTask()
	{
		int count = 0;
		foreach (Benefit b in benefitLst)
		{
			if (b.num >= b.maxNum)
			{
				count++;
			}
		}
		return count;
	}
	
	/// <summary>
	/// The index refers to the sorted order and throws if it is out of range.
	/// </summary>
	public Benefit GetBenefit(int index)
	{
		return benefitLst[index];
	}
	
	public Benefit GetBenefit(string name)
	{
		foreach(Benefit b in benefitLst)
		{
            if (b.name == name)
			{
				return b;
			}
		}
		return null;
	}
	
	public string QueryIcon(string type)
	{
		BenefitConfig conf;
		if(!benefigConfDict.TryGetValue(type, out conf))
			return null;
		return conf.icon;
	}
	
	public string QueryDesc(string name)
	{
		
		Benefit b = GetBenefit(name);
		BenefitConfig conf;
		if(!benefigConfDict.TryGetValue(b.type, out conf))
			return null;	
		switch(conf.type)
		{
			case "daily_cash":
			case "daily_con":
			case "grand_slam":
				return conf.desc;			
			case "dungeon_goldcoin":
				// For example, maxNum 20 fills the placeholder with 4.
				return string.Format(conf.desc, b.maxNum / 5);
			case "score_cash":
				// For example, maxNum 10 gives the arguments 10 and 1000 + (2 - 1) * 200 = 1200.
				return string.Format(conf.desc, b.maxNum, 1000 + (b.maxNum/5 - 1)* 200);
		}
		return conf.desc;
	}
	
	private void RefreshBenefit(int dungeonId, int score)
	{
		foreach(Benefit b in benefitLst)
		{
			switch(b.type)
			{
				case "dungeon_goldcoin":
					// Progress is capped at maxNum, so these benefits finish once the player
					// reaches the target.
					b.num = Mathf.Min(dungeonId, b.maxNum);
					break;
				case "grand_slam":
				case "score_cash":
					b.num = Mathf.Min(score, b.maxNum);
					break;
			}
		}
		SortList();
	}
	
	private void SortList()
	{
		benefitLst.Sort((x, y) =>
		{
			string type = x.type;
			if (x.IsFinish && !y.IsFinish)
			{
				return -1;
			}
			if (!x.IsFinish && y.IsFinish)
			{
				return 1;
			}
			// Within the same finished state, a lower sortIndex sorts first.
			if (benefigConfDict[type].sortIndex < benefigConfDict[y.type].sortIndex)
			{
				return -1;
			}
			if (benefigConfDict[type].sortIndex > benefigConfDict[y.type].sortIndex)
			{
				return 1;
			}
			return x.name.CompareTo(y.name);
		});
	}
	
	private void OnMsgBenefit(Channel channel, int msgNo, params object[] args)
	{
		BenefitImpl mine = args[0] as BenefitImpl;
		
		UpdateBenefit(mine.name, mine.type, mine.num, mine.maxNum);
	}
	
	private void OnMsgBenefitList(Channel channel, int msgNo, params object[] args)
	{
		RemoveAllBenefit();
		// The full list comes in args[1], while single updates come in args[0].
		BenefitInf[] lst = (BenefitInf[])args[1];
		foreach(BenefitInf b in lst)
		{
			CreateBenefit(b.name, b.type, b.num, b.maxNum);
		}
		SortList();
	}
	
	private void OnHook(int msgNo)
	{
		// With an empty list there is nothing to refresh, so the player is not queried.
		if (benefitLst.Count <= 0)
		{
			return;
		}
		SgmrzPlayer p = Singleton<MeMgr>.Instance.GetMe();
		if(p == null) return;
		int dungeonId = p.DungeonId;
		int score = 0;
		// Adds up the star count of each stored score to give one total for grand_slam and
		// score_cash progress.
		foreach (KeyValuePair<int,int> kv in p.GetFAttrib().DjwsScoreDict)
		{
			score += Singleton<ScoreMgr>.Instance.GetStarNum(kv.Value);
		}
		RefreshBenefit(dungeonId, score);
	}
}
