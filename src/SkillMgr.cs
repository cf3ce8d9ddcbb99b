/*
 * Resolves active skills in a rune-board combat. UseSkill looks up the acting character and
 * general, logs the use, and charges the cooldown and polar cost through RefreshByUseSkill.
 * DoSkillEffect then picks a handler by the skill's ClassId. Handlers compute amounts with
 * UtilFormula.calcSkillEffectX/Y and the room's random source, queue a general-move sequence and
 * effect animations, and then apply damage, healing, polar changes, rune destruction or statuses
 * through the room, RuneMgr and CombatCharacterStatusMgr. Polars collected while runes are
 * destroyed flow back to UseSkill for a status check before the round ends. The singleton also
 * keeps a name-to-ShowGeneral registry, a pending skill id with its rune indexes, and a table of
 * effect names per skill id, all rebuilt by Init.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.ViewModel.ViewMgrs;
using U2D.Model;
using U2D.Model.Feature;
using U2D.Model.Feature.Common;

/// <summary>
/// Singleton manager built on BaseMgrSingleton. Its collections exist only after Init has run, and
/// CanReInitialized allows Init to run again.
/// </summary>
public class SkillMgr : BaseMgrSingleton<SkillMgr>
{
	/// <summary>
	/// Registry of displayed generals keyed by object name. Lookups by gameId scan it linearly.
	/// ClearObjectNameToGeneral destroys every entry, while DoWhenEndGame only empties the map.
	/// </summary>
	private Dictionary<string,ShowGeneral> objectNameToGeneral;
	/// <summary>
	/// Public table from skill class id to the effect names that id's handler plays. The keys are
	/// the same ids DoSkillEffect dispatches on; for example, 8011 lists both names that
	/// guZhiELaiSkill plays.
	/// </summary>
	public Dictionary<int,string[]> general2Effects;
	/// <summary>
	/// Pending rune indexes that go with waitSkillId. AddWaitRuneIndex keeps them unique and in
	/// insertion order.
	/// </summary>
	private List<int> waitRuneIndexs;
	/// <summary>
	/// Pending skill id. It is reset to 0 by Init, Dispose, DoWhenEndGame and ResetWaitSkillId, so
	/// 0 is its cleared value.
	/// </summary>
	private int waitSkillId;

	public SkillMgr()
	{
	}

	/// <summary>
	/// Builds every collection fresh, so a repeated Init starts from empty state rather than
	/// carrying over entries from a previous run.
	/// </summary>
	public override void Init ()
	{
		base.Init();
		this.waitRuneIndexs = new List<int>();
		this.waitSkillId = 0;
		
		this.objectNameToGeneral = new Dictionary<string, ShowGeneral>();
		// The effect table is rebuilt in a new dictionary, which is required because
		// Dictionary.Add throws ArgumentException on a key that is already present.
		InitGeneral2Effects();
	}

	/// <summary>
	/// Assumes Init has run: ClearWaitIds reads Count on waitRuneIndexs and the registry clear
	/// enumerates objectNameToGeneral, so both must exist. Registered ShowGenerals are destroyed,
	/// not just forgotten, before the base class is torn down.
	/// </summary>
	public override void Dispose ()
	{
		ClearWaitIds();
		ClearObjectNameToGeneral();
		this.waitSkillId = 0;
		base.Dispose ();
	}
	
	/// <summary>
	/// Always true. Since Init recreates all state, running it again after Dispose gives a manager
	/// with no leftover generals, waits or effect entries.
	/// </summary>
	public override bool CanReInitialized
	{
		get { return true; }
	}
	
	/// <summary>
	/// Fills general2Effects in blocks of consecutive ids that share names, mirroring
	/// DoSkillEffect's grouping: most blocks hold five ids, 8056-8080 hold one name for 25 ids, and
	/// 8500 stands alone. Listing an id twice here would make Dictionary.Add throw during Init.
	/// </summary>
	private void InitGeneral2Effects()
	{
		this.general2Effects = new Dictionary<int,string[]> ();
		this.general2Effects.Add(8001,new string[]{"anyingtuxi"});
		this.general2Effects.Add(8002,new string[]{"anyingtuxi"});
		this.general2Effects.Add(8003,new string[]{"anyingtuxi"});
		this.general2Effects.Add(8004,new string[]{"anyingtuxi"});
		this.general2Effects.Add(8005,new string[]{"anyingtuxi"});

		this.general2Effects.Add(8006,new string[]{"feihuoliuxing"});
		this.general2Effects.Add(8007,new string[]{"feihuoliuxing"});
		this.general2Effects.Add(8008,new string[]{"feihuoliuxing"});
		this.general2Effects.Add(8009,new string[]{"feihuoliuxing"});
		this.general2Effects.Add(8010,new string[]{"feihuoliuxing"});
		
		// Two-name entries list effects played by one handler; guZhiELaiSkill plays both of these
		// names.
		this.general2Effects.Add(8011,new string[]{"kuangbao","jiaxue1"});
		this.general2Effects.Add(8012,new string[]{"kuangbao","jiaxue1"});
		this.general2Effects.Add(8013,new string[]{"kuangbao","jiaxue1"});
		this.general2Effects.Add(8014,new string[]{"kuangbao","jiaxue1"});
		this.general2Effects.Add(8015,new string[]{"kuangbao","jiaxue1"});
		
		this.general2Effects.Add(8016,new string[]{"lieyanqiang"});
		this.general2Effects.Add(8017,new string[]{"lieyanqiang"});
		this.general2Effects.Add(8018,new string[]{"lieyanqiang"});
		this.general2Effects.Add(8019,new string[]{"lieyanqiang"});
		this.general2Effects.Add(8020,new string[]{"lieyanqiang"});
		
		this.general2Effects.Add(8021,new string[]{"tuodaoji"});
		this.general2Effects.Add(8022,new string[]{"tuodaoji"});
		this.general2Effects.Add(8023,new string[]{"tuodaoji"});
		this.general2Effects.Add(8024,new string[]{"tuodaoji"});
		this.general2Effects.Add(8025,new string[]{"tuodaoji"});
		
		// hongtianlei is shared by the 8026 and 8031 groups, each paired with its own second name,
		// matching what wanJinYouSkill and caoChuanJieJianSkill play.
		this.general2Effects.Add(8026,new string[]{"hongtianlei","qiandaowangua"});
		this.general2Effects.Add(8027,new string[]{"hongtianlei","qiandaowangua"});
		this.general2Effects.Add(8028,new string[]{"hongtianlei","qiandaowangua"});
		this.general2Effects.Add(8029,new string[]{"hongtianlei","qiandaowangua"});
		this.general2Effects.Add(8030,new string[]{"hongtianlei","qiandaowangua"});
		
		this.general2Effects.Add(8031,new string[]{"hongtianlei","yaozhan"});
		this.general2Effects.Add(8032,new string[]{"hongtianlei","yaozhan"});
		this.general2Effects.Add(8033,new string[]{"hongtianlei","yaozhan"});
		this.general2Effects.Add(8034,new string[]{"hongtianlei","yaozhan"});
		this.general2Effects.Add(8035,new string[]{"hongtianlei","yaozhan"});
		
		this.general2Effects.Add(8036,new string[]{"jufeng","fuzhu1"});
		this.general2Effects.Add(8037,new string[]{"jufeng","fuzhu1"});
		this.general2Effects.Add(8038,new string[]{"jufeng","fuzhu1"});
		this.general2Effects.Add(8039,new string[]{"jufeng","fuzhu1"});
		this.general2Effects.Add(8040,new string[]{"jufeng","fuzhu1"});
		
		this.general2Effects.Add(8041,new string[]{"pohuaiqipan3"});
		this.general2Effects.Add(8042,new string[]{"pohuaiqipan3"});
		this.general2Effects.Add(8043,new string[]{"pohuaiqipan3"});
		this.general2Effects.Add(8044,new string[]{"pohuaiqipan3"});
		this.general2Effects.Add(8045,new string[]{"pohuaiqipan3"});
		
		this.general2Effects.Add(8046,new string[]{"pohuaiqipan2"});
		this.general2Effects.Add(8047,new string[]{"pohuaiqipan2"});
		this.general2Effects.Add(8048,new string[]{"pohuaiqipan2"});
		this.general2Effects.Add(8049,new string[]{"pohuaiqipan2"});
		this.general2Effects.Add(8050,new string[]{"pohuaiqipan2"});
		
		this.general2Effects.Add(8051,new string[]{"xingyun"});
		this.general2Effects.Add(8052,new string[]{"xingyun"});
		this.general2Effects.Add(8053,new string[]{"xingyun"});
		this.general2Effects.Add(8054,new string[]{"xingyun"});
		this.general2Effects.Add(8055,new string[]{"xingyun"});
		
		this.general2Effects.Add(8056,new string[]{"zhensha"});
		this.general2Effects.Add(8057,new string[]{"zhensha"});
		this.general2Effects.Add(8058,new string[]{"zhensha"});
		this.general2Effects.Add(8059,new string[]{"zhensha"});
		this.general2Effects.Add(8060,new string[]{"zhensha"});
		this.general2Effects.Add(8061,new string[]{"zhensha"});
		this.general2Effects.Add(8062,new string[]{"zhensha"});
		this.general2Effects.Add(8063,new string[]{"zhensha"});
		this.general2Effects.Add(8064,new string[]{"zhensha"});
		this.general2Effects.Add(8065,new string[]{"zhensha"});
		this.general2Effects.Add(8066,new string[]{"zhensha"});
		this.general2Effects.Add(8067,new string[]{"zhensha"});
		this.general2Effects.Add(8068,new string[]{"zhensha"});
		this.general2Effects.Add(8069,new string[]{"zhensha"});
		this.general2Effects.Add(8070,new string[]{"zhensha"});
		this.general2Effects.Add(8071,new string[]{"zhensha"});
		this.general2Effects.Add(8072,new string[]{"zhensha"});
		this.general2Effects.Add(8073,new string[]{"zhensha"});
		this.general2Effects.Add(8074,new string[]{"zhensha"});
		this.general2Effects.Add(8075,new string[]{"zhensha"});
		this.general2Effects.Add(8076,new string[]{"zhensha"});
		this.general2Effects.Add(8077,new string[]{"zhensha"});
		this.general2Effects.Add(8078,new string[]{"zhensha"});
		this.general2Effects.Add(8079,new string[]{"zhensha"});
		this.general2Effects.Add(8080,new string[]{"zhensha"});
		
		// 8081-8085 repeat the 8031 names; huanBingZhiJiSkill plays hongtianlei or yaozhan
		// depending on the chosen rune.
		this.general2Effects.Add(8081,new string[]{"hongtianlei","yaozhan"});
		this.general2Effects.Add(8082,new string[]{"hongtianlei","yaozhan"});
		this.general2Effects.Add(8083,new string[]{"hongtianlei","yaozhan"});
		this.general2Effects.Add(8084,new string[]{"hongtianlei","yaozhan"});
		this.general2Effects.Add(8085,new string[]{"hongtianlei","yaozhan"});
		
		// shuimutianhua appears for 8086, 8096 and 8106. DoSkillEffect sends 8086-8090 and
		// 8106-8110 to shuiShiSkill and 8096-8100 to jianShouJianGeSkill, and both handlers play
		// this name.
		this.general2Effects.Add(8086,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8087,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8088,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8089,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8090,new string[]{"shuimutianhua"});
		
		this.general2Effects.Add(8091,new string[]{"tieqi"});
		this.general2Effects.Add(8092,new string[]{"tieqi"});
		this.general2Effects.Add(8093,new string[]{"tieqi"});
		this.general2Effects.Add(8094,new string[]{"tieqi"});
		this.general2Effects.Add(8095,new string[]{"tieqi"});
		
		this.general2Effects.Add(8096,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8097,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8098,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8099,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8100,new string[]{"shuimutianhua"});
		
		this.general2Effects.Add(8101,new string[]{"duxin"});
		this.general2Effects.Add(8102,new string[]{"duxin"});
		this.general2Effects.Add(8103,new string[]{"duxin"});
		this.general2Effects.Add(8104,new string[]{"duxin"});
		this.general2Effects.Add(8105,new string[]{"duxin"});
		
		this.general2Effects.Add(8106,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8107,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8108,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8109,new string[]{"shuimutianhua"});
		this.general2Effects.Add(8110,new string[]{"shuimutianhua"});
		
		this.general2Effects.Add(8111,new string[]{"jiaxue2"});
		this.general2Effects.Add(8112,new string[]{"jiaxue2"});
		this.general2Effects.Add(8113,new string[]{"jiaxue2"});
		this.general2Effects.Add(8114,new string[]{"jiaxue2"});
		this.general2Effects.Add(8115,new string[]{"jiaxue2"});
		
		this.general2Effects.Add(8116,new string[]{"jiaxue1"});
		this.general2Effects.Add(8117,new string[]{"jiaxue1"});
		this.general2Effects.Add(8118,new string[]{"jiaxue1"});
		this.general2Effects.Add(8119,new string[]{"jiaxue1"});
		this.general2Effects.Add(8120,new string[]{"jiaxue1"});
		
		this.general2Effects.Add(8121,new string[]{"xingyun"});
		this.general2Effects.Add(8122,new string[]{"xingyun"});
		this.general2Effects.Add(8123,new string[]{"xingyun"});
		this.general2Effects.Add(8124,new string[]{"xingyun"});
		this.general2Effects.Add(8125,new string[]{"xingyun"});
		
		// Each block of five in 8126-8150 carries a different debuff name. jiangDongZhiHuSkill
		// does not read this table; it builds the played name at runtime from debuff- plus the
		// lower-cased polar in the skill's effect map.
		this.general2Effects.Add(8126,new string[]{"debuff-fire"});
		this.general2Effects.Add(8127,new string[]{"debuff-fire"});
		this.general2Effects.Add(8128,new string[]{"debuff-fire"});
		this.general2Effects.Add(8129,new string[]{"debuff-fire"});
		this.general2Effects.Add(8130,new string[]{"debuff-fire"});
		this.general2Effects.Add(8131,new string[]{"debuff-metal"});
		this.general2Effects.Add(8132,new string[]{"debuff-metal"});
		this.general2Effects.Add(8133,new string[]{"debuff-metal"});
		this.general2Effects.Add(8134,new string[]{"debuff-metal"});
		this.general2Effects.Add(8135,new string[]{"debuff-metal"});
		this.general2Effects.Add(8136,new string[]{"debuff-wood"});
		this.general2Effects.Add(8137,new string[]{"debuff-wood"});
		this.general2Effects.Add(8138,new string[]{"debuff-wood"});
		this.general2Effects.Add(8139,new string[]{"debuff-wood"});
		this.general2Effects.Add(8140,new string[]{"debuff-wood"});
		this.general2Effects.Add(8141,new string[]{"debuff-earth"});
		this.general2Effects.Add(8142,new string[]{"debuff-earth"});
		this.general2Effects.Add(8143,new string[]{"debuff-earth"});
		this.general2Effects.Add(8144,new string[]{"debuff-earth"});
		this.general2Effects.Add(8145,new string[]{"debuff-earth"});
		this.general2Effects.Add(8146,new string[]{"debuff-water"});
		this.general2Effects.Add(8147,new string[]{"debuff-water"});
		this.general2Effects.Add(8148,new string[]{"debuff-water"});
		this.general2Effects.Add(8149,new string[]{"debuff-water"});
		this.general2Effects.Add(8150,new string[]{"debuff-water"});
		
		// 8151-8175 and 8500 share one name; dajiangyou and gmSkill both play it.
		this.general2Effects.Add(8151,new string[]{"feilunzhan"});
		this.general2Effects.Add(8152,new string[]{"feilunzhan"});
		this.general2Effects.Add(8153,new string[]{"feilunzhan"});
		this.general2Effects.Add(8154,new string[]{"feilunzhan"});
		this.general2Effects.Add(8155,new string[]{"feilunzhan"});
		this.general2Effects.Add(8156,new string[]{"feilunzhan"});
		this.general2Effects.Add(8157,new string[]{"feilunzhan"});
		this.general2Effects.Add(8158,new string[]{"feilunzhan"});
		this.general2Effects.Add(8159,new string[]{"feilunzhan"});
		this.general2Effects.Add(8160,new string[]{"feilunzhan"});
		this.general2Effects.Add(8161,new string[]{"feilunzhan"});
		this.general2Effects.Add(8162,new string[]{"feilunzhan"});
		this.general2Effects.Add(8163,new string[]{"feilunzhan"});
		this.general2Effects.Add(8164,new string[]{"feilunzhan"});
		this.general2Effects.Add(8165,new string[]{"feilunzhan"});
		this.general2Effects.Add(8166,new string[]{"feilunzhan"});
		this.general2Effects.Add(8167,new string[]{"feilunzhan"});
		this.general2Effects.Add(8168,new string[]{"feilunzhan"});
		this.general2Effects.Add(8169,new string[]{"feilunzhan"});
		this.general2Effects.Add(8170,new string[]{"feilunzhan"});
		this.general2Effects.Add(8171,new string[]{"feilunzhan"});
		this.general2Effects.Add(8172,new string[]{"feilunzhan"});
		this.general2Effects.Add(8173,new string[]{"feilunzhan"});
		this.general2Effects.Add(8174,new string[]{"feilunzhan"});
		this.general2Effects.Add(8175,new string[]{"feilunzhan"});
		this.general2Effects.Add(8500,new string[]{"feilunzhan"});
	}
	
	/// <summary>
	/// Resets per-game state. Unlike ClearObjectNameToGeneral, it drops registered ShowGenerals
	/// without calling Destroy on them.
	/// </summary>
	public void DoWhenEndGame()
	{
		ClearWaitIds();
		this.objectNameToGeneral.Clear();
		this.waitSkillId = 0;
	}

	/// <summary>
	/// Assigns through the indexer, so an existing name is silently replaced; the previous
	/// ShowGeneral is not destroyed here.
	/// </summary>
	public void AddObjectNameToShowGeneral(string objectName, ShowGeneral general)
	{
		this.objectNameToGeneral[objectName] = general;
	}

	/// <summary>
	/// Destroys each registered ShowGeneral, then empties the map. Destroy must not add to or
	/// remove from objectNameToGeneral, since changing a Dictionary during a foreach over its Keys
	/// throws InvalidOperationException.
	/// </summary>
	public void ClearObjectNameToGeneral()
	{
		foreach(string key in this.objectNameToGeneral.Keys)
		{
			ShowGeneral general = this.objectNameToGeneral[key];
			general.Destroy();
		}
		this.objectNameToGeneral.Clear();
	}

	/// <summary>
	/// Returns null for an unknown name instead of throwing, by checking ContainsKey before using
	/// the indexer.
	/// </summary>
	public ShowGeneral GetShowGeneralByObjectName(string objectName)
	{
		if(this.objectNameToGeneral.ContainsKey(objectName))
		{
			return this.objectNameToGeneral[objectName];
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Reverse lookup by gameId through a linear scan. Returns string.Empty when no entry matches,
	/// and the first match in dictionary enumeration order if several entries share the id.
	/// </summary>
	public string GetObjectNameByShowGeneralId(int id)
	{
		string res = string.Empty;
		foreach(string key in this.objectNameToGeneral.Keys)
		{
			ShowGeneral general = this.objectNameToGeneral[key];
			if(general.gameId == id)
			{
				res = key;
				break;
			}
		}
		return res;
	}

	/// <summary>
	/// Same scan as GetObjectNameByShowGeneralId but returns the ShowGeneral, or null when none has
	/// this gameId. res is overwritten on each pass, so only the early return yields a match.
	/// </summary>
	public ShowGeneral GetShowGeneralById(int id)
	{
		ShowGeneral res = null;
		foreach(string key in this.objectNameToGeneral.Keys)
		{
			res = this.objectNameToGeneral[key];
			if(res.gameId == id)
			{
				return res;
			}
		}
		return null;
	}

	/// <summary>
	/// The Count check only skips a Clear that would do nothing. The list object itself is kept, so
	/// a reference obtained from GetWaitRuneIndexs sees it emptied.
	/// </summary>
	public void ClearWaitIds()
	{
		if(this.waitRuneIndexs.Count != 0)
		{
			this.waitRuneIndexs.Clear();
		}
	}

	/// <summary>
	/// Forwards the table unchanged to the FightDlg dialog as a SetSkillInfo message; 26 and the
	/// null string are passed to DlgMgr.SendMsg as given.
	/// </summary>
	public void SetSkillInfo(Hashtable table)
	{
		DlgMgr.SendMsg("FightDlg", (string)null, 26, "SetSkillInfo", table);
	}

	/// <summary>
	/// Charges one skill use: stores the cooldown as an absolute round and deducts the skill's
	/// polar cost from the player. It needs a skill at skillPos, since the result of GetSkillByPos
	/// is used without a null check.
	/// </summary>
	public void RefreshByUseSkill(BaseCombatRoom cob, SgmrzCombatCharacter player, SgmrzCombatGeneral general, int skillPos)
	{
		CombatActiveSkill skill = general.GetSkillByPos<CombatActiveSkill>(skillPos);
		int curRound = cob.GetRound ();
		// Cd holds the round at which the cooldown ends, not a countdown. At round 4 with GetMaxCd
		// 3, Cd becomes 7, and readers show Cd minus the current round, which is 3 at round 4 and
		// 0 at round 7.
		skill.getFActive().Cd = curRound + skill.GetMaxCd ();
		
		// Each cost is negated into a change map, so a cost of 5 on some polar becomes -5 and
		// AddPlayerPolar subtracts it. An empty NeedPolarValue sends an empty map.
		Dictionary<string, int> polarMap = skill.NeedPolarValue;
		Dictionary<string, int> changeMap = new Dictionary<string, int> ();
		foreach(string polar in polarMap.Keys)
		{
			changeMap.Add(polar,-polarMap[polar]);
		}
		cob.AddPlayerPolar(changeMap,player.Id);
	}

	/// <summary>
	/// Queues two player animations. Type 3 carries a snapshot of every polar in GsConst.POlAR_LIST
	/// as read at call time. Type 6 carries generalId's remaining cooldown as Cd minus round, which
	/// is not clamped at 0 here, unlike SendRefreshSkillInfo.
	/// </summary>
	private void SendRefreshSkill(SgmrzCombatCharacter player, CombatActiveSkill skill, int generalId, int round)
	{
		Dictionary<string,int> polarMap = new Dictionary<string, int>();
		foreach(string polar in GsConst.POlAR_LIST)
		{
			int polaValue = player.GetFPolar().GetPolar(polar);
			polarMap.Add(polar,polaValue);
		}

		Hashtable aniTable = new Hashtable ();
		aniTable ["type"] = 3;
		aniTable ["id"] = player.Id;
		aniTable ["polarMap"] = polarMap;
		CombatMgr.Instance.AddPlayerAni(aniTable);
		
		//播放技能冷却变量动画
		Hashtable aniTable2 = new Hashtable();
		aniTable2["type"] = 6;
		aniTable2["id"] = player.Id;
		aniTable2["generalId"] = generalId;
		aniTable2["cd"] = skill.getFActive().Cd - round;
		aniTable2["isActive"] = skill.getFActive().IsActive;
		CombatMgr.Instance.AddPlayerAni(aniTable2);
	}

	/// <summary>
	/// Entry point for one skill use, and the order of steps matters. Cost and cooldown are charged
	/// before DoSkillEffect, so checkCostRound inside a handler sees the post-cost polar.
	/// collisionPolars is filled during rune destruction before the status check reads it. The
	/// round ends at the end even when a handler returns early without doing anything.
	/// </summary>
	public void UseSkill(BaseCombatRoom room, int operatorId, int generalId, int skillPos, int[] runes)
	{
		//先計算怒氣
		PId objectInfo = (PId)IdMgr.Instance.GetObjectById(operatorId);
		SgmrzCombatCharacter player = objectInfo.GetParents<SgmrzCombatCharacter>();
		
		objectInfo = (PId)IdMgr.Instance.GetObjectById(generalId);
		SgmrzCombatGeneral general = objectInfo.GetParents<SgmrzCombatGeneral>();
		CombatActiveSkill skill = general.GetSkillByPos<CombatActiveSkill>(skillPos);

		// Only SgmrzCombatPlayer characters get a player-operator log entry; every use, by any
		// character, is recorded in the combat operator log.
		if(player is SgmrzCombatPlayer)
		{
			room.GetFPlayerOperatorLog().AddUseSkillLog(operatorId,generalId,0,runes);
		}
		room.GetFCombatOperatorLog().RecordUseSkill(operatorId,generalId,skillPos,runes);

		player.AddUsedSkill(room.GetRound(), general.GetGeneralType());

		//刷新該武將cd與怒氣
		RefreshByUseSkill(room,player,general,skillPos);
		//技能生效
		List<string> collisionPolars = new List<string>(5);
		DoSkillEffect(player,skill,runes,collisionPolars);
		
		//在卡碰撞生效後，執行對方是否要變狀態
		Hashtable statusParams = new Hashtable ();
		statusParams["collisionPolars"] = collisionPolars;
		// Status ids 6 to 10 are evaluated for the player after the skill resolves, and receive
		// the collected polars under the collisionPolars key.
		CombatCharacterStatusMgr.Instance.statusEffect (player, new int[]{ 6, 7, 8, 9, 10 }, statusParams);
		
		// Both guide checks run on every use. Each one returns immediately unless its own guide is
		// unfinished and the room has its combat type.
		TryGc2SkillTipsAfterUseSkill();
		TryGc3SkillTipsAfterUseSkill();
		
		// Ends the round after all effects and animations have been queued, whatever DoSkillEffect
		// did.
		room.EndRound();
	}
	
	/// <summary>
	/// Queues the second combat guide's skill tip only when that guide is unfinished and the
	/// current room's combat type is 14. The ActionGuide is given TryGc2SkillTipsSeq as the step
	/// and FinishGc2SkillTips, which reports whether the tips are done.
	/// </summary>
	private void TryGc2SkillTipsAfterUseSkill()
	{
		if(GuideMgr.Instance.IsFinishGuideByType("guideCombat2"))
		{
			return;
		}
		
		BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom ();
		if(room.GetCombatType() != 14)
		{
			return;
		}
		
		// A new parallel sequence is started so the guide step is queued separately from the skill
		// animations, under key -1.
		ParSequence parSeq = SeqMgr.Instance.StartNewParSeq();
		parSeq.Add(-1, new ActionGuide(TryGc2SkillTipsSeq,null,FinishGc2SkillTips,null));
	}
	
	private void TryGc2SkillTipsSeq(Hashtable table)
	{
		GuideCombat2Mgr.Instance.Gc2TrySkillTips();
	}
	
	private bool FinishGc2SkillTips(Hashtable table)
	{
		return GuideCombat2Mgr.Instance.IsFinishSkillTips();
	}
	
	/// <summary>
	/// Same gating as TryGc2SkillTipsAfterUseSkill, but with the third guide's key, combat type 15
	/// and GuideCombat3Mgr.
	/// </summary>
	private void TryGc3SkillTipsAfterUseSkill()
	{
		if(GuideMgr.Instance.IsFinishGuideByType("guideComabt3"))
		{
			return;
		}
		
		BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom ();
		if(room.GetCombatType() != 15)
		{
			return;
		}
		
		ParSequence parSeq = SeqMgr.Instance.StartNewParSeq();
		parSeq.Add(-1, new ActionGuide(TryGc3SkillTipsSeq,null,FinishGc3SkillTips,null));
	}
	
	private void TryGc3SkillTipsSeq(Hashtable table)
	{
		GuideCombat3Mgr.Instance.Gc3TrySkillTips();
	}
	
	private bool FinishGc3SkillTips(Hashtable table)
	{
		return GuideCombat3Mgr.Instance.IsFinishSkillTips();
	}

	/// <summary>
	/// Dispatches by skill ClassId, mostly in groups of five consecutive ids. 8056-8080, 8126-8150
	/// and 8151-8175 are groups of 25, and shuiShiSkill takes the split groups 8086-8090 and
	/// 8106-8110. An id outside every group, such as 8200, falls through and nothing happens. The
	/// skill's Parent is cast to SgmrzCombatGeneral and passed to each handler as the acting
	/// general.
	/// </summary>
	public void DoSkillEffect(SgmrzCombatCharacter player, CombatActiveSkill skill, int[] runes, List<string> collisionPolars)
	{
		int skillId = skill.ClassId;
		// Every handler receives this parent general, and CreateGeneralMoveSeq uses its ClassId
		// and Star.
		SgmrzCombatGeneral guanyu = (SgmrzCombatGeneral)skill.Parent;
		if(skillId == 8001 || skillId == 8002 || skillId == 8003 || skillId == 8004 || skillId == 8005)
		{
			wuShengSkill(player,skill,guanyu);
			return;
		}
		else if(skillId == 8006 || skillId == 8007 || skillId == 8008 || skillId == 8009 || skillId == 8010)
		{
			baiBuChuangYangSkill(player,skill,guanyu);
			return;
		}
		else if(skillId == 8011 || skillId == 8012 || skillId == 8013 || skillId == 8014 || skillId == 8015)
		{
			guZhiELaiSkill(player,skill,guanyu);
			return;
		}
		//常勝
		else if(skillId == 8016 || skillId == 8017 || skillId == 8018 || skillId == 8019 || skillId == 8020)
		{
			changShengSkill(player,skill,guanyu);
			return;
		}
		//天下無敵
		else if(skillId == 8021 || skillId == 8022 || skillId == 8023 || skillId == 8024 || skillId == 8025)
		{
			tianXiaWuDiSkill(player,skill,guanyu);
			return;
		}
		else if(skillId == 8026 || skillId == 8027 || skillId == 8028 || skillId == 8029 || skillId == 8030)
		{
			wanJinYouSkill(player,skill,guanyu,runes,collisionPolars);
			return;
		}
		else if(skillId == 8031 || skillId == 8032 || skillId == 8033 || skillId == 8034 || skillId == 8035)
		{
			caoChuanJieJianSkill(player,skill,guanyu,runes,collisionPolars);
			return;
		}
		//媚人心計
		else if(skillId == 8036 || skillId == 8037 || skillId == 8038 || skillId == 8039 || skillId == 8040)
		{
			meiRenXinJiSkill(player,skill,guanyu);
			return;
		}
		//横掃千軍
		else if(skillId == 8041 || skillId == 8042 || skillId == 8043 || skillId == 8044 || skillId == 8045)
		{
			hengShaoQianJunSkill(player,skill,guanyu,runes,collisionPolars);
			return;
		}
		//過河拆橋
		else if(skillId == 8046 || skillId == 8047 || skillId == 8048 || skillId == 8049 || skillId == 8050)
		{
			guoHeChaiQiaoSkill(player,skill,guanyu,runes,collisionPolars);
			return;
		}
		//虎將
		else if(skillId == 8051 || skillId == 8052 || skillId == 8053 || skillId == 8054 || skillId == 8055)
		{
			huJiangSkill(player,skill,guanyu,runes,collisionPolars);
			return;
		}
		//狼顾之相
		else if(skillId == 8056 || skillId == 8057 || skillId == 8058 || skillId == 8059 || skillId == 8060 || 
		        skillId == 8061 || skillId == 8062 || skillId == 8063 || skillId == 8064 || skillId == 8065 || 
		        skillId == 8066 || skillId == 8067 || skillId == 8068 || skillId == 8069 || skillId == 8070 || 
		        skillId == 8071 || skillId == 8072 || skillId == 8073 || skillId == 8074 || skillId == 8075 || skillId == 8076 ||
            	skillId == 8077 || skillId == 8078 || skillId == 8079 || skillId == 8080)
		{
			langGuZhiXiangSkill(player,skill,guanyu,collisionPolars);
			return;
		}
		//換兵計
		else if(skillId == 8081 || skillId == 8082 || skillId == 8083 || skillId == 8084 || skillId == 8085)
		{
			huanBingZhiJiSkill(player,skill,guanyu,runes,collisionPolars);
			return;
		}
		else if(skillId == 8091 || skillId == 8092 || skillId == 8093 || skillId == 8094 || skillId == 8095)
		{
			yeHuoLiaoYuanSkill(player,skill,guanyu,collisionPolars);			
			return;
		}
		else if(skillId == 8096 || skillId == 8097 || skillId == 8098 || skillId == 8099 || skillId == 8100)
		{
			jianShouJianGeSkill(player,skill,guanyu);			
			return;
		}
		else if(skillId == 8101 || skillId == 8102 || skillId == 8103 || skillId == 8104 || skillId == 8105)
		{
			kuRouJiSkill(player,skill,guanyu,runes,collisionPolars);
			return;
		}
		//水市 邏輯一樣
		else if(skillId == 8086 || skillId == 8087 || skillId == 8088 || skillId == 8089 || skillId == 8090 || 
            	skillId == 8106 || skillId == 8107 || skillId == 8108 || skillId == 8109 || skillId == 8110)
		{
			shuiShiSkill(player,skill,guanyu);
			return;
		}
		//妙手回春
		else if(skillId == 8111 || skillId == 8112 || skillId == 8113 || skillId == 8114 || skillId == 8115)
		{
			miaoShouHuiChunSkill(player,skill,guanyu);
			return;
		}
		//理義人心
		else if(skillId == 8116 || skillId == 8117 || skillId == 8118 || skillId == 8119 || skillId == 8120)
		{
			liYiRenXinSkill(player,skill,guanyu);
			return;
		}
		//仲山浪
		else if(skillId == 8121 || skillId == 8122 || skillId == 8123 || skillId == 8124 || skillId == 8125)
		{
			zhongshanlang_skill(player,skill,guanyu);
			return;
		}
		//江东之虎
		else if(skillId == 8126 || skillId == 8127 || skillId == 8128 || skillId == 8129 || skillId == 8130 || 
		        skillId == 8131 || skillId == 8132 || skillId == 8133 || skillId == 8134 || skillId == 8135 || 
		        skillId == 8136 || skillId == 8137 || skillId == 8138 || skillId == 8139 || skillId == 8140 || 
		        skillId == 8141 || skillId == 8142 || skillId == 8143 || skillId == 8144 || skillId == 8145 || 
		        skillId == 8146 || skillId == 8147 || skillId == 8148 || skillId == 8149 || skillId == 8150)
		{
			jiangDongZhiHuSkill(player,skill,guanyu);
			return;
		}
		//大江游 邏輯一樣
		else if(skillId == 8151 || skillId == 8152 || skillId == 8153 || skillId == 8154 || skillId == 8155 || 
        		skillId == 8156 || skillId == 8157 || skillId == 8158 || skillId == 8159 || skillId == 8160 || 
                skillId == 8161 || skillId == 8162 || skillId == 8163 || skillId == 8164 || skillId == 8165 || 
                skillId == 8166 || skillId == 8167 || skillId == 8168 || skillId == 8169 || skillId == 8170 || 
                skillId == 8171 || skillId == 8172 || skillId == 8173 || skillId == 8174 || skillId == 8175)
		{
			dajiangyou(player,skill,guanyu);
			return;
		}			
		else if(skillId == 8500)
		{
			gmSkill(player,skill,guanyu);
			return;
		}
	}
	
	/// <summary>
	/// Increments room.NoCostRound when the player's current value for polar is strictly above
	/// minNum: with minNum 5, a value of 6 increments and a value of 5 does not. Handlers call it
	/// last, parsing minNum from the effect map's polarValue, so that key must exist whenever
	/// NoCostRoundPolar is non-empty, or the indexer throws KeyNotFoundException.
	/// </summary>
	private void checkCostRound(SgmrzCombatCharacter player , int minNum , string polar)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;

		if (room == null)
		{
			return;
		}
		int value = player.GetFPolar().GetPolar(polar);
		if( value > minNum )
		{
			int NoCostRound = room.NoCostRound;
			NoCostRound++;
			room.NoCostRound = NoCostRound;
		}
	}

	/// <summary>
	/// Builds one type 25 animation listing cooldowns of the position-0 active skill of each given
	/// general. generalNum is the full list count, but null generals and generals without that
	/// skill are skipped without using an index, so the keys general1 to generalN are contiguous
	/// and N can be smaller than generalNum.
	/// </summary>
	public void SendRefreshSkillInfo(BaseCombatRoom room, int playerId, List<SgmrzCombatGeneral> generalList, int curRound)
	{

		int index = 1;
		Hashtable generalifEquipJadeClasspHT = new Hashtable ();
		generalifEquipJadeClasspHT ["type"] = 25;
		generalifEquipJadeClasspHT ["id"] = playerId;
		generalifEquipJadeClasspHT ["generalNum"] = generalList.Count;
		foreach(SgmrzCombatGeneral general in generalList)
		{
			if(general == null)
			{
				continue;
			}
			
			CombatActiveSkill activeSkill = general.GetSkillByPos<CombatActiveSkill>(0);
			if(activeSkill == null)
			{
				continue;
			}
			
			Hashtable effectDataifEquipJadeClasspHT = new Hashtable ();
			effectDataifEquipJadeClasspHT ["generalId"] = general.Id;
			// Cd is an absolute round, so the remaining count is Cd minus curRound, clamped at 0:
			// Cd 7 at round 9 shows 0 rather than -2.
			effectDataifEquipJadeClasspHT ["cd"] = Math.Max(0, activeSkill.getFActive().Cd - curRound);
			effectDataifEquipJadeClasspHT ["isActive"] = activeSkill.getFActive().IsActive;

			generalifEquipJadeClasspHT ["general" + index] = effectDataifEquipJadeClasspHT;
			index++;

		}

		CombatMgr.Instance.AddPlayerAni (generalifEquipJadeClasspHT);
	}

	/// <summary>
	/// Queues the move and effect animations, then passes X to room.ReceiveDamage with player.Id.
	/// No random roll and no rune is involved.
	/// </summary>
	private void dajiangyou(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action().PlaySkillEffect (0, player.Id, player.OpponentId, 1, "feilunzhan").PlaySound (1, general.ClassId.ToString ());
		// The formula result is a floating value truncated toward zero by the int cast, so 149.9
		// deals 149.
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		
		room.ReceiveDamage(player.Id,num,3);
		
	}

	/// <summary>
	/// Deals X as damage, doubled on a critical roll. The move and effect are queued before the
	/// room null check, so they are queued even when the method then returns.
	/// </summary>
	private void wuShengSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		
		SkillEffectMgr.Instance.Action().PlaySkillEffect (player.Id, player.OpponentId, 1, "anyingtuxi").PlaySound (-1, general.ClassId.ToString ());
		

		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}

		int num = (int)UtilFormula.calcSkillEffectX(general,skill);

		// Y is scaled by 100 and compared with a Random(10000) draw, so Y = 12.5 sets the
		// threshold at 1250 within that range. On a hit, X 300 becomes 600.
		int criticalRate = (int)(UtilFormula.calcSkillEffectY(general,skill) * 100);
		if(room.GetFRandom().Random(10000) < criticalRate)
		{
			num *= 2;
		}
		
		room.ReceiveDamage(player.Id,num,3);


		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}

	}

	/// <summary>
	/// Deals X, but deals the enemy's full MaxLife instead when every gate passes. The gates are:
	/// enemy below half life, combat type 2, a dungeon level that is not a multiple of 5, and a
	/// Random(100) draw under Y taken as a whole number.
	/// </summary>
	private void baiBuChuangYangSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}

		PId objectInfo = (PId)IdMgr.Instance.GetObjectById(player.OpponentId);
		if (objectInfo == null)
		{
			return;
		}
		SgmrzCombatCharacter enemy = objectInfo.GetParents<SgmrzCombatCharacter>();
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		
		int enemyLife = enemy.Life;
		// Strictly below half: with MaxLife 1000, Life 499 qualifies (998 < 1000) and Life 500
		// does not.
		if(enemyLife * 2 < enemy.MaxLife)
		{
			int criticalRate = (int)UtilFormula.calcSkillEffectY(general,skill);
			// Because && short-circuits, the room's random source is drawn only when the type and
			// level checks pass, which shifts every later draw in the room.
			if(room.GetCombatType() == 2 && room.GetDungeonLevel() % 5  > 0 && room.GetFRandom().Random(100) < criticalRate )
			{
				num = enemy.MaxLife;
			}
		}

		SkillEffectMgr.Instance.Action().PlaySkillEffect(player.Id, player.OpponentId, 1, "feihuoliuxing").PlaySound(-1, general.ClassId.ToString());
		room.ReceiveDamage(player.Id,num,3);

		
		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}

	/// <summary>
	/// Deals X damage and heals the player by Y, with no roll. The heal number shown and the amount
	/// passed to Recover are the same truncated Y.
	/// </summary>
	private void guZhiELaiSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}

		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		
		int recNum = (int)UtilFormula.calcSkillEffectY(general,skill);

		SkillEffectMgr.Instance.Action().PlaySkillEffect (player.Id, player.OpponentId, 1, "kuangbao").PlaySound (-1, string.Format( "{0}/kuangbao",general.ClassId.ToString ()));

		SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, 2, "jiaxue1").PlaySound (1, string.Format("{0}/life", general.ClassId.ToString ())).PlayLifeNumber(2, player.Id, player.OpponentId, 2, recNum);
		room.ReceiveDamage(player.Id,num,3);
		room.Recover(player.Id,recNum);

		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}

	/// <summary>
	/// Deals X and adds Y to one polar picked from GsConst.POlAR_LIST with the room's random
	/// source. The same picked polar is both shown and applied.
	/// </summary>
	private void changShengSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);

		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		int anger = (int)UtilFormula.calcSkillEffectY(general,skill);

		// Random(Length) is used directly as an array index, so the draw must stay below the list
		// length.
		string angerPolar = GsConst.POlAR_LIST[room.GetFRandom().Random(GsConst.POlAR_LIST.Length)];
		
		Dictionary<string, int> polarMap = new Dictionary<string, int>();
		polarMap.Add(angerPolar, anger);
		
		SkillEffectMgr.Instance.Action().PlaySkillEffect (player.Id, player.OpponentId, 1, "lieyanqiang").PlaySound (-1, general.ClassId.ToString ());
		SkillEffectMgr.Instance.Action ().PlayAngerNumber (player.Id, player.OpponentId, 2, angerPolar, anger);
		room.ReceiveDamage(player.Id,num,3);
		room.AddPlayerPolar(polarMap,player.Id);

		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Deals X, multiplied on a successful roll by the effect map's value. With value 1.5, X 200
	/// becomes 300, and a fractional product is truncated by the int cast.
	/// </summary>
	private void tianXiaWuDiSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}

		Dictionary<string,string> effectData = skill.EffectMap;
		
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		int magnification = (int)(UtilFormula.calcSkillEffectY (general, skill) * 100);
		// The random draw happens before CanTriggerRate, so during guideCombat2 the roll is still
		// consumed even though the boost is refused.
		if(room.GetFRandom().Random(10000) < magnification && CanTriggerRate())
		{
			// The multiplier is parsed with the invariant culture, so 1.5 reads as one and a half
			// regardless of the device locale.
			num = (int)(num * double.Parse(effectData["value"], System.Globalization.CultureInfo.InvariantCulture));
		}

		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action().PlaySkillEffect (player.Id, player.OpponentId, 1, "tuodaoji").PlaySound (-1, general.ClassId.ToString ());
		room.ReceiveDamage(player.Id,num,3);
		
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// False only while the current guide type is exactly guideCombat2; a null or empty guide type
	/// allows triggering.
	/// </summary>
	private bool CanTriggerRate()
	{
		string curType = GuideMgr.Instance.GetCurGuideType();
		if(string.IsNullOrEmpty(curType) == false && curType.Equals("guideCombat2"))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Converts every rune at the given board indexes through RuneMgr.changeRune with 8, resolves
	/// the resulting collisions, then deals X. All indexes are checked before any effect: one empty
	/// cell returns with nothing played or applied, although UseSkill has already charged the cost.
	/// </summary>
	private void wanJinYouSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general , int[] runeIndexs , List<string> collisionPolars)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		if(runeIndexs == null)
		{
			return;
		}
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);

		Dictionary<string,string> effectData = skill.EffectMap;

		Rune[] runeList = room.GetRuneList();
		
		List<int> removeIndexs = new List<int> ();
		List<Rune> removeRunes = new List<Rune>();
		
		// Indexes go straight into runeList, so an out-of-range value throws
		// IndexOutOfRangeException; an empty array passes this loop and plays the effects with no
		// runes.
		for(int i = 0 ; i < runeIndexs.Length ; i++ )
		{
			Rune rune = runeList [ runeIndexs [i] ];
			if(rune == null)
			{
				return;
			}
			// changeRune receives each rune's own pos rather than the index that was passed in.
			removeIndexs.Add(rune.pos);
			removeRunes.Add(rune);
		}
		
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		// The whole set of selected runes is handed to the effect, and the sound call is scaled by
		// the number of runes.
		SkillEffectMgr.Instance.Action().PlaySkillEffect (player.Id, player.OpponentId, removeRunes.ToArray(), "hongtianlei").PlaySound (-1 * removeRunes.ToArray().Length, string.Format("{0}/hongtianlei", general.ClassId.ToString()));
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, 1, "qiandaowangua").PlaySound (1, string.Format("{0}/qiandaowangua", general.ClassId.ToString()));
		RuneMgr.Instance.changeRune(removeIndexs,8,room);
		
		List<Dictionary<int, Hashtable>> runeAniDatasList = new List<Dictionary<int, Hashtable>>();
		Dictionary<int, List<Rune>> removedRunesLogs = new Dictionary<int, List<Rune>>();
		// Fresh, empty log containers are passed here; only collisionPolars outlives this call,
		// and the logs are dropped when the method returns.
		RuneMgr.Instance.DoCollisionEffect(room, removedRunesLogs, runeAniDatasList, collisionPolars);
		
		room.ReceiveDamage(player.Id,num,3);
		
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}

	/// <summary>
	/// Uses only runeIndexs[0], so an empty array throws IndexOutOfRangeException. The rune is
	/// destroyed first, then its type decides the effect: an addpolar rune moves polar from enemy
	/// to player, a rune whose polar is attack deals X, and any other rune is only destroyed.
	/// </summary>
	private void caoChuanJieJianSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general , int[] runeIndexs , List<string> collisionPolars)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		PId objectInfo = (PId)IdMgr.Instance.GetObjectById(player.OpponentId);
		if (objectInfo == null)
		{
			return;
		}
		SgmrzCombatCharacter enemy = objectInfo.GetParents<SgmrzCombatCharacter>();
		if(runeIndexs == null)
		{
			return;
		}
		Rune[] runeList = room.GetRuneList();
		
		int runeIndex = runeIndexs[0];
		Rune rune = runeList [runeIndex];
		if(rune == null)
		{
			return;
		}
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action().PlaySkillEffect (player.Id, player.OpponentId, new Rune[]{ rune }, "hongtianlei").PlaySound (-1, string.Format("{0}/hongtianlei", general.ClassId.ToString()));
		Dictionary<string,string> effectData = skill.EffectMap;
		int value = int.Parse (effectData ["value"]);
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		
		int criticalRate = (int)UtilFormula.calcSkillEffectY(general,skill);
		// A Random(100) draw under Y doubles the amount read from the effect map's value before it
		// is capped.
		if(room.GetFRandom().Random(100) < criticalRate)
		{
			value *= 2;
		}
		
		Dictionary<string,int> polarMap = new Dictionary<string, int>();
		Dictionary<string,int> enemyPolarMap = new Dictionary<string, int>();
		
		Hashtable removeRuneIndexs = new Hashtable();
		RuneMgr.Instance.AddRuneToDestroyList(room,rune,removeRuneIndexs);
		RuneMgr.Instance.DestroyRuneBySkill(room,removeRuneIndexs,0,false,false, collisionPolars);
		// The local rune reference can still be read after DestroyRuneBySkill, so its type and
		// polar are checked after it has left the board.
		if(rune.runeType.Equals("addpolar"))
		{
			// The transfer cannot exceed what the enemy holds: value 10, doubled to 20, with the
			// enemy holding 7, moves exactly 7, shown as -7 for the enemy and +7 for the player.
			value = Math.Min(value,enemy.GetFPolar().GetPolar(rune.polar));
			polarMap.Add(rune.polar,value);
			enemyPolarMap.Add(rune.polar,-value);
			SkillEffectMgr.Instance.Action().PlayAngerNumber(player.Id,player.OpponentId,1,rune.polar,-value);
			SkillEffectMgr.Instance.Action().PlayAngerNumber(player.Id,player.OpponentId,2,rune.polar,value);
			room.AddPlayerPolar(polarMap,player.Id);
			room.AddPlayerPolar(enemyPolarMap,enemy.Id);
		}
		else if(rune.polar.Equals("attack"))
		{
			SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, 1, "yaozhan").PlaySound (1, string.Format("{0}/yaozhan", general.ClassId.ToString()));
			room.ReceiveDamage(player.Id,num,3);
		}
		
		
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}

	/// <summary>
	/// Deals X, then on a Random(100) draw under Y pushes back the cooldowns of a random subset of
	/// the enemy's generals by the effect map's round count. The UI is refreshed only for that
	/// subset.
	/// </summary>
	private void meiRenXinJiSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		
		PId objectInfo = (PId)IdMgr.Instance.GetObjectById(player.OpponentId);
		if (objectInfo == null)
		{
			return;
		}
		SgmrzCombatCharacter enemy = objectInfo.GetParents<SgmrzCombatCharacter>();

		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action().PlaySkillEffect (0, player.Id, player.OpponentId, 1, "jufeng").PlaySound (1, general.ClassId.ToString());
		
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		room.ReceiveDamage(player.Id,num,3);
		
		Dictionary<string, string> effectData = skill.EffectMap;
		
		int triggerRate = (int)UtilFormula.calcSkillEffectY(general,skill);
		// Parsed even when the roll fails, so the round key must always be present in the effect
		// map.
		int effectRound = int.Parse (effectData ["round"]);

		if(room.GetFRandom().Random(100) < triggerRate)
		{
			// Chooses how many generals to affect, from 1 up to 5. With more generals than that,
			// random removals trim the copy down to exactly that many.
			int random = 1 + room.GetFRandom().Random(5);

			int removeIndex = 0;
			List<SgmrzCombatGeneral> generalList = enemy.GetAllCombatGeneral();
			List<SgmrzCombatGeneral> changeList = new List<SgmrzCombatGeneral>();

			if(generalList.Count > 0)
			{
				for(int i = 0 ; i < generalList.Count ; i++)
				{
					changeList.Add(generalList[i]);
				}
				// Removes Count minus random entries: 5 generals with random 2 remove 3 picks and
				// keep 2, while 2 generals with random 4 keep both.
				if(generalList.Count > random)
				{
					for(int i = generalList.Count - random ; removeIndex < i ; removeIndex++)
					{
						int removePos = room.GetFRandom().Random(changeList.Count);
						changeList.RemoveAt(removePos);
					}
				}
			}
			int curRound = room.GetRound();
			foreach(SgmrzCombatGeneral general2 in changeList)
			{
				if(general2 == null)
				{
					continue;
				}
				List<CombatActiveSkill> skillList = general2.getAllSkill<CombatActiveSkill>();
				if(skillList == null || skillList.Count == 0)
				{
					continue;
				}
				
				foreach(CombatActiveSkill skill2 in skillList)
				{
					// Cooldowns are absolute rounds, so an expired Cd is first raised to curRound
					// and the delay counts from now. Cd 3 at round 6 with effectRound 2 becomes 8;
					// Cd 10 becomes 12.
					int cd = skill2.getFActive().Cd;
					cd = Mathf.Max(cd,curRound);
					cd += effectRound;
					skill2.getFActive().Cd = cd;
					skill2.getFActive().RefreshSkill(enemy,room);
				}
			}
			
			//有武將冷卻技能刷新
			SkillEffectMgr.Instance.Action ().PlaySkillEffectAtUI (player.Id, player.Id, player.OpponentId, 1, "fuzhu1", "FightDlg");
			// Refreshes only the affected generals, sending them under enemy.Id.
			SendRefreshSkillInfo(room, enemy.Id, changeList, curRound);
		}
		
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Destroys the whole row of the chosen rune and scales X by the attack runes in that row. Each
	/// rune whose polar is attack counts 1, and each rune of type attack_B adds 2, checked
	/// independently. A row with 3 attack-polar runes, one of them attack_B, gives X times 5; a row
	/// with none deals 0.
	/// </summary>
	private void hengShaoQianJunSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general , int[] runeIndexs , List<string> collisionPolars)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		if(runeIndexs == null)
		{
			return;
		}
		Rune[] runeList = room.GetRuneList();
		
		int runeIndex = runeIndexs[0];
		Rune rune = runeList [ runeIndex ];
		if(rune == null)
		{
			return;
		}
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, rune, 5, "pohuaiqipan3").PlaySound (1, general.ClassId.ToString());		
		
		int columns = RuneMgr.Instance.GetMaxColumn();
		int pos = rune.pos;
		
		// The row comes from the chosen rune's pos. BuildIndex then walks every column of that
		// row, and empty cells are skipped before their fields are read.
		int row = RuneMgr.Instance.GetY(pos);
		
		int removeAttackRuneNum = 0;
		int attackBNum = 0;
		
		Hashtable removedRuneIndexs = new Hashtable();
		for(int tempC = 0 ; tempC < columns ; tempC++)
		{
			int index = RuneMgr.Instance.BuildIndex(tempC, row);
			
			if( runeList[index] == null)
			{
				continue;
			}
			
			if(runeList[index].polar.Equals("attack"))
			{
				removeAttackRuneNum ++;
			}
			if(runeList[index].runeType.Equals("attack_B"))
			{
				attackBNum ++;
			}
			
			RuneMgr.Instance.AddRuneToDestroyList(room, runeList[index], removedRuneIndexs);
		}
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		// Damage is applied before DestroyRuneBySkill runs, so it is based on the row as it stood
		// before collisions.
		num *= removeAttackRuneNum + attackBNum * 2;

		room.ReceiveDamage(player.Id,num,3);
		
		RuneMgr.Instance.DestroyRuneBySkill(room, removedRuneIndexs,0,false,false, collisionPolars);
		
		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Column counterpart of hengShaoQianJunSkill: the same counting and the same X multiplier over
	/// every row of the chosen rune's column, with damage applied before destruction.
	/// </summary>
	private void guoHeChaiQiaoSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general , int[] runeIndexs , List<string> collisionPolars)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		if(runeIndexs == null)
		{
			return;
		}
		Rune[] runeList = room.GetRuneList();
		int runeIndex = runeIndexs[0];
		
		Rune rune = runeList [ runeIndex ];
		if(rune == null)
		{
			return;
		}
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, rune, 6, "pohuaiqipan2").PlaySound (1, general.ClassId.ToString());
		
		int rows = RuneMgr.Instance.GetMaxRow();
		int pos = rune.pos;
		// The column is taken from the rune's pos, and each row index is combined with it through
		// BuildIndex.
		int column = RuneMgr.Instance.GetX(pos);
		
		int removeAttackRuneNum = 0;
		int attackBNum = 0;
		
		Hashtable removedRuneIndexs = new Hashtable();
		for(int tempR = 0 ; tempR < rows ; tempR++)
		{
			int index = RuneMgr.Instance.BuildIndex(column, tempR);
			
			if( runeList[index] == null)
			{
				continue;
			}
			
			if(runeList[index].polar.Equals("attack"))
			{
				removeAttackRuneNum ++;
			}
			
			if(runeList[index].runeType.Equals("attack_B"))
			{
				attackBNum ++;
			}
			
			RuneMgr.Instance.AddRuneToDestroyList(room, runeList[index], removedRuneIndexs);
		}
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		num *= removeAttackRuneNum + attackBNum * 2;

		room.ReceiveDamage(player.Id,num,3);
		
		RuneMgr.Instance.DestroyRuneBySkill(room, removedRuneIndexs,0,false,false, collisionPolars);
		
		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Destroys the chosen rune's neighbours, found through GsConst.DIR_LIST, and scales X the same
	/// way as the row and column skills. The chosen rune serves as the centre and the animation
	/// target; only indexes returned for the directions go on the destroy list.
	/// </summary>
	private void huJiangSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general , int[] runeIndexs , List<string> collisionPolars)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		if(runeIndexs == null)
		{
			return;
		}
		Rune[] runeList = room.GetRuneList();
		
		int runeIndex = runeIndexs[0];
		
		Rune rune = runeList [ runeIndex ];
		if(rune == null)
		{
			return;
		}
		
		int pos = rune.pos;
		
		int attackNum = 0;
		int attackBNum = 0;
		
		Hashtable removedRuneIndexs = new Hashtable();
		for(int i = 0 ; i < GsConst.DIR_LIST.Length ; i++)
		{
			int dir = GsConst.DIR_LIST[i];
			
			// -1 marks a direction that leads off the board, and that direction is skipped.
			int index = RuneMgr.Instance.GetIndexByDir(pos, dir);
			
			if(index == -1)
			{
				continue;
			}
			
			if(runeList[index] == null)
			{
				continue;
			}
			
			// Compared with == instead of Equals; for strings both compare by value.
			if(runeList[index].polar == "attack")
			{
				attackNum ++;
			}
			if(runeList[index].runeType.Equals("attack_B"))
			{
				attackBNum ++;
			}
			
			RuneMgr.Instance.AddRuneToDestroyList(room, runeList[index], removedRuneIndexs);
		}

		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (player.Id, player.OpponentId, new Rune[]{ rune }, "xingyun").PlaySound (-1, general.ClassId.ToString());
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		num *= attackNum + attackBNum * 2;
		
		room.ReceiveDamage(player.Id,num,3);
		
		RuneMgr.Instance.DestroyRuneBySkill(room, removedRuneIndexs,0,false,false, collisionPolars);
		
		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Destroys every rune of the effect map's polar and deals X for each ten such runes, counting
	/// the remainder in tenths. With X 50 and 23 runes, the damage is 50*2 + 50*3/10 = 115. With 4
	/// runes it is 20, and with none it is 0.
	/// </summary>
	private void langGuZhiXiangSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general , List<string> collisionPolars)
	{
		
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		Dictionary<string,string> effectData = skill.EffectMap;
		string polar = effectData["polar"].ToString();
		
		List<Rune> removeRunes = RuneMgr.Instance.GetRunesByPolar(room,polar);

		int num = (int)UtilFormula.calcSkillEffectX(general,skill);

		int removeSize = removeRunes.Count;
		int num10 = removeSize % 10;
		// Splitting into whole tens and a remainder keeps integer division from dropping a partial
		// ten, although num*num10/10 still truncates: X 7 with 3 runes gives 2.
		int maxNum = num * (removeSize / 10) + num * num10 / 10;
		Hashtable removedRuneIndexs = new Hashtable();
		
		foreach(Rune removeRune in removeRunes)
		{
			RuneMgr.Instance.AddRuneToDestroyList(room, removeRune, removedRuneIndexs);
		}

		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		// Here the runes are destroyed before damage is dealt, the reverse of the row, column and
		// neighbour skills.
		RuneMgr.Instance.DestroyRuneBySkill(room, removedRuneIndexs,0,false,false, collisionPolars);
		
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, 1, "zhensha").PlaySound (1, general.ClassId.ToString());
		
		room.ReceiveDamage(player.Id,maxNum,3);
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Uses runeIndexs[0]. An addpolar rune wipes the enemy's whole amount of that polar, and a
	/// rune whose polar is attack deals X. Each of those branches destroys the rune itself; the
	/// cost and cooldown charged in UseSkill apply either way.
	/// </summary>
	private void huanBingZhiJiSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general , int[] runeIndexs , List<string> collisionPolars)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		PId objectInfo = (PId)IdMgr.Instance.GetObjectById(player.OpponentId);
		if (objectInfo == null)
		{
			return;
		}
		SgmrzCombatCharacter enemy = objectInfo.GetParents<SgmrzCombatCharacter>();
		if(runeIndexs == null)
		{
			return;
		}
		
		Rune[] runeList = room.GetRuneList();
		
		int runeIndex = runeIndexs[0];
		Rune rune = runeList [ runeIndex ];
		if(rune == null)
		{
			return;
		}
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		
		Hashtable removedRuneIndexs = new Hashtable();
		RuneMgr.Instance.AddRuneToDestroyList(room,rune,removedRuneIndexs);
		
		Dictionary<string,int> polarMap = new Dictionary<string, int>();
		if(rune.runeType.Equals("addpolar"))
		{
			// The change is the negated current value, so an enemy holding 12 loses all 12.
			int addPolarValue = enemy.GetFPolar().GetPolar(rune.polar);
			
			SkillEffectMgr.Instance.Action ().PlaySkillEffect (player.Id, player.OpponentId, new Rune[]{ rune }, "hongtianlei").PlaySound (-1, string.Format("{0}/hongtianlei", general.ClassId.ToString()));
			polarMap.Add(rune.polar,-addPolarValue);
			RuneMgr.Instance.DestroyRuneBySkill(room, removedRuneIndexs,0,false,false, collisionPolars);
			SkillEffectMgr.Instance.Action ().PlayAngerNumber (player.Id, player.OpponentId, 1, rune.polar, -addPolarValue);
			room.AddPlayerPolar(polarMap,enemy.Id);
		}
		else if(rune.polar.Equals("attack"))
		{
			SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, 1, "yaozhan").PlaySound (1, string.Format("{0}/yaozhan", general.ClassId.ToString()));
			RuneMgr.Instance.DestroyRuneBySkill(room, removedRuneIndexs,0,false,false, collisionPolars);
			room.ReceiveDamage(player.Id,num,3);
			
		}
		
		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Picks a random row below RuneMgr.GetMaxRow and requires its column-0 cell to hold a rune. It
	/// then destroys the whole row and deals a flat X, not scaled by the number of runes, and
	/// passes true as the fourth argument of DestroyRuneBySkill.
	/// </summary>
	private void tanXinBuZuSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general , List<string> collisionPolars)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		
		int randomRow = room.GetFRandom().Random(RuneMgr.Instance.GetMaxRow());
		
		Rune[] runeList = room.GetRuneList();
		
		// Only column 0 is checked; if that cell is empty the skill returns even when other cells
		// of the row hold runes.
		Rune rune = runeList [RuneMgr.Instance.BuildIndex(0, randomRow)];
		if(rune == null)
		{
			return;
		}
		
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, rune, 5, "pohuaiqipan3").PlaySound (1, general.ClassId.ToString());
		
		int columns = RuneMgr.Instance.GetMaxColumn();
		
		Hashtable removedRuneIndexs = new Hashtable();
		for(int tempC = 0 ; tempC < columns ; tempC++)
		{
			int index = RuneMgr.Instance.BuildIndex(tempC, randomRow);
			
			if( runeList[index] == null)
			{
				continue;
			}
			
			RuneMgr.Instance.AddRuneToDestroyList(room, runeList[index], removedRuneIndexs);
		}
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);

		room.ReceiveDamage(player.Id,num,3);
		
		RuneMgr.Instance.DestroyRuneBySkill(room, removedRuneIndexs,0,true,false, collisionPolars);
		
		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Same per-ten damage as langGuZhiXiangSkill, but an attack_B rune counts twice. With 8 runes
	/// of the polar, 3 of them attack_B, the size is 11, so X 40 gives 40*1 + 40*1/10 = 44.
	/// </summary>
	private void yeHuoLiaoYuanSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general , List<string> collisionPolars)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		Dictionary<string,string> effectData = skill.EffectMap;
		string polar = effectData["polar"].ToString();
		
		List<Rune> removeRunes = RuneMgr.Instance.GetRunesByPolar(room,polar);
		
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);

		Hashtable removedRuneIndexs = new Hashtable();
		int attackBSize = 0;
		foreach(Rune removeRune in removeRunes)
		{
			RuneMgr.Instance.AddRuneToDestroyList(room, removeRune, removedRuneIndexs);
			if(removeRune.runeType.Equals("attack_B"))
			{
				attackBSize ++;
			}
		}
		// 1 * attackBSize adds one extra count for each attack_B rune on top of its normal count.
		int removeRuneSize = removeRunes.Count + 1 * attackBSize;
		int num10 = removeRuneSize % 10;
		int maxNum = num * (removeRuneSize / 10) + num * num10 / 10;
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		RuneMgr.Instance.DestroyRuneBySkill(room, removedRuneIndexs,0,false,false, collisionPolars);
		
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, 1, "tieqi").PlaySound (1, general.ClassId.ToString());
		
		room.ReceiveDamage(player.Id,maxNum,3);
		
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Applies status 2 to the player, with X under reduceDamage, Y kept as a double under
	/// noDamageRate, and num set to 2. How these values are used is up to CombatCharacterStatusMgr.
	/// The board is not touched, so no room lookup comes first.
	/// </summary>
	private void jianShouJianGeSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		double probability = UtilFormula.calcSkillEffectY (general, skill);

		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action ().PlaySkillEffectAlwayShow (player.Id, player.Id, player.OpponentId, 2, "shuimutianhua").PlaySound (-1, general.ClassId.ToString());
		
		Hashtable table = new Hashtable();
		table.Add("reduceDamage",num);
		table.Add("noDamageRate",probability);
		table.Add("num",2);
		CombatCharacterStatusMgr.Instance.applyStatus(player,2,table);
		
		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Roles are swapped compared with most handlers: Y is the polar gain and X is the damage. The
	/// damage is dealt whatever the rune type, and the rune is destroyed afterwards.
	/// </summary>
	private void kuRouJiSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general , int[] runeIndexs , List<string> collisionPolars)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		if(runeIndexs == null)
		{
			return;
		}
		Rune[] runeList = room.GetRuneList();
		int runeIndex = runeIndexs[0];
		
		Rune rune = runeList [ runeIndex ];
		if(rune == null)
		{
			return;
		}
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, 1, "duxin").PlaySound (1, general.ClassId.ToString());
		
		Dictionary<string,string> effectData = skill.EffectMap;

		int num = (int)UtilFormula.calcSkillEffectY(general,skill);

		int enhanceRate = (int)UtilFormula.calcSkillEffectX(general,skill);
		// The effect map's rate is read as a whole-number threshold for a Random(100) draw. It is
		// parsed before the type check, so the key must exist even for non-addpolar runes.
		int criticalRate = int.Parse(effectData["rate"]);
		
		Dictionary<string,int> polarMap = new Dictionary<string, int>();
		// Only an addpolar rune grants polar: Y 6, doubled to 12 on a hit, goes to that rune's
		// polar.
		if(rune.runeType.Equals("addpolar"))
		{
			if(room.GetFRandom().Random(100) < criticalRate)
			{
				num *= 2;
			}
			polarMap.Add(rune.polar,num);
			SkillEffectMgr.Instance.Action().PlayAngerNumber(player.Id,player.OpponentId,2,rune.polar,num);
			
			room.AddPlayerPolar(polarMap,player.Id);
			
		}
		room.ReceiveDamage(player.Id,enhanceRate,3);
		
		
		Hashtable removedRuneIndexs = new Hashtable();
		RuneMgr.Instance.AddRuneToDestroyList(room,rune,removedRuneIndexs);
		RuneMgr.Instance.DestroyRuneBySkill(room, removedRuneIndexs,0,false,false, collisionPolars);
		
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Applies the status whose id comes from the effect map's status key, passing X as value and
	/// the map's polar. Ids 8086-8090 and 8106-8110 both land here, so they differ only through
	/// their effect maps and formula inputs.
	/// </summary>
	private void shuiShiSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action ().PlaySkillEffectAlwayShow (player.Id, player.Id, player.OpponentId, 2, "shuimutianhua").PlaySound (-1, general.ClassId.ToString());
		
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		
		Dictionary<string, string> effectData = skill.EffectMap;
		int statusId = int.Parse (effectData ["status"]);
		string polar = effectData ["polar"];
		Hashtable table = new Hashtable();
		table.Add("value",num);
		table.Add("polar",polar);
		CombatCharacterStatusMgr.Instance.applyStatus(player,statusId,table);
		
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Heals the player by X, multiplied by the effect map's value on a roll that compares Y*100
	/// with Random(10000), as in tianXiaWuDiSkill but without the guide veto. X 100 with value 1.5
	/// heals 150.
	/// </summary>
	private void miaoShouHuiChunSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}

		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		Dictionary<string, string> effectData = skill.EffectMap;
		
		int recNum = (int)UtilFormula.calcSkillEffectX(general,skill);
		
		int criticalRate = (int)(UtilFormula.calcSkillEffectY(general,skill) * 100);
		if(room.GetFRandom().Random(10000) < criticalRate)
		{
			recNum = (int)(recNum * double.Parse(effectData["value"], System.Globalization.CultureInfo.InvariantCulture));
		}
		
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, 2, "jiaxue2").PlaySound (0, general.ClassId.ToString()).PlayLifeNumber(0, player.Id, player.OpponentId, 2, recNum);
		room.Recover(player.Id,recNum);
		
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Heals X, then grants Y polar according to the skill's own ClassId. 8116-8118 add Y to one
	/// randomly picked polar; 8119-8120 add Y to every polar in GsConst.POlAR_LIST in a single
	/// AddPlayerPolar call.
	/// </summary>
	private void liYiRenXinSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (0, player.Id, player.OpponentId, 2, "jiaxue1").PlaySound (1, general.ClassId.ToString());
		
		//增加生命
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		SkillEffectMgr.Instance.Action ().PlayLifeNumber(player.Id, player.OpponentId,2,num);
		room.Recover(player.Id,num);
		
		int value = (int)UtilFormula.calcSkillEffectY(general,skill);
		Dictionary<string,int> polarMap = new Dictionary<string, int>();
		switch (skill.ClassId)
		{
			case 8116:
			case 8117:
			case 8118:
			//增加任意一種怒氣
				string angerPolar = GsConst.POlAR_LIST[room.GetFRandom().Random(GsConst.POlAR_LIST.Length)];
				polarMap.Add(angerPolar, value);
				
				SkillEffectMgr.Instance.Action ().PlayAngerNumber (player.Id, player.OpponentId, 2, angerPolar, value);
				room.AddPlayerPolar(polarMap,player.Id);
					
				break;
				
			case 8119:
			case 8120:
			//增加所有怒氣
				for (int i = 0 ; i < GsConst.POlAR_LIST.Length; i ++)
				{
					polarMap.Add(GsConst.POlAR_LIST[i], value);
					// Each polar gets its own anger-number animation, with the loop index i passed
					// as the first argument.
					SkillEffectMgr.Instance.Action ().PlayAngerNumber (i, player.Id, player.OpponentId, 2, GsConst.POlAR_LIST[i], value);
				}
				room.AddPlayerPolar(polarMap,player.Id);
				break;
		}
		
		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Lowers the enemy's MaxLife by X, never below 1, then clamps Life to the new cap. MaxLife
	/// 1000 and Life 900 with X 300 give 700 and 700; with X 1200 both become 1. The room is told
	/// the new maximum afterwards.
	/// </summary>
	private void zhongshanlang_skill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		PId objectInfo = (PId)IdMgr.Instance.GetObjectById(player.OpponentId);
		if (objectInfo == null)
		{
			return;
		}
		SgmrzCombatCharacter enemy = objectInfo.GetParents<SgmrzCombatCharacter>();
		int num = (int)UtilFormula.calcSkillEffectX(general,skill);
		
		// The clamp order matters: MaxLife is updated first so that Life is compared with the
		// reduced cap.
		enemy.MaxLife = Math.Max (1, enemy.MaxLife - num);
		enemy.Life = Math.Min (enemy.Life, enemy.MaxLife);
		

		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action ().PlaySkillEffect (player.Id, player.OpponentId, 1, "xingyun").PlaySound (-1, general.ClassId.ToString());
		
		room.SendChangePlayerMaxLife(enemy.Id, enemy.MaxLife);
		
		Dictionary<string,string> effectData = skill.EffectMap;
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}
	
	/// <summary>
	/// Applies to the enemy the status whose id is read from the effect map's status key (held in
	/// triggerRound), with X as damage, the map's polar, and a fixed round count of 3 that matches
	/// the ShowRound value queued above. It does not check player.Parent before acting.
	/// </summary>
	private void jiangDongZhiHuSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		PId objectInfo = (PId)IdMgr.Instance.GetObjectById(player.OpponentId);
		if (objectInfo == null)
		{
			return;
		}
		SgmrzCombatCharacter enemy = objectInfo.GetParents<SgmrzCombatCharacter>();
		
		Dictionary<string,string> effectData = skill.EffectMap;

		int damage = (int)UtilFormula.calcSkillEffectX(general,skill);
		string polar = effectData["polar"].ToString();
		
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		// The effect name is built from the polar at runtime, so a polar written in any case maps
		// to the lower-case name.
		SkillEffectMgr.Instance.Action ().PlaySkillEffectAlwayShow (player.OpponentId, player.Id, player.OpponentId, 1, "debuff-" + polar.ToLower()).PlaySound (-1, general.ClassId.ToString());
		SkillEffectMgr.Instance.Action ().ShowRound (player.Id, player.OpponentId, 1, 3);
		string tempPolar = "debuff-" + polar.ToLower();
		// If no clip exists under that name, the general's own clip is registered under it, so a
		// later lookup by the effect name finds a sound.
		if(null == SoundMgr.Instance.FindAudioClip(tempPolar))
		{
			SoundMgr.Instance.RegisterAudioClip(tempPolar,SoundMgr.Instance.FindAudioClip(general.ClassId.ToString()));
		}
		int triggerRound = int.Parse(effectData["status"]);
		
		Hashtable table = new Hashtable();
		table.Add("damage",damage);
		table.Add("polar",polar);
		table.Add("round",3);
		
		CombatCharacterStatusMgr.Instance.applyStatus(enemy,triggerRound,table);
		
		if (skill.NoCostRoundPolar !=null && skill.NoCostRoundPolar.Length > 0 )
		{
			checkCostRound (player, int.Parse( effectData["polarValue"] ), skill.NoCostRoundPolar);
		}
	}

	/// <summary>
	/// Deals damage equal to the enemy's MaxLife through room.ReceiveDamage. It uses no formula and
	/// no roll, and it skips the checkCostRound step the other handlers end with.
	/// </summary>
	private void gmSkill(SgmrzCombatCharacter player , CombatActiveSkill skill , SgmrzCombatGeneral general)
	{
		BaseCombatRoom room = (BaseCombatRoom)player.Parent;
		if (room == null)
		{
			return;
		}
		PId objectInfo = (PId)IdMgr.Instance.GetObjectById(player.OpponentId);
		if (objectInfo == null)
		{
			return;
		}
		
		CreateGeneralMoveSeq(player.Id,general.ClassId,general.Star);
		SkillEffectMgr.Instance.Action().PlaySkillEffect (0, player.Id, player.OpponentId, 1, "feilunzhan").PlaySound (1, general.ClassId.ToString());

		SgmrzCombatCharacter enemy = objectInfo.GetParents<SgmrzCombatCharacter>();

		int num = enemy.MaxLife;
		
		room.ReceiveDamage(player.Id,num,3);
	}

	/// <summary>
	/// Stores the id only; the rune index list is left as it is.
	/// </summary>
	public void SetWaitSkillId(int id)
	{
		this.waitSkillId = id;
	}

	/// <summary>
	/// Clears both halves of the pending state together, the id and the rune indexes.
	/// </summary>
	public void ResetWaitSkillId()
	{
		this.waitSkillId = 0;
		ClearWaitIds();
	}

	public int GetWaitSkillId()
	{
		return this.waitSkillId;
	}



	/// <summary>
	/// Ignores an index that is already present, so each index appears at most once. Contains makes
	/// each call linear in the list length.
	/// </summary>
	public void AddWaitRuneIndex(int index)
	{
		if(!this.waitRuneIndexs.Contains(index))
		{
			this.waitRuneIndexs.Add(index);
		}
	}

	/// <summary>
	/// Returns the live list, not a copy; callers see later changes and can modify it.
	/// </summary>
	public List<int> GetWaitRuneIndexs()
	{
		return this.waitRuneIndexs;
	}
	
	/// <summary>
	/// Starts a new parallel sequence and queues a GeneralMoveAction keyed by playerId. Handlers
	/// call this to animate the acting general, some before their checks and some after.
	/// </summary>
	private void CreateGeneralMoveSeq(int playerId, int classId, int star)
	{
		ParSequence parSeq = SeqMgr.Instance.StartNewParSeq();
		parSeq.Add (playerId, new GeneralMoveAction (playerId, classId, star));
	}
}
