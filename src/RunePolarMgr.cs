/*
 * Loads the polar table from the RunePolar_csv text config after every manager has posted init,
 * then answers lookups from it. Init only hooks Initialization onto MgrSchedule.mgrPostInit.
 * Initialization unhooks itself and turns each CSV row into a RunePolarInfo by matching column
 * names to fields. It then fills polarList, which all the getters read.
 */
using System.Collections;
using System.Collections.Generic;
using U2D.Mgrs;
using U2D.Kernel;
using System;
using U2D.ViewModel.ViewMgrs;
using U2D.Util;

/// <summary>
/// 元素极性.
/// </summary>
public class RunePolarInfo
{
    public string SliderMaterial;     //进度条马赛克形状
    public string DotMaterial;        //棋子马赛克形状
    public string Polar;

    public RunePolarInfo(string _polar)
    {
        Polar = _polar;
    }
}

public class RunePolarMgr : U2D.Mgrs.BaseMgrSingleton<RunePolarMgr>
{
    /// <summary>
    /// Keyed by polar name. A key appears once, since a duplicate throws during loading.
    /// </summary>
    private Dictionary<string, RunePolarInfo> polarList = new Dictionary<string, RunePolarInfo>();
    private string configFileName = "RunePolar_csv";

    public override void Init()
    {
        base.Init();
        //需要等待所有数据读完执行
        MgrSchedule.mgrPostInit += Initialization;                      
    }

    public void Initialization()
    {
        MgrSchedule.mgrPostInit -= Initialization;

        // Each entry maps a polar key to a Hashtable of column name to cell text. A null result
        // leaves the table empty.
        Hashtable _allInfo = ReadFileMgr.ReadCsvConfig(configFileName, ".txt");
        if (_allInfo == null)
            return;

        Type _type = Type.GetType("RunePolarInfo");
        foreach (DictionaryEntry _curConfig in _allInfo)
        {
            string _polar = (string)_curConfig.Key;
            if (polarList.ContainsKey(_polar) == true)
                throw (new Exception("Duplicate Entry for Polar"));

            RunePolarInfo _polarInfo = new RunePolarInfo(_polar);
            foreach (DictionaryEntry _info in (Hashtable)_curConfig.Value)
            {
                string _key = (string)_info.Key;
                // Polar is already set by the constructor from the row key.
                if (_key == "Polar")
                    continue;

                // A column with no matching public field is skipped. Every field is a string, so
                // the raw cell text is assigned as-is.
                System.Reflection.FieldInfo _fieldInfo = _type.GetField(_key);
                if (_fieldInfo == null)
                    continue;

                string _value = (string)_info.Value;
                _fieldInfo.SetValue(_polarInfo, _value);
            }
            polarList.Add(_polar, _polarInfo);
        }

    }

    public override void Dispose()
    {
        polarList.Clear();
        polarList = null;
        base.Dispose();
    }


    public RunePolarInfo GetRunePolarByPolar(string polar)
    {
        // An unknown polar gives null here, while the two material getters give string.Empty.
        if (polarList.ContainsKey(polar) == true)
            return polarList[polar];
        return null;
    }

    public string GetSliderMaterialByPolar(string polar)
    {
        if (polarList.ContainsKey(polar) == true)
            return polarList[polar].SliderMaterial;
        return string.Empty;
    }

    public string GetDotMaterialByPolar(string polar)
    {
        if (polarList.ContainsKey(polar) == true)
            return polarList[polar].DotMaterial;
        return string.Empty;
    }

    /// <summary>
    /// Returns a fresh copy of the keys, so callers can change it without touching the table.
    /// </summary>
    public List<string> GetAllPolar()
    {
        List<string> _rslt = new List<string>();
        foreach (var pair in polarList)
            _rslt.Add(pair.Key);
        return _rslt;
    }


} //End Of Class
