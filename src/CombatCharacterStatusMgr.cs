/*
 * Tracks combat status effects on characters and applies what each status does during a fight. A
 * table of mutually exclusive negative statuses is loaded once, after every manager has
 * initialised, from a CSV config. applyStatus uses that table to clear conflicting statuses before
 * adding a new one. cleanStatus removes a status and its lingering sprite. reduceStatusRound
 * counts statuses down each round. The statusEffect overloads route a status id to a handler that
 * changes the character's pending ReceiveDamage, deals damage or heals through the parent combat
 * room.
 */
using System.Collections;
using System.Collections.Generic;
using tk2dxNS;
using U2D;
using U2D.DesignPattern;
using U2D.Kernel;
using U2D.Model;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using U2D.Util;

public class CombatCharacterStatusMgr : U2D.Mgrs.BaseMgrSingleton<CombatCharacterStatusMgr> {
	/// <summary>
	/// Maps a status id to the status ids it displaces. It is filled only by LoadStatusTable and
	/// stays null until the post-init event fires.
	/// </summary>
	private Dictionary<int, List<int>> negativeStatusDict;
	// Use this for initialization
	#region 内部方法,一般方法
	override public void Init()
	{
		base.Init();

		// The table is loaded in the post-init phase rather than here. The handler unsubscribes
		// itself, so it runs at most once.
		MgrSchedule.mgrPostInit += LoadStatusTable;
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	private string configFileName = "playerStatus_csv";

	private void LoadStatusTable(){
		
		MgrSchedule.mgrPostInit -= LoadStatusTable;
		negativeStatusDict = new Dictionary<int, List<int>>();
        // If the config cannot be read, the dictionary is left empty and no statuses displace each
        // other.
        Hashtable table = ReadFileMgr.ReadCsvConfig(configFileName, ".txt");
        if (table == null)
            return;

        foreach (DictionaryEntry row in table)
        {
			int statusId = ConvertString.ToInt((string)row.Key);
            Hashtable rowData = (Hashtable)row.Value;
			// The negativeStatus cell holds a comma-separated id list such as "6,7", which becomes
			// [6, 7]. Rows whose cell is empty add no entry.
			string negativeStatus = rowData["negativeStatus"].ToString();
			if(negativeStatus != null && negativeStatus.Length > 0){
				List<int> NL = new List<int>();
				string[] lis = negativeStatus.Split(',');
				for(int i=0; i<lis.Length; i++){
					NL.Add(int.Parse(lis[i]));
				}
				negativeStatusDict.Add(statusId, NL);
			}
        }
	}

	/// <summary>
	/// Before adding the status, it removes every current status listed for it in
	/// negativeStatusDict. With an entry 6 → [7, 8], a character holding 7 and 9 loses 7 and keeps
	/// 9 before gaining 6.
	/// </summary>
	public void applyStatus(SgmrzCombatCharacter character, int status, Hashtable info)
	{
		//负面状态互斥
		if(negativeStatusDict.ContainsKey(status)){
			List<int> NL = negativeStatusDict[status];
			// The status ids are taken as an array before the loop, so cleanStatus can remove
			// entries while the loop runs.
			int[] statusList = character.GetFCombatCharacterStatus().GetAllStatus();
			for(int i=0; i<statusList.Length; i++){
				if(NL.Contains(statusList[i])){
					cleanStatus(character, statusList[i]);
				}
			}
		}

		character.GetFCombatCharacterStatus().AddStatus(status, info);
	}

	public void cleanAllStatus(SgmrzCombatCharacter character)
	{
		int[] statusList = character.GetFCombatCharacterStatus().GetAllStatus();
		foreach (int status in statusList) {
			cleanStatus(character, status);
		}
		//驱散后rune要恢复主动触发状态
		Singleton<SkillEffectMgr>.Instance.ChangeRoundNum(character.Id, 0);
	}

	public void cleanStatus(SgmrzCombatCharacter character,int status)
	{
		// The data is removed first, then the matching on-screen effect, so both stay in step.
		character.GetFCombatCharacterStatus().RemoveStatus(status);
		removeSkillEffect(character, status);
	}

	//状态结束的时候需要删掉的动画效果
	private void removeSkillEffect(SgmrzCombatCharacter character,int status){
		// Status ids with no sprite case leave this null, and it is still passed to DestroyMagic.
		U2DBaseSprite nextSprite = null;
		//根据状态csv文件中定义的类型调用删除
		switch (status) {
			case 2://箭守剑阁
			case 3://水势
			case 13://背水
				// Sprites are found by a name prefix followed by the character id, so each
				// character's effect is found on its own.
				nextSprite = tk2dx.FindSprite<U2DBaseSprite>("shuimutianhua-"+ character.Id);
				break;
			case 6://火
				nextSprite = tk2dx.FindSprite<U2DBaseSprite>("debuff-fire-"+ character.Id);
				break;
			case 7://金
				nextSprite = tk2dx.FindSprite<U2DBaseSprite>("debuff-metal-"+ character.Id);
				break;
			case 8://木
				nextSprite = tk2dx.FindSprite<U2DBaseSprite>("debuff-wood-"+ character.Id);
				break;
			case 9://土
				nextSprite = tk2dx.FindSprite<U2DBaseSprite>("debuff-earth-"+ character.Id);
				break;
			case 10://水
				nextSprite = tk2dx.FindSprite<U2DBaseSprite>("debuff-water-"+ character.Id);
				break;
			default:
				break;
		}
		Singleton<SkillEffectMgr>.Instance.Action().DestroyMagic(character.Id, nextSprite);
	}
	//刷新状态后某些需要显示状态剩余回合数
    //判断是否是五行状态
	private void RefreshRoundShow(SgmrzCombatCharacter character, int status, int round){
		switch (status) {
			case 6://火
			case 7://金
			case 8://木
			case 9://土
			case 10://水
				Singleton<SkillEffectMgr>.Instance.ChangeRoundNum(character.Id, round);
				break;
			default:break;
		}
	}

	public bool isInStatus(SgmrzCombatCharacter character, int status){
		return character.GetFCombatCharacterStatus().HasStatus(status);
	}

	//不得恢复判定
	public bool checkCanRecover(SgmrzCombatCharacter character)
	{
		// Status 1 blocks all healing. Both recovery handlers check this before calling
		// room.Recover.
		if (isInStatus(character, 1))
		{
			return false;
		}
		return true;
	}

	//状态回合减1
	public void reduceStatusRound(SgmrzCombatCharacter character)
	{
		FCombatCharacterStatus fStatus = character.GetFCombatCharacterStatus();
		int[] statusList = fStatus.GetAllStatus();
		if (statusList.Length < 1) return;

		foreach (int status in statusList)
		{
			// Statuses without a "round" key never expire here. They end only through their own
			// handlers or an explicit clean.
			Hashtable info = fStatus.GetStatusInfo(status);
            if (!info.ContainsKey("round")) continue;

            int round = (int) info["round"];
            //刷新五行状态显示剩余回合
            RefreshRoundShow(character, status, round);
			if (round <= 0)
			{
			    cleanStatus(character, status);
			}
			else
			{
				info["round"] = round - 1;
			}
		}
	}

	//从某个状态列表中触发效果
	public void statusEffect(SgmrzCombatCharacter character, int[] statusList, Hashtable args)
	{
		foreach (int it in statusList) {
			// Each id goes through the single-status overload. Ids the character does not hold are
			// skipped there.
			statusEffect(character, it, args);
		}
	}

	public void statusEffect(SgmrzCombatCharacter character, int[] statusList)
	{
		foreach (int it in statusList) {
			statusEffect(character, it);
		}
	}

	public void statusEffect(SgmrzCombatCharacter character, int status)
	{
		// Passes an empty argument table, so handlers that read args see none of their optional
		// keys.
		statusEffect(character, status, new Hashtable());
	}

	//触发状态效果
	//触发条件目前有：行动后效果生效、受到伤害前、受到伤害后
	//args:触发状态的参数,因为有些状态需要外部的参数才能触发效果
	public void statusEffect(SgmrzCombatCharacter character, int status, Hashtable args)
	{
		FCombatCharacterStatus fStatus = character.GetComponent<FCombatCharacterStatus>();
		// Returns early when the status is not held, so callers may pass any id.
		if (!fStatus.HasStatus(status)) return;

		Hashtable info = fStatus.GetStatusInfo(status);
		switch (status)
		{
			case 1://百步穿杨
				baibuchuangyangStatus(character, status, info);
				break;
			case 2://箭守剑阁
				jianshoujiangeStatus(character, status, info);
				break;
			case 3://水势
			case 13://背水
				shuishiStatus(character, status, info);
				break;
			case 4://礼義仁信
				liyirenxinStatus(character, status, info);
				break;
			case 5://中山狼
				zhongshanlangStatus(character, status, info);
				break;
			case 6://火
			case 7://金
			case 8://木
			case 9://土
			case 10://水
				switchRuneDamage(character, status, info, args);
				break;
			case 11://五圣
				wushengStatus(character, status, info);
				break;
			case 12://苦肉计
				kuroujiStatus(character, status, info);
				break;
			default:
				break;
		}
	}

	//百步穿杨：接本回合的伤害
	private void baibuchuangyangStatus(SgmrzCombatCharacter character, int status, Hashtable statusInfo)
	{
		BaseCombatRoom room = (BaseCombatRoom)character.Parent;
		if (room == null) return;
		
		int damage = (int)statusInfo["damage"];
		// The damage value is fixed in the status info when the status is applied. It is dealt
		// with damage type 6.
		room.ReceiveDamage(character.Id, damage, 6);
	}

	//箭守剑阁
	private void jianshoujiangeStatus(SgmrzCombatCharacter character, int status, Hashtable statusInfo)
	{
		BaseCombatRoom room = (BaseCombatRoom)character.Parent;
		if (room == null) return;

		// 当正在受到的伤害为0时，并不需要触发
		int damage = character.ReceiveDamage;
		if (damage <= 0) return;

		// noDamageRate is scaled by 100 and compared against a random draw bounded by 10000. For
		// example, 25.0 becomes 2500.
		int rate = (int) ((double)statusInfo["noDamageRate"] * 100);
		if (room.GetFRandom().Random(10000) < rate)
		{
			damage = 0;
		}
		else
		{
			int reduce = (int) statusInfo["reduceDamage"];
			damage = damage - reduce;
		}

		character.ReceiveDamage = damage;

		int num = (int)statusInfo["num"];
		// "num" counts the remaining triggers. When it reaches 0 the status is removed instead of
		// being stored back.
		num = System.Math.Max(0, num-1);

		if(num == 0){
			//触发次数用完，清除状态
			cleanStatus(character, status);
		}else{
			//否则更新状态次数
			statusInfo["num"] = num;
		}
	}

	//水势
	private void shuishiStatus(SgmrzCombatCharacter character, int status, Hashtable statusInfo)
	{
		BaseCombatRoom room = (BaseCombatRoom)character.Parent;
		if (room == null) return;
		// 当正在受到的伤害为0时，并不需要触发
		int damage = character.ReceiveDamage;
		if (damage <= 0) return;

		//移除极性数
		string polar = (string)statusInfo["polar"];
		int hasPolar = character.GetFPolar().GetPolar(polar);
		// "value" is stored in tenths. A value of 25 means each polar point absorbs 2.5 damage.
		double polarValue = (int)statusInfo["value"] / 10.0;
		
		int value = damage;
		// With damage 10 and 2.5 per point, 4 points are needed. If only 3 are held, 7 damage is
		// absorbed, 3 points are spent and the status ends.
		int polarNum = (int) System.Math.Ceiling(1.0 * value / polarValue);
		if (polarNum > hasPolar){
			value = (int)(hasPolar * polarValue);
			polarNum = hasPolar;
			//更改状态时清除状态
			cleanStatus(character, status);
		}

		damage -= value;
		damage = System.Math.Max(damage, 0);

		Dictionary<string, int> enemyPolars = new Dictionary<string, int>();
		enemyPolars.Add(polar, - polarNum);
		// The spent points are removed by adding a negative count for that polar to this
		// character.
		room.AddPlayerPolar(enemyPolars, character.Id);

		character.ReceiveDamage = damage;
	}

	//礼義仁信
	private void liyirenxinStatus(SgmrzCombatCharacter character, int status, Hashtable statusInfo)
	{
		BaseCombatRoom room = (BaseCombatRoom)character.Parent;
		if (room == null) return;

		//不得重销判断
		if(!checkCanRecover(character)) return;
		room.Recover(character.Id, (int)statusInfo["value"]);
	}

	//中山狼
	private void zhongshanlangStatus(SgmrzCombatCharacter character, int status, Hashtable statusInfo)
	{
		BaseCombatRoom room = (BaseCombatRoom)character.Parent;
		if (room == null) return;

		// The opponent is resolved through the id manager. The trigger is the damage pending
		// against the opponent, not against this character.
		PId opponentPId = (PId)Singleton<IdMgr>.Instance.GetObjectById(character.OpponentId);
		if (opponentPId == null) return;
		SgmrzCombatCharacter opponent = opponentPId.GetParents<SgmrzCombatCharacter>();

		// 当正在受到的伤害为0时，并不需要触发
		int damage = opponent.ReceiveDamage;
		if (damage <= 0) return;
		//效果无论是否能加血都要清理本状态
		cleanStatus(character, status);

		//不得恢复判定
		if (!checkCanRecover(character)) return;
		
		// Heals a share of the opponent's pending damage. A rate of 0.5 against 40 damage restores
		// 20.
		int value = (int)(damage * (double)statusInfo["rate"]);

		room.Recover(character.Id, value);
	}

	//五势（火金木土水）
	private void switchRuneDamage(SgmrzCombatCharacter character, int status, Hashtable statusInfo, Hashtable args)
	{
		BaseCombatRoom room = (BaseCombatRoom)character.Parent;
		if (room == null) return;

		int damage = (int)statusInfo["damage"];
		string polar = (string) statusInfo["polar"];

		List<string> collisionPolars = null;
		if(args.ContainsKey("collisionPolars")){
			// Callers can pass collision polars in args. If this status's polar is among them, the
			// visual and sound still play but no damage is dealt.
			collisionPolars = (List<string>)args["collisionPolars"];
		}else{
			collisionPolars = new List<string>();
		}
		Singleton<SkillEffectMgr>.Instance.Action().PlaySkillEffectAlwayShow(character.Id, character.Id, character.OpponentId, 2, "debuff-"+ polar.ToLower()).PlaySound(-1, "debuff-"+ polar.ToLower());


		if (!collisionPolars.Contains(polar)){
			room.ReceiveDamage(character.Id, damage, 4);
		}
	}

	//五圣
	private void wushengStatus(SgmrzCombatCharacter character, int status, Hashtable statusInfo)
	{
		// 当正在受到的伤害为0时，并不需要触发
		int damage = character.ReceiveDamage;
		if (damage <= 0) return;

		// "rate" is a percentage. With rate 20.0 and damage 50, 10 is added, so 60 is pending.
		int value = (int) ((double)statusInfo["rate"] * damage/100);

		damage += value;
		character.ReceiveDamage = damage;
	}

	//苦肉计
	private void kuroujiStatus(SgmrzCombatCharacter character, int status, Hashtable statusInfo)
	{
		int addEffect = (int)statusInfo["addEffect"];
		// Replaces the pending damage outright with the stored amount, whatever the incoming value
		// was.
		character.ReceiveDamage = addEffect;
	}

	#endregion

}
