/*
 * Records combat operations as text lines. Each Record method builds one line, appends it to an
 * in-memory list and sends the same text plus a newline to a LogToServerAppend. AfterAdd creates
 * both the list and the logger, so it must run before any Record call. ShowRuneList formats rune
 * arrays. OutputRecordInfotoLocalTxt later writes the kept lines to a per-room, per-player file,
 * and ClearOldRecord empties the list without touching anything already sent.
 */
using UnityEngine;
using System.Collections;
using U2D.Model.Feature;
using System.Text;
using U2D.DesignPattern;
using System.Collections.Generic;
using System.IO;
using U2D.Model.Feature.Common;
using U2D.Mgrs;
using U2D.Mgrs.Log;



public class FCombatOperatorLog : FComponent
{
    List<string> logContent;
    LogToServerAppend logToServer;
    public FCombatOperatorLog()
        : base()
    {
    }

    public override void AfterAdd()
    {
        logContent = new List<string>();
        logToServer = new LogToServerAppend();
    }

    /// <summary>
    /// Only the memory list is cleared and the logger disposed; nothing is written to a local file
    /// here.
    /// </summary>
    public override void Dispose()
    {
        logContent.Clear();
        if (null != logToServer)
        {
            logToServer.Dispose();
        }
    }

    public void RecordInitRune(Rune[] runeList)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("oper:initRune");
        sb.Append(ShowRuneList(runeList));
        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    /// <summary>
    /// Only the in-memory lines are dropped; lines already handed to the server logger are
    /// unaffected.
    /// </summary>
    public void ClearOldRecord()
    {
        if (logContent.Count == 0)
            return;
        
        logContent.Clear();
    }

