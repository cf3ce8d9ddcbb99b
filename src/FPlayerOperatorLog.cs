/*
 * Records player actions in a combat as text lines in an in-memory list and can write them to a
 * text file under the app's persistent data path. The Add methods append one comma-separated line
 * each; the switch-rune and use-skill ones first resolve ids through IdMgr and skip monsters.
 * AfterAdd must run first to create the list. OutputRecordInfotoLocalTxt writes a header of
 * dungeon level, the local player's level and the combat generals, then each logged line in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using U2D.DesignPattern;
using U2D.Model.Feature;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using UnityEngine;

public class FPlayerOperatorLog : FComponent
{
	public FPlayerOperatorLog()
	{
	}

	public override void AfterAdd()
	{
		this.operatorLogList = new LinkedList<string>();
	}

	public override void Dispose()
	{
		if (this.operatorLogList != null)
		{
			this.operatorLogList.Clear();
			this.operatorLogList = null;
		}
	}

	public void AddSwitchRuneLog(int operatorId, int pos1, int pos2)
	{
		PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(operatorId);
		// An unknown operator id drops the entry silently.
		if (pid == null)
		{
			return;
		}
		SgmrzCombatCharacter parents = pid.GetParents<SgmrzCombatCharacter>();
		if (parents is SgmrzCombatMonster)
		{
			return;
		}
		// Anything that is not a monster is treated as a player here.
		SgmrzCombatPlayer sgmrzCombatPlayer = (SgmrzCombatPlayer)parents;
		string item = string.Format("switchRune:{0},{1},{2}", sgmrzCombatPlayer.Gid, pos1, pos2);
		this.operatorLogList.AddLast(item);
	}

	public void AddUseSkillLog(int operatorId, int generalId, int skillPos, int[] runes)
	{
		PId pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(operatorId);
		if (pid == null)
		{
			return;
		}
		SgmrzCombatCharacter parents = pid.GetParents<SgmrzCombatCharacter>();
		if (parents is SgmrzCombatMonster)
		{
			return;
		}
		SgmrzCombatPlayer sgmrzCombatPlayer = (SgmrzCombatPlayer)parents;
		pid = (PId)Singleton<IdMgr>.Instance.GetObjectById(generalId);
		if (pid == null)
		{
			return;
		}
		SgmrzCombatGeneral parents2 = pid.GetParents<SgmrzCombatGeneral>();
		// The general is logged by its Index, not by its id.
		int index = parents2.Index;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(string.Format("useSkill:{0},{1},{2}", sgmrzCombatPlayer.Gid, index, skillPos));
		// Runes are written as a count then the items: null gives ",0", and {4,7} gives ",2,4,7".
		if (runes == null)
		{
			stringBuilder.Append(",0");
		}
		else
		{
			int num = runes.Length;
			stringBuilder.Append(string.Format(",{0}", num));
			for (int i = 0; i < num; i++)
			{
				stringBuilder.Append(string.Format(",{0}", runes[i]));
			}
		}
		this.operatorLogList.AddLast(stringBuilder.ToString());
	}

	public void AddChangeRuneLog(int x, int y, int classId)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Unlike the other entries, this one takes the Gid from the local player via MeMgr rather
		// than from an id lookup.
		stringBuilder.Append(string.Format("ChangeRune:{0},{1},{2},{3}", new object[]
		{
			Singleton<MeMgr>.Instance.GetMe().Gid,
			x,
			y,
			classId
		}));
		this.operatorLogList.AddLast(stringBuilder.ToString());
	}

	public LinkedList<string> GetOperatorLogList()
	{
		return this.operatorLogList;
	}

	public string GetRecordLogName(int id)
	{
		// The file name is the room id followed directly by the local player's name: room 12 with
		// name X gives "12X_oper.txt".
		return Path.Combine(Application.persistentDataPath, id.ToString() + Singleton<MeMgr>.Instance.GetMe().Name + "_oper.txt");
	}

	public void OutputRecordInfotoLocalTxt()
	{
		int id = Singleton<CombatRoomMgr>.Instance.GetRoom().Id;
		string path = this.GetRecordLogName(id);
		// With no entries nothing is written, so an earlier file at that path is left untouched.
		if (this.operatorLogList == null || this.operatorLogList.Count == 0)
		{
			return;
		}
		// Create truncates any earlier file, so only the current log remains.
		FileStream output = new FileStream(path, FileMode.Create);
		BinaryWriter binaryWriter = new BinaryWriter(output);
		// BinaryWriter.Write(byte[]) adds no length prefix, so the file holds plain UTF-8 text
		// lines.
		binaryWriter.Write(Encoding.UTF8.GetBytes(base.GetParents<BaseCombatRoom>().GetDungeonLevel().ToString()));
		binaryWriter.Write(Encoding.UTF8.GetBytes("\n"));
		binaryWriter.Write(Encoding.UTF8.GetBytes(Singleton<MeMgr>.Instance.GetMe().Level.ToString()));
		binaryWriter.Write(Encoding.UTF8.GetBytes("\n"));
		List<SgmrzGeneral> allCombatGeneral = Singleton<GeneralMgr>.Instance.GetAllCombatGeneral();
		string text = string.Empty;
		using (List<SgmrzGeneral>.Enumerator enumerator = allCombatGeneral.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				SgmrzGeneral sgmrzGeneral = enumerator.Current;
				// Each general contributes "level级star星name," so this line ends with a trailing
				// comma.
				text += string.Format("{0}级{1}星{2},", sgmrzGeneral.Level, sgmrzGeneral.Star, sgmrzGeneral.Name);
			}
		}
		binaryWriter.Write(Encoding.UTF8.GetBytes(text));
		binaryWriter.Write(Encoding.UTF8.GetBytes("\n"));
		using (LinkedList<string>.Enumerator enumerator2 = this.operatorLogList.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				string s = enumerator2.Current;
				binaryWriter.Write(Encoding.UTF8.GetBytes(s));
				binaryWriter.Write(Encoding.UTF8.GetBytes("\n"));
			}
		}
		binaryWriter.Close();
		output.Close();
	}

	private LinkedList<string> operatorLogList;
}
