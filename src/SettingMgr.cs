/*
 * Holds the game's settings text. After every manager posts init, LoadConfig restores the sound
 * switches from local storage, parses Setting.txt into named sections, and repacks the description
 * sections into pages. It then loads the per-gid record of drawn general class ids.
 * GetConfigByName serves sections as stored, while the 图鉴 section is built lazily into ShowGeneral
 * objects. Dispose destroys those objects and writes the class-id record back, in the same text
 * format ReadGeneralClassIds parses.
 */
using UnityEngine;
using System.Collections.Generic;
using U2D.Mgrs;
using U2D.Kernel;
using U2D.Util;
using System;
using U2D.ViewModel.ViewMgrs;
using U2D.DesignPattern;

public class SettingMgr : U2D.Mgrs.BaseMgrSingleton<SettingMgr>
{
    private Dictionary<string, List<string>> configDict;
    private List<ShowGeneral> tuJianGeneralList;
    private string configFileName = "Setting";
    private const int SHOWNUMINROW = 20;        //一行提示文字数量
    private const int MAXROW = 7;               //限制最大行数
    private Dictionary<string, List<int>> gidToUsedClassId;                      //gid到曾经抽检到的武将classId列表的映射表
    private string usedGeneralFileName = "usedGeneralClassId.txt";

    public override void Init()
    {
        base.Init();
        MgrSchedule.mgrPostInit += LoadConfig;
    }

    public override void Dispose()
    {
        ClearAllTuJianGeneral();
        // If LoadConfig never ran, the map is null and nothing is written.
        SaveGeneralClassIds();

        base.Dispose();
    }

    public override bool CanReInitialized
    {
        get
        {
            return true;
        }
    }

    public void LoadConfig()
    {
        MgrSchedule.mgrPostInit -= LoadConfig;

        if (LocalStoreUtil.HasKey("bgmEnabled") == true)
        {
            bool bgmEnabled = (bool)LocalStoreUtil.Get("bgmEnabled");
            Singleton<SoundMgr>.Instance.bgmEnabled = bgmEnabled;
        }
        if (LocalStoreUtil.HasKey("soundEnabled") == true)
        {
            bool soundEnabled = (bool)LocalStoreUtil.Get("soundEnabled");
            Singleton<SoundMgr>.Instance.soundEnabled = soundEnabled;
        }

        // DealWithDesc rewrites sections that ReadConfig has just filled, so this order is
        // required.
        ReadConfig();
        DealWithDesc();

        ReadGeneralClassIds();           //武将抽中内容
    }

    private void ReadConfig()
    {
        configDict = new Dictionary<string, List<string>>();
        string fileData = ReadFileMgr.ReadTxtConfig(configFileName, ".txt");
        if (fileData == null)
            return;

        string[] dataList = fileData.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        List<string> contentList = null;
        string flag = string.Empty;
        for (int i = 0; i < dataList.Length; i++)
        {
            string content = dataList[i];
            // A header line such as "[帮助]" closes the previous section and names the next with the
            // text up to the first ']'. A repeated name makes Dictionary.Add throw. Lines split on
            // CRLF only, and blank lines are dropped.
            if (content.StartsWith("["))
            {
                if (contentList != null)
                {
                    configDict.Add(flag, contentList);
                }
                flag = content.Substring(1, content.IndexOf("]") - 1);
                contentList = new List<string>();
            }
            else
                contentList.Add(content);
        }
        // The last section has no header after it, so it is stored here.
        if (contentList != null)
        {
            configDict.Add(flag, contentList);
        }
    }

    public List<string> GetConfigByName(string name)
    {
        // Returns the stored list itself, or null for an unknown section.
        if (configDict.ContainsKey(name) == true)
            return configDict[name];
        else
            return null;
    }

    public void ClearAllTuJianGeneral()
    {
        if (tuJianGeneralList == null || tuJianGeneralList.Count == 0)
            return;

        foreach (var item in tuJianGeneralList)
        {
            item.Destroy();
        }
        // The list is left empty rather than null, so the next Get call rebuilds it.
        tuJianGeneralList.Clear();
    }

    public List<ShowGeneral> GetTuJianGeneralList()
    {
        if (tuJianGeneralList == null || tuJianGeneralList.Count == 0)
            CreateTuJianGeneralList();
        return tuJianGeneralList;
    }

    public List<ShowGeneral> GetListByType(string type)
    {
        if (tuJianGeneralList == null || tuJianGeneralList.Count == 0)
            CreateTuJianGeneralList();

        List<ShowGeneral> rst = new List<ShowGeneral>();
        foreach (var item in tuJianGeneralList)
        {
            if (item.compareName.Equals(type))
                rst.Add(item);
        }
        return rst;
    }

    private void CreateTuJianGeneralList()
    {
        tuJianGeneralList = new List<ShowGeneral>();
        if (configDict.ContainsKey("图鉴") == false)
            return;

        List<string> contentList = configDict["图鉴"];
        foreach (var item in contentList)
        {
            // Each line of the 图鉴 section must be an integer id, or int.Parse throws. Each id
            // gives one ShowGeneral per entry of GsConst.QUALITY_LIST.
            int id = int.Parse(item);
            for (int i = 0; i < GsConst.QUALITY_LIST.Length; i++)
            {
                int quality = GsConst.QUALITY_LIST[i];
                int classId = Singleton<GeneralMgr>.Instance.GetGeneralClassIdByQualityAndClassId(quality, id);
                SgmrzGeneral general = Singleton<LoadObjectMgr>.Instance.CloneObject<SgmrzGeneral>(classId);
                general.InitDummyGeneral(1, 1);
                ShowGeneral item2 = new ShowGeneral(general);
                tuJianGeneralList.Add(item2);
                // The clone is disposed once wrapped, and only the ShowGeneral stays in the list.
                general.Dispose();
            }
        }
    }

