/*
 * Keeps status bit flags for runes and board cells in a combat room and turns them into special
 * runes and board effects. Init loads a CSV table keyed by status bit, whose isObstacle and
 * negativeStatus columns drive obstacle tests and mutual-exclusion checks, so Init must run before
 * any check or creation. The ...ByConfig entry points read the room's "status" map (bit to a list
 * of ints) to decide which specials to make, and with what count or percent chance. Rune specials
 * go through CreateSpecialRune, which can send the changed runes to ShowRuneMgr. A rune's
 * effective status is its own bits ORed with its cell's bits in the room's StatusInChessboard,
 * which the board-status creators change in place; most effects add runes to or remove them from a
 * caller's destroy table, while RadiEffect builds its own table and runs the destroy step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using U2D.Mgrs;
using U2D.DesignPattern;
using U2D.Mgrs.Log;

public class SpecialEffectMgr : BaseMgrSingleton<SpecialEffectMgr>
{
	/// <summary>
	/// Base name of the status table read through ReadFileMgr with a ".txt" extension.
	/// </summary>
	private string configFileName = "status_csv";
	/// <summary>
	/// Maps a status bit to its CSV row. Init fills it once; the lookups below index it directly,
	/// so a missing bit throws KeyNotFoundException, and its cells are read as strings and parsed.
	/// </summary>
	Dictionary<int,System.Collections.Hashtable> configInfo = new Dictionary<int, Hashtable>();


	public SpecialEffectMgr()
	{
	}

	/// <summary>
	/// Config is added, not replaced, so a second call makes Add in ChangeConfigInfoKey throw on
	/// keys already present.
	/// </summary>
	public override void Init ()
	{
		base.Init ();

		InitConfigInfo ();
	}

	public override void Dispose ()
	{
		base.Dispose ();
	}

	/// <summary>
	/// Copies the untyped CSV table into a string-keyed dictionary, then rekeys it by status bit. A
	/// null read leaves configInfo empty. The casts throw InvalidCastException if a key is not a
	/// string or a row is not a Hashtable.
	/// </summary>
	void InitConfigInfo() {

		Dictionary<string,System.Collections.Hashtable> content = new Dictionary<string, Hashtable> ();
		System.Collections.Hashtable temp = ReadFileMgr.ReadCsvConfig (configFileName, ".txt");
		if (temp == null) {

			return;
		}

		foreach (System.Collections.DictionaryEntry item in temp) {
			string key = (string)item.Key;
			Hashtable value = (Hashtable)item.Value;
			content.Add(key,value);

		}
		ChangeConfigInfoKey (content);
	}

	/// <summary>
	/// Converts each CSV key with GlobalFunction.ConvertStatusValue and stores the row under the
	/// result; two keys that convert to the same int make Add throw.
	/// </summary>
	void ChangeConfigInfoKey(Dictionary<string,System.Collections.Hashtable> content){
		//转换content
		foreach (string key in content.Keys) {
			configInfo.Add(GlobalFunction.ConvertStatusValue(key),content[key]);
		}
	}

	/// <summary>
	/// Returns the mapped value or 0 when key is absent; a null changeDic throws.
	/// </summary>
	public int ChangeKeyValue(string key, Dictionary<string,int> changeDic){
		if (changeDic.ContainsKey (key)) {
			return changeDic[key];
		}
		return 0;
	}

	/// <summary>
	/// Creates the status by config.
	/// </summary>
	public void CreateStatusByConfig(BaseCombatRoom cob, Hashtable runeInfo)
	{
		// The "status" entry maps a status bit to its config numbers, e.g. 128 to a list whose
		// first item is the net count.
		Dictionary<int,List<int>> configStatus = (Dictionary<int,List<int>>)cob.ReadCombatInfo ("status");
		// runeInfo is only tested for being non-empty. Each configStatus[bit] below uses the
		// indexer, so the map needs entries for 128, 256, 512, 64, 32 and 16 or this throws
		// KeyNotFoundException; a null or empty list skips that status.
		if (runeInfo != null && runeInfo.Count != 0 && configStatus != null && configStatus.Count != 0) {
			//创建蜘蛛网 128
			List<int> tlist = configStatus[128];
			if(tlist != null && tlist.Count != 0){
				System.Collections.Hashtable newTable = new System.Collections.Hashtable();
				newTable["status"] = 128;
				newTable["num"] = tlist[0];

				// Board statuses are made first with sendFlag false, so PackChessboardStatus is
				// not called for them.
				CreateSpecialStatusByIndex(newTable,false,cob);
			}

			//创建迷雾
			tlist = configStatus[256];
			if(tlist != null && tlist.Count != 0){
				System.Collections.Hashtable newTable = new System.Collections.Hashtable();
				newTable["status"] = 256;
				newTable["indexs"] = tlist;
				
				CreateSpecialStatusByIndex(newTable,false,cob);
			}
			
			//创建封印 512
			tlist = configStatus[512];
			if(tlist != null && tlist.Count != 0){
				System.Collections.Hashtable newTable = new System.Collections.Hashtable();
				newTable["status"] = 512;
				newTable["indexs"] = tlist;
				
				CreateSpecialStatusByIndex(newTable,false,cob);
			}

			//创建锁链 64
			tlist = configStatus[64];
			if(tlist != null && tlist.Count != 0) {
				System.Collections.Hashtable newTable = new System.Collections.Hashtable();
				newTable["num"] = tlist[0];
				// Chains go through CreateSpecialRune with flag true, so runes that receive one
				// are sent to ShowRuneMgr; 64, 32 and 16 each place tlist[0] chains of their own
				// level.
				CreateSpecialRune (cob, 64, true, newTable);
			}

			//创建锁链升级 32
			tlist = configStatus[32];
			if(tlist != null && tlist.Count != 0) {
				System.Collections.Hashtable newTable = new System.Collections.Hashtable();
				newTable["num"] = tlist[0];
				CreateSpecialRune (cob, 32, true, newTable);
			}

			//创建锁链高度升级 16
			tlist = configStatus[16];
			if(tlist != null && tlist.Count != 0) {
				System.Collections.Hashtable newTable = new System.Collections.Hashtable();
				newTable["num"] = tlist[0];
				CreateSpecialRune (cob, 16, true, newTable);
			}
		}
	}

	/// <summary>
	/// Creates the bomb and laser by config.
	/// </summary>
	public void CreateBombAndLaserByConfig(BaseCombatRoom cob, List<CollisionInfo> collisionList, Hashtable destroyRuneByIndex)
	{
		// Bomb (1), laser (2) and radi orb (1024) each get an independent roll against the lines
		// matched this move.
		Dictionary<int,List<int>> configStatus = (Dictionary<int,List<int>>)cob.ReadCombatInfo ("status");
		if (configStatus != null && configStatus.Count != 0) {
			//创建炸弹
			List<int> tlist = configStatus[1];
			int num = 0;
			if(tlist != null && tlist.Count != 0) {
				num = tlist[0];
			}
			// tlist[0] is a threshold compared with Random(100). A value of 0 or less, or a
			// missing list, skips the roll, so no random number is drawn. Keys 1, 2 and 1024 must
			// be present in configStatus or the indexer throws.
			if (num > 0 && cob.GetFRandom().Random(100) < num) {
				System.Collections.Hashtable newTable = new System.Collections.Hashtable();
				newTable["num"] = 1;
				newTable["collisionList"] = collisionList;
				newTable["destroyRuneByIndex"] = destroyRuneByIndex;
				CreateSpecialRune (cob, 1, true, newTable);
			}
			//创建激光
			tlist = configStatus[2];
			 num = 0;
			if(tlist != null && tlist.Count != 0) {
				num = tlist[0];
			}
			if (num > 0 && cob.GetFRandom().Random(100) < num) {
				System.Collections.Hashtable newTable = new System.Collections.Hashtable();
				newTable["num"] = 1;
				newTable["collisionList"] = collisionList;
				newTable["destroyRuneByIndex"] = destroyRuneByIndex;
				CreateSpecialRune (cob, 2, true, newTable);
			}

			//创建辐射宝珠
			tlist = configStatus[1024];
			num = 0;
			if(tlist != null && tlist.Count != 0) {
				num = tlist[0];
			}
			if (num > 0 && cob.GetFRandom().Random(100) < num) {
				System.Collections.Hashtable newTable = new System.Collections.Hashtable();
				newTable["num"] = 1;
				newTable["collisionList"] = collisionList;
				newTable["destroyRuneByIndex"] = destroyRuneByIndex;
				CreateSpecialRune(cob, 1024, true, newTable);
			}
		}
	}

	/// <summary>
	/// 创建新符文带特殊效果的技能
	/// </summary>
	/// <param name="cob">拥有此buff的战斗</param>
	public void CreateSpecialEffectWhenCreateRune(BaseCombatRoom cob, List<Rune> createRuneList){

		Dictionary<int,List<int>> configStatus = (Dictionary<int,List<int>>)cob.ReadCombatInfo ("status");
		if (configStatus != null && configStatus.Count != 0) {
			//创建石化
			List<int> tlist = configStatus[4];
			// For petrification tlist[0] is the chance and tlist[1] the number of new runes to
			// turn to stone, so the list needs at least two items. Unlike the bomb rolls, a draw
			// is made even when the chance is 0.
			if(tlist != null && tlist.Count != 0) {
				int num = tlist[0];
				if(cob.GetFRandom().Random(100) < num){
					Hashtable newTable = new Hashtable();
					// CreateStoneRune reads the key "CreateList" with this exact casing.
					newTable["CreateList"] = createRuneList;
					newTable["level"] = tlist[1];
					CreateSpecialRune (cob, 4, true, newTable);
				}
			}
		}
	}

	/// <summary>
	/// Tries to create ice runes.
	/// </summary>
	public void TryCreateIce(BaseCombatRoom cob, List<Rune> fourRuneList, List<Rune> fiveRuneList, Dictionary<string, List<CollisionInfo>> allCollisionInfo){
		// ret and indexList collect the frozen runes and their board positions for pruning
		// allCollisionInfo.
		List<Rune> ret = new List<Rune>();
		List<int> indexList = new List<int> ();
		Rune[] createList = cob.GetRuneList();

		Dictionary<int,List<int>> configStatus = (Dictionary<int,List<int>>)cob.ReadCombatInfo ("status");

		if (configStatus != null && configStatus.Count != 0) {
			//创建冰冻
			List<int> tlist = configStatus[8];
			if(tlist != null && tlist.Count != 0) {
				int num = tlist[0];
				if(cob.GetFRandom().Random(100) < num){
					Hashtable newTable = new Hashtable();
					// The whole board array is copied as the last-resort pool for CreateIceRune;
					// RandomInArray skips its null cells.
					newTable["createList"] = new List<Rune>(createList);
					newTable["fourRuneList"] = fourRuneList;
					newTable["fiveRuneList"] = fiveRuneList;
					// tlist[0] is the chance and tlist[1] the number of runes to freeze.
					newTable["level"] = tlist[1];
					ret = CreateSpecialRune(cob,8,true,newTable);

					if(ret != null && ret.Count != 0) {
						foreach(Rune rune in ret) {
							indexList.Add(rune.pos);
						}

						// Iterating a copy of the keys lets Remove run inside the loop. Splitting
						// matches whole cell numbers: with a frozen rune at 12, key "12,13" is
						// removed but "112,3" is kept.
						foreach(string key in new List<string>(allCollisionInfo.Keys)) {
							foreach(int index in indexList) {
								// A key "low,high" is dropped when one of its two cells is the
								// frozen rune's.
								if(Array.IndexOf(key.Split(','), index.ToString()) >= 0) {
									allCollisionInfo.Remove(key);
									break;
								}
							}
						}
					}
					
					
				}
			}
		}
	}

	//=======================================================================================================================
	/// <summary>
	/// 符文是否是固定符文
	/// </summary>
	public bool IsObstructed(Rune rune, BaseCombatRoom cob){

		// A rune counts as an obstacle when any bit of its combined rune-and-cell status has
		// isObstacle "1". Example: status 129 checks rows 1 and 128. Bits with no config row are
		// ignored because the loop walks configInfo's keys; int.Parse throws on a non-numeric
		// cell.
		if (rune == null || cob == null) {
			return false;
		}

		int status = GetAllStatus (rune,cob);

		if (status == 0) {
			return false;
		}

		foreach(int tInt in configInfo.Keys){
			if((tInt & status) != 0){
				
				System.Collections.Hashtable obj = configInfo[tInt];
				int isObstacle = int.Parse((string)obj["isObstacle"]);
				if(isObstacle == 1){
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// 符文是否包含特定标志
	/// </summary>
	public bool IsInStatus(Rune rune, int subStatus, BaseCombatRoom cob){
		if (rune == null) {
			return false;
		}

		// Combines the rune's own bits with its cell's bits, so a board status such as 128 counts
		// too. A null cob skips the cell part.
		int status = GetAllStatus (rune,cob);

		if (status == 0) {
			return false;
		}
		// -1 means any status: every rune with a non-zero combined status matches.
		if (subStatus == -1) {
			return true;
		}

		// Any overlapping bit is enough: status 65 with subStatus 96 gives 65 & 96 = 64, so the
		// result is true.
		if ((subStatus & status) != 0) {
			return true;
		}
		
		return false;
	}

	public bool IsInChain(Rune rune , BaseCombatRoom cob) {
		// 112 is 16|32|64, the three chain levels used by CreateChainRune and ChainEffect.
		return IsInStatus (rune, 112, cob);
	}

	public bool IsInThisStatus(Rune rune, int status, BaseCombatRoom cob) {
		// Unlike IsInStatus, status 0 is refused up front; -1 still passes through as any status.
		if (rune == null || status == 0) {
			return false;
		}
		return IsInStatus (rune, status, cob);
	}

	public int GetAllStatus(Rune rune, BaseCombatRoom cob){
		if (rune == null) {
			return 0;
		}
		Dictionary<int,int> statusInChessboard = null;
		
		if (cob != null) {
			statusInChessboard = cob.StatusInChessboard;
		}
		
		int pos = rune.pos;
		
		int chessStatus = 0;
		
		// Once the cell map has entries, the indexer throws KeyNotFoundException for a position
		// with no entry, so a non-empty map must cover every rune position asked about.
		if (statusInChessboard != null && statusInChessboard.Count > 0) {
			chessStatus = statusInChessboard [pos];
		}
		
		
		// Cell 256 and rune 8 give 264.
		int runeStatus = rune.GetStatus ();

		return chessStatus | runeStatus;
	}

	/// <summary>
	/// Sets the status.
	/// </summary>
	public bool SetStatus(Rune rune, int subStatus)
	{
		if (rune == null) {
			return false;
		}
		int status = rune.GetStatus ();
		// Logs an error for a value of 128 or more but does not return, so the status is still
		// applied.
		if (status >= 128 || subStatus >= 128) {
			LogManager.Instance.LogError("the status is " + status.ToString() + ", sub is " + subStatus.ToString());
		}
		//增加状态
		if(status == 0) {
			// A rune with no status takes subStatus as is, with no exclusion check.
			status = subStatus;
		}
		else{
			//增加互相排斥，比如移动不能与固定同时存在
			for (int i = 1; i <= 64; i*=2) {
				// Checks bits 1, 2, 4 up to 64 of subStatus. Each set bit's negativeStatus is read
				// as hexadecimal text, e.g. "60" is 96 (64|32), and any overlap with the current
				// status refuses the whole change and leaves the rune as it was.
				if((subStatus & i) != 0){
					System.Collections.Hashtable obj = configInfo[i];
					int negativeStatus = System.Convert.ToInt32((string)obj["negativeStatus"],16);
					if((negativeStatus & status) != 0) {
						LogManager.Instance.LogWarning(status.ToString() + "状态与状态" + i.ToString() + "互斥");
						return false;
					}
				}
			}
			// The new bits are ORed in only after every bit passes.
			status = status | subStatus;
		}
		rune.SetStatus (status);
		return true;
	}

	/// <summary>
	/// 固定符文是否可以设置条件
	/// </summary>
	public bool CanSetStatusInRune(Rune rune, int subStatus, BaseCombatRoom cob){
		
		// Only the rune's own status is examined here; cell statuses are checked by
		// CanSetStatusInChessboard.
		if(rune == null || subStatus == 0 || cob == null){
			return false;
		}
		int curStatus = rune.GetStatus ();
		if(curStatus == 0){
			return true;
		}
		// A rune that already holds any requested bit is refused, which keeps RandomInArray and
		// the creators from giving the same status twice.
		if((subStatus & curStatus) != 0){
			return false;
		}
		// Walks bits 1 through 512; here negativeStatus is parsed as decimal text, unlike
		// SetStatus.
		for(int i = 1 ; i <= 512 ; i*= 2){
			if((subStatus & i) != 0){
				System.Collections.Hashtable obj = configInfo[i];
				int negativeStatus = int.Parse((string)obj["negativeStatus"]);
				if((negativeStatus & curStatus) != 0) {
					LogManager.Instance.LogWarning(curStatus.ToString() + "状态与状态" + i.ToString() + "互斥。");
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// 删除状态
	/// </summary>
	public void DeleteStatus(Rune rune)
	{

	}

	/// <summary>
	/// 棋盘格是否可以设置状态
	/// </summary>
	public bool CanSetStatusInChessboard(int index, int subStatus, BaseCombatRoom cob){
		// cob must not be null. Once the map is non-empty, a cell with no entry throws, as in
		// GetAllStatus.
		Dictionary<int,int> statusInChessboard = cob.StatusInChessboard;	
		int curStatus = 0;
		if(statusInChessboard != null && statusInChessboard.Count != 0) {
			curStatus = statusInChessboard[index];
		}
		if(curStatus == 0){
			return true;
		}
		// The loop stops below 512, so bits 1 through 256 of subStatus are checked.
		for(int i = 1 ; i < 512 ; i *= 2){
			if((subStatus & i) != 0){
				System.Collections.Hashtable obj = configInfo[i];
				int negativeStatus = int.Parse((string)obj["negativeStatus"]);
				if((negativeStatus & curStatus) != 0) {
					LogManager.Instance.LogWarning(curStatus.ToString() + "状态与状态" + i.ToString() + "互斥。");
					return false;
				}
			}
		}
		return true;
	}                                                                     

	/// <summary>
	/// Deletes the status.
	/// </summary>
	public void DeleteStatus(Rune rune, int subStatus)
	{
		if(rune == null || subStatus == 0){
			return ;
		}
		// Subtracting the overlap clears only bits the rune has: status 13 with subStatus 65439
		// gives 13 - 13 = 0, and status 65 gives 65 - 1 = 64 because 65439 leaves out 32 and 64.
		int status = rune.GetStatus ();
		status -= (subStatus & status);
		rune.SetStatus (status);
	}

	/// <summary>
	/// Unlocks the status.
	/// </summary>
	public void UnlockStatus(Rune rune, int status)
	{
	}

	/// <summary>
	/// Creates the special rune.
	/// </summary>
	public List<Rune> CreateSpecialRune(BaseCombatRoom cob, int status, bool flag, Hashtable args){
		// Routes a status bit to its creator; 16, 32 and 64 share CreateChainRune and a bit with
		// no case yields null. With flag true and at least one rune made, the runes are sent
		// through PackSpecialRune.
		List<Rune> resultList = null;

		switch (status) {
		case 1:
			resultList = CreateBombRune(cob, args);
			break;
		case 2:
			resultList = CreateLaserRune(cob, args);
			break;
		case 8:
			resultList = CreateIceRune(cob, args);
			break;
		case 4:
			resultList = CreateStoneRune(cob, args);
			break;

		case 16:
			resultList = CreateChainRune(cob, 16, args);
			break;

		case 32:
			resultList = CreateChainRune(cob, 32, args);
			break;

		case 64:
			resultList = CreateChainRune(cob, 64, args);
			break;

		case 1024:
			resultList = CreateRadiRune(cob, args);
			break;
		}
		
		if(flag && resultList != null && resultList.Count > 0){
			PackSpecialRune(cob, resultList);
		}

		return resultList;
	}

	/// <summary>
	/// Specials the rune effect.
	/// </summary>
	public void SpecialRuneEffect(Rune rune, Hashtable destroyRuneByIndex, BaseCombatRoom cob){
		// Each test reads the rune's current combined status, so an earlier effect can change a
		// later test. A rune holding only 64 fails the 32 test and then has its chain lowered by
		// ChainEffect. Bit 16 has no effect here.
		if (IsInStatus (rune, 1, cob)) {
			BombEffect(rune, destroyRuneByIndex, cob);
		}

		if (IsInStatus (rune, 2, cob)) {
			LaserEffect(rune, destroyRuneByIndex, cob);
		}

		if (IsInStatus (rune, 32, cob)) {
			ChainEffect(cob, rune, destroyRuneByIndex);
		}

		if (IsInStatus (rune, 64, cob)) {
			ChainEffect(cob, rune, destroyRuneByIndex);
		}

		if (IsInStatus (rune, 8, cob)) {
			IceEffect(cob, rune, destroyRuneByIndex);
		}
	}

	//=======================================================================================================================
	/// <summary>
	/// Randoms the in array.
	/// </summary>
	public List<Rune> RandomInArray(Rune[] arr, int num, int status, BaseCombatRoom cob){
		List<Rune> result = new List<Rune>();
		// A null arr throws; an empty one yields null rather than an empty list.
		if (arr.Length == 0) {
			return null;
		}
		// When num covers the whole array, each non-null rune that passes CanSetStatusInRune gets
		// the bit ORed in with no random draw, so fewer than num may result.
		if (num >= arr.Length) {
			for(int i = 0 ; i < arr.Length ; i ++){
				Rune rune = arr[i];
				if(rune == null){
					continue;
				}
				if(CanSetStatusInRune(rune, status, cob)){
					int oldStatus = rune.GetStatus();
					oldStatus |= status;
					rune.SetStatus(oldStatus);
					result.Add(rune);
				}
			}
			return result;
		}
		List<Rune> singleList = new List<Rune>();

		for(int i = 0 ; i < arr.Length; i++){
			if(arr[i] == null){
				continue;
			}
			singleList.Add(arr[i]);
		}

		// Random picks from the non-null runes until num are placed or the pool is empty. Refused
		// runes are removed; accepted ones stay, and the loop relies on the status just added to
		// make CanSetStatusInRune refuse them if drawn again.
		while (num > 0) {

			if (singleList.Count == 0) {
				break;
			}

			int rand = cob.GetFRandom().Random(singleList.Count);
			Rune rune = singleList[rand];

			if(!CanSetStatusInRune(rune, status, cob)){
				singleList.RemoveAt(rand);
			}else{
				rune.addStatus(status);
				result.Add(rune);
				num --;
			}
		}
		return result;
	}
	//=======================================================================================================================
	/// <summary>
	/// 生成特殊的符文消息并返回buff包
	/// </summary>
	public void PackSpecialRune(BaseCombatRoom cob, List<Rune> runes){

		System.Collections.Hashtable packInfo = new System.Collections.Hashtable ();

		// Keyed by rune id with the rune's status as value; Hashtable.Add throws if two runes
		// share an id.
		foreach (Rune r in runes) {
			packInfo.Add(r.id, r.status);
		}

		ShowRuneMgr.Instance.AddStatusByRune (packInfo);
	}

	public void PackChessboardStatus(BaseCombatRoom cob, Dictionary<int,int>allStatus){
		ShowRuneMgr.Instance.AddStatusByIndex (allStatus);
	}
	// 履行 特殊 格 的记录
	public List<System.Collections.Hashtable> CreateSpecialStatusByIndex(Hashtable table, bool sendFlag, BaseCombatRoom cob){
		List<System.Collections.Hashtable> result = new List<Hashtable> ();

		// Board size comes from RuneMgr, not from the room.
		int row = RuneMgr.Instance.GetMaxRow ();
		int column = RuneMgr.Instance.GetMaxColumn ();

		Rune[] runeList = cob.GetRuneList ();
		Dictionary<int,int> statusInChessboard = cob.StatusInChessboard;


		int status = (int)table ["status"];

		// CreateNet, CreateMist and CreateTiger write into statusInChessboard in place; each
		// returned table holds only the cells it changed, with their new status.
		switch (status) {

		case 128:
			result.Add(CreateNet(runeList, statusInChessboard, (int)table["num"],cob));
			break;
		case 256:
			result.Add(CreateMist(runeList, statusInChessboard, row, column,cob, table));
			break;
		case 512:
			result.Add(CreateTiger(runeList, statusInChessboard, row, column, cob, table));
			break;
		}

		
		if(result.Count < 0){
			return null;
		}
		
		// The map goes back to RuneMgr even when the status had no case; sendFlag only decides
		// whether ShowRuneMgr is told.
		RuneMgr.Instance.ResetStatusInChessboard (cob, statusInChessboard);

		if (sendFlag) {
			PackChessboardStatus (cob, statusInChessboard);
		}

		return result;
	}

	public void DeleteChessboardStatus(int[] indexs, int subStatus, BaseCombatRoom cob){

		Dictionary<int,int> statusInChessboard = cob.StatusInChessboard;	
		
		// A missing or empty map leaves nothing to clear.
		if(statusInChessboard == null ||  statusInChessboard.Count <= 0){
			return ;
		}
		int status = 0;
		int index = 0;

		Dictionary<int,int> packInfo = new Dictionary<int, int>();
		for(var i = 0 ; i < indexs.Length ; i++){
			index = indexs[i];
			// Each index needs a map entry or the indexer throws; a repeated index in indexs
			// throws either here, after its entry was removed, or at packInfo.Add.
			status = statusInChessboard[index];
			if(status != 0){
				// Cell 384 (256|128) with subStatus 128 keeps 256; a cell at 128 drops to 0, so
				// its entry is removed and 0 is reported for it.
				status -= (status & subStatus);
				if(status > 0){
					statusInChessboard[index] = status;
					packInfo.Add(index,status);
				}else{
					statusInChessboard.Remove(index);
					packInfo.Add(index,0);
				}
			}
		}
		
		RuneMgr.Instance.ResetStatusInChessboard(cob, statusInChessboard);

		SendMsgRefreshStatusByIndex (packInfo, cob);
	}
	public void SendMsgRefreshStatusByIndex(Dictionary<int,int> packInfo, BaseCombatRoom cob){
	}

	/// <summary>
	/// 创建锁链
	/// </summary>
	public List<Rune> CreateChainRune(BaseCombatRoom cob, int status, Hashtable args){
		List<Rune> result = new List<Rune>();
		
		//锁链个数
		int num = (int)args["num"];
		
		// num is the chain count; a missing "num" entry throws on the cast.
		if (num <= 0){
			return null;
		}
		
		Rune[] runeList = cob.GetRuneList();
		if (runeList == null || runeList.Length == 0) {
			return null;
		}

		// Nulls are skipped so the random pool holds only real runes.
		List<Rune> singleList = new List<Rune>();
		for(int i = 0 ; i < runeList.Length; i++){
			Rune rune = runeList[i];
			if(rune == null){
				continue;
			}
			singleList.Add(rune);
		}
		
		if (singleList.Count == 0) {
			return null;
		}
		
		while (num > 0) {
			if (0 == singleList.Count) {
				break;
			}
			
			// Each draw removes the rune from the pool, so no rune is tried twice. Only "addpolar"
			// runes that pass CanSetStatusInRune take the chain, and the result can be shorter
			// than num if the pool runs out.
			int rand = cob.GetFRandom().Random(singleList.Count);
			Rune rune = singleList[rand];
			
			singleList.RemoveAt(rand);
			
			if (rune.runeType != "addpolar") {
				continue;
			}
			
			if (!CanSetStatusInRune(rune, status, cob)) {
				continue;
			}

			rune.addStatus(status);
			result.Add(rune);
			
			num--;
		}
		
		return result;
	}
	//炸弹==============================================================================================================================================

	/// <summary>
	/// 创建炸弹
	/// </summary>
	public List<Rune> CreateBombRune(BaseCombatRoom cob, Hashtable args){
		List<Rune> result = new List<Rune>();

		// Both arguments come from CreateBombAndLaserByConfig's table; a missing or empty list or
		// destroy table yields null.
		List<CollisionInfo> collisionList = (List<CollisionInfo>)args["collisionList"];
		Hashtable destroyRuneByIndex = (Hashtable)args["destroyRuneByIndex"];

		if (collisionList == null || collisionList.Count == 0 || destroyRuneByIndex == null || destroyRuneByIndex.Count == 0) {
			return null;
		}
		
		Rune[] runeList = cob.GetRuneList();
		
		bool foundPos = false;
		// Each matched line yields at most one bomb: the walk starts at info.index, steps by
		// info.dir for up to info.count cells and stops at the first rune that can take bit 1.
		for (int i = 0; i < collisionList.Count; i ++) {
			CollisionInfo info = collisionList[i];
			
			if (info == null) {
				continue;
			}
			
			int count = info.count;
			int index = info.index;
			int dir = info.dir;
			
			foundPos = false;
			Rune rune = null;
			
			for (int j = 0; j < count; j++) {

				if (runeList[index] == null) {
					index = RuneMgr.Instance.GetIndexByDir(index, dir);
					continue;
				}
				rune = runeList[index];

				DeleteStatus(rune, 65439);	//把之前的特殊状态都去掉, 包含固定的

				// The strip runs before the test, so a rune that still fails keeps its stripped
				// status and the walk moves on. Example: status 65 becomes 64, and the test then
				// weighs bit 1's negativeStatus against chain bit 64.
				if (CanSetStatusInRune(rune, 1, cob)) {
					rune.addStatus(1);
					foundPos = true;
					break;
				}
				
				index = RuneMgr.Instance.GetIndexByDir(index, dir);
			}
			
			if (!foundPos) {
				continue;
			}
			
			// Taking the new bomb out of the destroy table keeps it on the board after this clear.
			RuneMgr.Instance.RemoveRuneInDestroyList(rune, destroyRuneByIndex);

			result.Add(rune);
		}
		
		return result;
	}
	/// <summary>
	/// 炸弹效果
	/// </summary>
	public void BombEffect(Rune rune, Hashtable destroyRuneByIndex, BaseCombatRoom cob){
		Rune[] runeList = cob.GetRuneList();
		if(runeList == null || runeList.Length == 0){
			return ;
		}

		// Slot 8 holds the centre and 0 to 7 the neighbours from GetIndexByDir, with -1 marking a
		// neighbour off the board. Only the neighbours are added to the destroy table, not the
		// bomb's own cell.
		int index = rune.pos;
		int[] indexArray = new int[9];
		indexArray[8] = index;	//中心点
		for(int dir = 0 ; dir < 8; dir ++){
			int desIndex = RuneMgr.Instance.GetIndexByDir(index, dir);
			if(desIndex == -1 || runeList[desIndex] == null){			////此符文不存在
				continue;
			}
			indexArray[dir] = desIndex;

			RuneMgr.Instance.AddRuneToDestroyList(cob, runeList[desIndex], destroyRuneByIndex);
		}
	}
	//激光==============================================================================================================================================
	/// <summary>
	/// 创建激光
	/// </summary>
	public List<Rune> CreateLaserRune(BaseCombatRoom cob, Hashtable args){
		List<Rune> result = new List<Rune>();
		
		List<CollisionInfo> collisionList = (List<CollisionInfo>)args["collisionList"];
		Hashtable destroyRuneByIndex = (Hashtable)args["destroyRuneByIndex"];
		
		if (collisionList == null || collisionList.Count == 0 || destroyRuneByIndex == null || destroyRuneByIndex.Count == 0) {
			return null;
		}
		
		Rune[] runeList = cob.GetRuneList();

		// runeMap groups the lines each rune lies on by line polar; runeList2 records a rune the
		// first time a polar is seen for it, so a rune where two same-polar lines cross is listed
		// once.
		Dictionary<Rune, Dictionary<string, List<CollisionInfo>>> runeMap = new Dictionary<Rune, Dictionary<string, List<CollisionInfo>>>();
		List<Rune> runeList2 = new List<Rune>();

		for (int i = 0; i < collisionList.Count; i ++) {
			CollisionInfo info = collisionList[i];
			
			if (info == null) {
				continue;
			}
			
			int count = info.count;
			int index = info.index;
			int dir = info.dir;
			
			string polar = info.polar;

			// Every cell along every line is collected, so each rune of each matched line becomes
			// a laser candidate, not just one per line.
			for (int j = 0; j < count; j++) {
				if (runeList[index] != null) {
					Rune rune = runeList[index];

					Dictionary<string, List<CollisionInfo>> polarMap;
					if(!runeMap.TryGetValue(rune, out polarMap)) {
						polarMap = new Dictionary<string, List<CollisionInfo>>();
						runeMap.Add(rune, polarMap);
					}

					List<CollisionInfo> regList;
					if(!polarMap.TryGetValue(polar, out regList)) {
						regList = new List<CollisionInfo>();
						regList.Add(info);
						runeList2.Add(rune);
						polarMap.Add(polar, regList);
					} else {
						regList.Add(info);
					}
				}

				index = RuneMgr.Instance.GetIndexByDir(index, dir);
			}
		}
		
		for (int i = 0; i < runeList2.Count; i++) {
			Rune rune = runeList2[i];

			// Same strip-then-test as CreateBombRune; runes that pass get bit 2 and leave the
			// destroy table.
			DeleteStatus(rune, 65439);
			
			if (CanSetStatusInRune(rune, 2, cob)) {
				rune.addStatus(2);
				
				RuneMgr.Instance.RemoveRuneInDestroyList(rune, destroyRuneByIndex);
				
				result.Add(rune);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// 激光效果
	/// </summary>
	public void LaserEffect(Rune rune, Hashtable destroyRuneByIndex, BaseCombatRoom cob){
		Rune[] runeList = cob.GetRuneList();	

		int index = rune.pos;
		// x goes with the row count and y with the column count in the loops below, and BuildIndex
		// yields -1 for a cell off the board.
		int x = RuneMgr.Instance.GetX (index);
		int y = RuneMgr.Instance.GetY (index);
		int row = RuneMgr.Instance.GetMaxRow ();
		int column = RuneMgr.Instance.GetMaxColumn ();

		// The first loop fixes x and runs over all rows; the second fixes y and runs over all
		// columns. The laser's own cell is visited by both.
		for (int i = 0; i < row; i++) {
			int curIndex = RuneMgr.Instance.BuildIndex(x, i);
			if(curIndex == -1 || runeList[curIndex] == null){			////此符文不存在
				continue;
			}
			Rune tempRune	= runeList[curIndex];
			
			RuneMgr.Instance.AddRuneToDestroyList(cob, tempRune, destroyRuneByIndex);
		}
		
		for (int i = 0; i < column; i++) {
			int curIndex = RuneMgr.Instance.BuildIndex(i, y);
			if(curIndex == -1 || runeList[curIndex] == null){			////此符文不存在
				continue;
			}
			Rune tempRune	= runeList[curIndex];
			
			RuneMgr.Instance.AddRuneToDestroyList(cob, tempRune, destroyRuneByIndex);
		}
		return ;
	}

	//=======================================================================================================================
	/// <summary>
	/// Creates the stone rune.
	/// </summary>
	public List<Rune> CreateStoneRune(BaseCombatRoom cob, Hashtable args){
		
		List<Rune> result = new List<Rune>();


		// The "CreateList" runes are the pool and "level" is how many to petrify; RandomInArray
		// sets bit 4 and yields null for an empty pool.
		List<Rune> fourRune = (List<Rune>)args["CreateList"];
		int num = (int)args["level"];

		Rune[] createList =	fourRune.ToArray ();
		result = RandomInArray (createList,num, 4, cob);

		return result;
	}
	//=======================================================================================================================
	/// <summary>
	/// Creates the ice rune.
	/// </summary>
	public List<Rune> CreateIceRune(BaseCombatRoom cob, Hashtable args){

		// level is the freeze quota, filled tier by tier, with each tier asked only for what is
		// still missing.
		List<Rune> createList =	(List<Rune>)args["createList"];
		List<Rune> fourRuneList = (List<Rune>)args["fourRuneList"];
		List<Rune> fiveRuneList = (List<Rune>)args["fiveRuneList"];


		int num = (int)args["level"];

		//四连珠 + 五连珠
		if (num >= 4) {
			//4个 but 只有五连珠
			List<Rune> creatFive = RandomInArray(fiveRuneList.ToArray(), num, 8, cob);
			// For a quota of 4 or more, five-line runes go first, then four-line runes, then the
			// whole board. Example: quota 4, one five-line and two four-line runes frozen, so the
			// board tier is asked for 1. Runes frozen in an earlier tier already hold bit 8, so
			// CanSetStatusInRune refuses them later.
			if(creatFive == null) {
				creatFive = new List<Rune>();
			}

			int numAlready = creatFive.Count;
			if(numAlready == num) {
				return creatFive;
			}

			List<Rune> creatFour = RandomInArray(fourRuneList.ToArray(), num-numAlready, 8, cob);
			if(creatFour != null) {
				for(int i = 0; i < creatFour.Count; i++) {
					creatFive.Add(creatFour[i]);
				}
			}

			numAlready = creatFive.Count;
			if(numAlready == num) {
				return creatFive;
			}

			List<Rune> creatThree = RandomInArray(createList.ToArray(), num-numAlready, 8, cob);
			if(creatThree != null) {
				for(int i = 0; i < creatThree.Count; i++) {
					creatFive.Add(creatThree[i]);
				}
			}

			return creatFive;
		//4连珠
		} else {

			//四连珠生成两个
			List<Rune> creatFour = RandomInArray(fourRuneList.ToArray(), num, 8, cob);
			// Below 4 the five-line tier is skipped and four-line runes come first.
			if(creatFour == null) {
				creatFour = new List<Rune>();
			}

			int numAlready = creatFour.Count;
			if(numAlready == num) {
				return creatFour;
			}

			List<Rune> creatThree = RandomInArray(createList.ToArray(), num-numAlready, 8, cob);
			if(creatThree != null) {
				for(int i = 0; i < creatThree.Count; i++) {
					creatFour.Add(creatThree[i]);
				}
			}

			return creatFour;

		}
	}

	//蜘蛛网==============================================================================================================================================
	/// <summary>
	/// Creates the net.
	/// </summary>
	public Hashtable CreateNet(Rune[] runeList, Dictionary<int,int> statusInChessboard, int num, BaseCombatRoom cob){
		Hashtable result = new Hashtable ();
		// Draws random cells until num nets are placed. A cell with a non-zero status must pass
		// the board exclusion check, and a rune on it the rune check; a refused cell just leads to
		// another draw. Every index below runeList.Length needs an entry in statusInChessboard for
		// the indexer.
		if (num <= 0) {
			return null;
		}
		while (num > 0) {
			int randIndex = cob.GetFRandom().Random(runeList.Length);

			int chessStatus = statusInChessboard[randIndex];
			if(chessStatus > 0 && !CanSetStatusInChessboard(randIndex, 128, cob)){
				continue;
			}
			Rune rune = runeList[randIndex];
			if(rune != null && !CanSetStatusInRune(rune, 128, cob)){
				continue;
			}

			// The net bit goes on the cell, not the rune, and result records the cell's new
			// status.
			chessStatus |= 128;
			statusInChessboard[randIndex] = chessStatus;
			result[randIndex] = chessStatus;
			num --;
		}
		return result;
	}

	/// <summary>
	//迷雾==============================================================================================================================================
	/// Creates the mist.
	/// </summary>
	public Hashtable CreateMist(Rune[] runeList, Dictionary<int,int> statusInChessboard, int row, int column, BaseCombatRoom cob, Hashtable table){
		Hashtable result = new Hashtable();

		// The "info" list holds the strip width code at 0 and the strip count at 1.
		List<int> rangeInfo = (List<int>)table["info"];
		if(rangeInfo == null || rangeInfo.Count == 0){
			return result;
		}
		int range = rangeInfo[0];
		int count = rangeInfo[1];

		int actColumn = 0;
		int randRow = 0;
		int randColumn = 0;
		
		//范围合法性检查
		if(range < 0 || range > 4 || count < 0){
			return result;
		}

		// range 4 covers the full row; otherwise the strip is range + 2 cells capped at column,
		// e.g. range 2 gives 4.
		if (range == 4) {
			actColumn = column;		//不能移动的
		} else {
			actColumn = Mathf.Min(range + 2, column);		//4x4	4x5	4x6
		}
		
		while (count > 0) {
			bool isError = true;
			// A whole strip is redrawn until every cell passes both the board and the rune check
			// for 256; strips may overlap earlier ones.
			while(isError){
				isError = false;
				randRow = cob.GetFRandom().Random(row);
				// The start range column - actColumn + 1 keeps the strip within one row: with
				// column 6 and actColumn 4 there are 3 starts, 0 to 2, for a Random(n) below n.
				// Cells are row-major, randRow * column + randColumn.
				randColumn = cob.GetFRandom().Random(column - actColumn + 1);
				int actIndex = randRow * column + randColumn;
				for(int i = 0 ; i < actColumn ; i++){
					int actStatus = statusInChessboard[actIndex + i];
					if(actStatus > 0 && !CanSetStatusInChessboard(actIndex + i, 256, cob)){
						isError = true;
						break;
					}
					if(runeList[actIndex + i] != null && !CanSetStatusInRune(runeList[actIndex +i], 256 , cob)){
						isError = true;
						break;
					}
				}
			}

			int index = randRow * column + randColumn;

			for(int i = 0 ; i < actColumn ; i++){
				int tempStatus = statusInChessboard[index + i];
				// Each cell keeps its earlier bits and gains 256; result gets the same value.
				result[index + i] = tempStatus | 256;
				statusInChessboard[index + i] = tempStatus | 256;
			}
			
			count--;
		}
		return result;
	}

	/// <summary>
	/// 封印 ==============================================================================================================================================
	/// Creates the seal.
	/// </summary>
	public Hashtable CreateTiger(Rune[] runeList, Dictionary<int,int> statusInChessboard, int row, int column, BaseCombatRoom cob, Hashtable table){
		// Same strip placement as CreateMist, with bit 512 in place of 256: same info layout,
		// width rule and redraw loop.
		Hashtable result = new Hashtable();
		
		List<int> rangeInfo = (List<int>)table["info"];
		if(rangeInfo == null || rangeInfo.Count == 0){
			return result;
		}
		int range = rangeInfo[0];
		int count = rangeInfo[1];
		
		int actColumn = 0;
		int randRow = 0;
		int randColumn = 0;
		
		//范围合法性检查
		if(range < 0 || range > 4 || count < 0){
			return result;
		}
		
		if (range == 4) {
			actColumn = column;		//不能移动的
		} else {
			actColumn = Mathf.Min(range + 2, column);		//4x4	4x5	4x6
		}
		
		while (count > 0) {
			bool isError = true;
			while(isError){
				isError = false;
				randRow = cob.GetFRandom().Random(row);
				randColumn = cob.GetFRandom().Random(column - actColumn + 1);
				int actIndex = randRow * column + randColumn;
				for(int i = 0 ; i < actColumn ; i++){
					int actStatus = statusInChessboard[actIndex + i];
					if(actStatus > 0 && !CanSetStatusInChessboard(actIndex + i, 512, cob)){
						isError = true;
						break;
					}
					if(runeList[actIndex + i] != null && !CanSetStatusInRune(runeList[actIndex +i], 512 , cob)){
						isError = true;
						break;
					}
				}
			}
			
			int index = randRow * column + randColumn;
			
			for(int i = 0 ; i < actColumn ; i++){
				int tempStatus = statusInChessboard[index + i];
				result[index + i] = tempStatus | 512;
				statusInChessboard[index + i] = tempStatus | 512;
			}
			
			count--;
		}
		return result;
	}
	//锁链==============================================================================================================================================
	
	public void ChainEffect(BaseCombatRoom cob, Rune rune, Hashtable destroyRuneByIndex){

		int runeStatus = rune.GetStatus();
		// Each hit lowers a chain by one level, 64 to 32 or 32 to 16; a rune at 16 or with no
		// chain is left alone and nothing is sent.
		if ((runeStatus & 64) != 0) {	// 中锁链
			DeleteStatus(rune, 64);
			rune.addStatus(32);
		}else if((runeStatus & 32) != 0){	// 低锁链
			DeleteStatus(rune, 32);
			rune.addStatus(16);
		}else{
			return ;
		}
		
		// The rune leaves the destroy table so it stays on the board, and its new status is sent
		// to ShowRuneMgr.
		RuneMgr.Instance.RemoveRuneInDestroyList(rune, destroyRuneByIndex);
		
		List<Rune> runeList = new List<Rune>();
		runeList.Add(rune);
		PackSpecialRune(cob, runeList);
	}
	//=======================================================================================================================
	
	/// <summary>
	/// Ices the effect.
	/// </summary>
	public void IceEffect(BaseCombatRoom cob, Rune rune, Hashtable destroyRuneByIndex){
		//解冰
		DeleteStatus(rune, 8);
		
		// After thawing, the rune leaves the destroy table so this clear does not take it, and the
		// change is sent.
		RuneMgr.Instance.RemoveRuneInDestroyList(rune, destroyRuneByIndex);
		
		List<Rune> runeList = new List<Rune>();
		runeList.Add(rune);
		PackSpecialRune(cob, runeList);
	}
	
	/// <summary>
	/// 创建辐射宝珠
	/// </summary>
	public List<Rune> CreateRadiRune(BaseCombatRoom cob, Hashtable args){
		List<Rune> result = new List<Rune>();
		
		List<CollisionInfo> collisionList = (List<CollisionInfo>)args["collisionList"];
		Hashtable destroyRuneByIndex = (Hashtable)args["destroyRuneByIndex"];
		
		// Same argument rules as CreateBombRune.
		if (collisionList == null || collisionList.Count == 0 || destroyRuneByIndex == null || destroyRuneByIndex.Count == 0) {
			return null;
		}
		
		Rune[] runeList = cob.GetRuneList();
		
		bool foundPos = false;
		for (int i = 0; i < collisionList.Count; i ++) {
			CollisionInfo info = collisionList[i];
			
			if (info == null) {
				continue;
			}
			// Only lines of exactly five runes can make a radi orb; the walk then follows
			// CreateBombRune, placing at most one per line with bit 1024.
			int count = info.count;
			int index = info.index;
			int dir = info.dir;

			//五连珠生成
			if (count != 5) {
				continue;
			}
			
			foundPos = false;
			Rune rune = null;
			
			//只生成一个
			for (int j = 0; j < count; j++) {
				
				if (runeList[index] == null) {
					index = RuneMgr.Instance.GetIndexByDir(index, dir);
					continue;
				}
				rune = runeList[index];
				
				DeleteStatus(rune, 65439);	//把之前的特殊状态都去掉, 包含固定的
				
				if (CanSetStatusInRune(rune, 1024, cob)) {
					rune.addStatus(1024);
					foundPos = true;
					break;
				}
				
				index = RuneMgr.Instance.GetIndexByDir(index, dir);
			}
			
			if (!foundPos) {
				continue;
			}
			
			RuneMgr.Instance.RemoveRuneInDestroyList(rune, destroyRuneByIndex);
			
			result.Add(rune);
		}
		
		return result;
	}
	
	/// <summary>
	/// 辐射宝珠效果
	/// </summary>
	public void RadiEffect(Rune rune, Rune radiRune, BaseCombatRoom cob){
		Rune[] runeList = cob.GetRuneList();	
		// A fresh destroy table is built here instead of one passed by a caller.
		Hashtable destroyRuneByIndex = new Hashtable();
		// If rune itself holds 1024, every rune on the board is queued; otherwise runes whose
		// polar equals rune's are queued along with radiRune.
		if (IsInStatus(rune, 1024, cob)) { //炸弹消除棋盘上所有的符文
			for (int i = 0; i < runeList.Length; i++) {
				Rune tempRune = runeList[i];
				if(tempRune == null){
					continue;
				}

				RuneMgr.Instance.AddRuneToDestroyList(cob, tempRune, destroyRuneByIndex);
			}
		}else{	//辐射宝珠消除自身和相同颜色的所有符文
			for (int i = 0; i < runeList.Length; i++) {
				Rune tempRune = runeList[i];

				if(tempRune == null){
					continue;
				}

				if(tempRune.polar == rune.polar){

					RuneMgr.Instance.AddRuneToDestroyList(cob, tempRune, destroyRuneByIndex);

				}
				RuneMgr.Instance.AddRuneToDestroyList(cob, radiRune, destroyRuneByIndex);
			}
		}
		List<string> remainingRune = new List<string>(5);
		// Both branches run the destroy step on the runes queued in destroyRuneByIndex.
		RuneMgr.Instance.DestroyRuneBySkill (cob, destroyRuneByIndex, 0, true, false, remainingRune);	//主动消除
	}
}