    /// <summary>
    /// Formats each rune as pos:id,classId,polar,status; and starts a new line every GetMaxColumn
    /// entries. For example, with 6 columns, indices 0 and 6 each begin with a newline. A null slot
    /// is written as its array index followed by null;, so a missing second rune in a two-rune
    /// array prints 1null;.
    /// </summary>
    string ShowRuneList(Rune[] runeList)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < runeList.Length; i++)
        {

            if (i % RuneMgr.Instance.GetMaxColumn() == 0)
            {
                sb.Append("\n");
            }

            Rune item = runeList[i];
            if (item != null)
            {
                sb.Append(item.pos).Append(":");
                sb.Append(item.id).Append(",");
                sb.Append(item.classId).Append(",");
                sb.Append(item.polar).Append(",");
                sb.Append(item.status).Append(";");
            }
            else
            {
                sb.Append(i).Append("null;");
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Copies the runes at pos1 and pos2 from the board of the room returned by CombatRoomMgr into
    /// a two-element array. Both positions must be valid indexes of that board. Index 0 triggers a
    /// line break, so the pair always starts on a new line.
    /// </summary>
    public void RecordSwichRune(int operatorId, int pos1, int pos2)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("oper:switchRune;");
        sb.Append("operID:").Append(operatorId).Append(";");
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        Rune[] list = room.GetRuneList();
        Rune[] swapRuneList = new Rune[2];
        swapRuneList[0] = list[pos1];
        swapRuneList[1] = list[pos2];
        sb.Append("switchRune:");
        sb.Append(ShowRuneList(swapRuneList));

        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    public void RecordUseSkill(int operatorId, int generalId, int skillPos, int[] runeIndexs)
    {
        StringBuilder sb = new StringBuilder();
        // An id that does not resolve ends the method without logging anything.
        PId id = (PId)IdMgr.Instance.GetObjectById(generalId);
        if (id == null)
            return;

        SgmrzCombatGeneral general = id.GetParents<SgmrzCombatGeneral>();
        CombatActiveSkill skill = general.GetSkillByPos<CombatActiveSkill>(skillPos);
        sb.Append("oper:useSkill;");
        sb.Append("operID:" + operatorId.ToString() + ";");
        sb.Append("generalId" + generalId.ToString() + ";");
        sb.Append("skillClassId" + skill.ClassId.ToString() + ";");

        // Unlike RecordSwichRune, the board here comes from this component's parent room.
        BaseCombatRoom room = GetParents<BaseCombatRoom>();
        Rune[] list = room.GetRuneList();
        // For a null or empty index array the rune section is left out, and the line ends after
        // the skill class id.
        if (runeIndexs != null && runeIndexs.Length != 0)
        {
            Rune[] useSkillRuneList = new Rune[runeIndexs.Length];
            for (int i = 0; i < runeIndexs.Length; i++)
            {
                useSkillRuneList[i] = list[runeIndexs[i]];
            }
            sb.Append("useSkillRune:");
            sb.Append(ShowRuneList(useSkillRuneList));
        }

        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }


    public void RecordStartCombat()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("oper:startCombat;");
        BaseCombatRoom room = GetParents<BaseCombatRoom>();
        // The parent room's random seed is logged at combat start.
        sb.Append("seed:" + room.GetFRandom().Seed);
        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    public void RecordCombatCharacterIdList(List<int> idList)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("CombatCharacterIdList:");
        // Only the first two ids are written, so the list needs at least two entries.
        sb.Append(idList[0].ToString() + ",");
        sb.Append(idList[1].ToString() + ";");
        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    public void RecordFirstId(int id)
    {
        // The same text goes to both destinations, with the server copy getting the trailing
        // newline like every other entry.
        logContent.Add("firstId:" + id.ToString() + ";");
        logToServer.Log("firstId:" + id.ToString() + ";" + "\n");
    }

    public void RecordCreateRuneList(List<Rune> runeList)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("createRuneList:");
        // The list is copied into an array so ShowRuneList can format it; a null or empty list
        // logs only the label.
        if (null != runeList && runeList.Count != 0)
        {
            Rune[] list = new Rune[runeList.Count];
            for (int i = 0; i < runeList.Count; i++)
            {
                list[i] = runeList[i];
            }
            sb.Append(ShowRuneList(list));
        }

        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    public void RecordDestroyRuneList(List<Rune> runeList)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("destroyRuneList:");
        // Follows the same steps as RecordCreateRuneList under the destroyRuneList label.
        if (null != runeList && runeList.Count != 0)
        {
            Rune[] list = new Rune[runeList.Count];
            for (int i = 0; i < runeList.Count; i++)
            {
                list[i] = runeList[i];
            }
            sb.Append(ShowRuneList(list));
        }

        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    public void RecordGameOver(int winId)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("gameover:");
        sb.Append("winId:" + winId.ToString() + ";");
        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    public void RecordPolarMap(int id, Dictionary<string, int> polarMap)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(string.Format("{0} Polar Map:\n", id));
        // Walks the fixed order of GsConst.POlAR_LIST rather than the map, so every listed polar
        // is printed in that order. TryGetValue leaves 0 on a missing key, so absent polars print
        // as 0.
        for (int i = 0; i < GsConst.POlAR_LIST.Length; i++)
        {
            string polar = GsConst.POlAR_LIST[i];
            int polarValue = 0;
            polarMap.TryGetValue(polar, out polarValue);
            sb.Append(string.Format("{0} : {1}\n", polar, polarValue));
        }

        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    public void RecordAllWhenStartNewRound(BaseCombatRoom cob)
    {
        StringBuilder sb  = new StringBuilder();
        sb.Append("\n");
        sb.Append("Start New Round, All Rune List:");
        Rune[] list = cob.GetRuneList();

        // Produces one combined entry (the full board, then each character's info), followed by a
        // separate polar entry per character through RecordPolarMap. Ids that do not resolve are
        // skipped in both loops.
        sb.Append(ShowRuneList(list));

        List<int> idList = cob.CombatCharacterIdList;
        for (int i = 0; i < idList.Count; i++)
        {
            int id = idList[i];
            PId pid = (PId)IdMgr.Instance.GetObjectById(id);
            if (pid == null)
            {
                continue;
            }

            SgmrzCombatCharacter player = pid.GetParents<SgmrzCombatCharacter>();
            sb.Append(ShowCombatCharacterInfo(player));

        }
        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");

        for (int i = 0; i < idList.Count; i++)
        {
            int id = idList[i];
            PId pid = (PId)IdMgr.Instance.GetObjectById(id);
            if (pid == null)
            {
                continue;
            }

            SgmrzCombatCharacter player = pid.GetParents<SgmrzCombatCharacter>();
            RecordPolarMap(id, player.GetFPolar().PolarMap);
        }
    }

    public string ShowCombatCharacterInfo(SgmrzCombatCharacter player)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("\n");
        sb.Append("combat character Info:");
        sb.Append("id:" + player.Id.ToString() + ";");
        sb.Append("attack:" + player.Attack.ToString() + ";");
        sb.Append("life:" + player.Life.ToString() + ";");
        sb.Append("level:" + player.Level.ToString() + ";");
        // The name comes last with no closing semicolon.
        sb.Append("name:" + player.Name);
        return sb.ToString();
    }

    public void RecordNpcTactic(string tactic)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("Ai Tactic:" + tactic);
        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    public void RecordCollisionInfoSize(int count)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("CollisionInfoSize:" + count.ToString());
        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    public void RecordSelectScore(string tacticName, List<Hashtable> listInfo)
    {
        // An empty list logs nothing; each table must hold idKey and score entries.
        if (listInfo.Count == 0)
        {
            return;
        }

        StringBuilder sb = new StringBuilder();
        sb.Append(tacticName + " : \n");
        for (int i = 0; i < listInfo.Count; i++)
        {
            Hashtable table = listInfo[i];
            sb.Append("idKey : " + table["idKey"].ToString()); sb.Append(";");
            sb.Append("score : " + table["score"].ToString());
            sb.Append("\n");
        }
        logContent.Add(sb.ToString());
        logToServer.Log(sb.ToString() + "\n");
    }

    public string GetRecordLogName(int id)
    {
        // The file sits in persistentDataPath and is named the room id, then the local player's
        // name, then _log.txt; room 12 with name abc gives 12abc_log.txt.
        return Path.Combine(Application.persistentDataPath, id.ToString() + MeMgr.Instance.GetMe().Name + "_log.txt");
    }

    public void OutputRecordInfotoLocalTxt()
    {
        // The room id and file name are resolved before the empty check, so a room must exist even
        // when there is nothing to write.
        int roomId = CombatRoomMgr.Instance.GetRoom().Id;
        string fileName = GetRecordLogName(roomId);
        if (null == logContent || logContent.Count == 0)
        {
            return;
        }
       
        // Create truncates any older file for the same room and player before writing.
        // Lines are written as raw UTF-8, with no length prefix, each followed by a
        // newline.
        FileStream fileStream = new FileStream(fileName, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(fileStream);
        for (int i = 0; i < logContent.Count; i++)
        {
            writer.Write(System.Text.Encoding.UTF8.GetBytes(logContent[i]));
            writer.Write(System.Text.Encoding.UTF8.GetBytes("\n"));
        }
        writer.Close();
        fileStream.Close();
    }
}