    private int GetStringLines(string str)
    {
        // Each '#' is counted as starting a two-character code such as #r or #t, so two characters
        // per '#' are dropped before dividing. For example, "ab#rcd" keeps 4 characters, and (4 +
        // 19) / 20 gives 1 line. Forty-five plain characters give 3 lines.
        string[] temp = str.Split(new char[] { '#' });
        int count = (temp.Length - 1) * 2;
        int len = str.Length - count;
        return (len + SHOWNUMINROW - 1) / SHOWNUMINROW;
    }

    private List<string> BuildDesc(List<string> textList)
    {
        List<string> rst = new List<string>();
        string cache = string.Empty;
        int lineNum = 0;
        for (int i = 0; i < textList.Count; i++)
        {
            string content = textList[i];
            // Each entry costs its lines plus one for the blank line added after it. Entries
            // costing 4, 4 and 4 fill a page to 8. The third would reach 12 > 8, so the page
            // closes and that entry starts the next one.
            int number = GetStringLines(content) + 1;
            if (lineNum + number > 8)
            {
                rst.Add(cache);
                cache = string.Empty;
                lineNum = 0;
            }

            // Colors are replaced first, then #r becomes a newline and #t four spaces. The line
            // count above was taken from the raw text.
            content = GlobalFunction.ReplaceTextColor(content) + "\n\n";
            content = content.Replace("#r", "\n");
            content = content.Replace("#t", "    ");
            cache += content;
            lineNum += number;
        }

        // The final page is always added, so an empty section still gives one empty page.
        rst.Add(cache);
        return rst;
    }

    private void DealWithDesc()
    {
        // Only these three sections are repacked, and every other section keeps its raw lines.
        if (configDict.ContainsKey("更新说明") == true)
            configDict["更新说明"] = BuildDesc(configDict["更新说明"]);

        if (configDict.ContainsKey("帮助") == true)
            configDict["帮助"] = BuildDesc(configDict["帮助"]);

        if (configDict.ContainsKey("开发团队") == true)
            configDict["开发团队"] = BuildDesc(configDict["开发团队"]);
    }

    //把曾经抽到过的武将ClassId列表按gid映射表, 写入本地文件
    private string GetUsedGeneralFileName()
    {
        return usedGeneralFileName;
    }

    public void SaveGeneralClassIds()
    {
        if (gidToUsedClassId == null)
            return;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        int gidLoopIndex = 0;
        // The output looks like "a=3,5;b=7": entries are split by ';', the gid comes before '=',
        // and ids are split by ','.
        foreach (string gid in gidToUsedClassId.Keys)
        {
            List<int> classIdList = gidToUsedClassId[gid];
            int classIdLoopIndex = 0;
            System.Text.StringBuilder classIdSb = new System.Text.StringBuilder();

            foreach (int classId in classIdList)
            {
                if (classIdLoopIndex > 0)
                    classIdSb.Append(",");
                classIdSb.Append(classId);
                classIdLoopIndex++;
            }
            
            if (gidLoopIndex > 0)
                sb.Append(";");
            sb.Append(gid);
            sb.Append("=");
            sb.Append(classIdSb.ToString());

            gidLoopIndex++;
        }

        string result = sb.ToString();
        byte[] buffer = System.Text.Encoding.UTF8.GetBytes(result);
        LocalFileUtil.WriteFile(GetUsedGeneralFileName(), buffer);
    }

    public void ReadGeneralClassIds()
    {
        gidToUsedClassId = new Dictionary<string, List<int>>();
        // The map is reset before reading, so a missing file leaves an empty map, not null.
        byte[] buffer = LocalFileUtil.ReadFile(GetUsedGeneralFileName());
        if (buffer == null)
            return;
        string content = System.Text.Encoding.UTF8.GetString(buffer);
        string[] contents = content.Split(new char[] { ';' });
        if (contents == null || contents.Length == 0)
            return;

        for (int i = 0; i < contents.Length; i++ )
        {
            // Entries without '=' are skipped. Ids go through TryToAddClassId, so a repeat in the
            // file is stored once. A non-integer id makes int.Parse throw.
            string[] pair = contents[i].Split('=');
            if (pair.Length < 2)
                continue;
            string gid = pair[0];
            string[] classIds = pair[1].Split(',');
            if (classIds == null || classIds.Length == 0)
                continue;

            for (int j = 0; j < classIds.Length; j++ )
            {
                int classId = int.Parse(classIds[j]);
                TryToAddClassId(gid, classId);
            }
        }
    }

    public void TryToAddClassId(string gid, int classId)
    {
        // Ids keep first-seen order with no repeats. ReadGeneralClassIds must have created the map
        // first.
        if (gidToUsedClassId.ContainsKey(gid))
        {
            List<int> classIdList = gidToUsedClassId[gid];
            if (!classIdList.Contains(classId))
            {
                classIdList.Add(classId);
            }
        }
        else
        {
            List<int> classIdList = new List<int>();
            classIdList.Add(classId);
            gidToUsedClassId.Add(gid, classIdList);
        }
    }

    public List<int> GetUsedGeneralClassIdList(string gid)
    {
        if (gidToUsedClassId.ContainsKey(gid))
        {
            // The stored list itself is returned, so changing it changes the saved record. An
            // unknown gid gets a new empty list that is not stored.
            return gidToUsedClassId[gid];
        }
        return new List<int>();
    }
}
