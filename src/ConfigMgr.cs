/*
 * On Init, registers the "RuneBasicObject_csv" data table with LoadObjectMgr.
 */
using U2D.Mgrs;

/// <summary>
/// 文件名：ConfigMgr.cs
/// 功能：所有配置表，属性读取数据管理
/// 创建时间：2012年12月5日
/// </summary>

public class ConfigMgr : BaseMgrSingleton<ConfigMgr>
{
    public ConfigMgr()
    { 
    
    }

    public override void Init()
    {
        base.Init();
        LoadObjectMgr.Instance.SetDataObjectCSV("RuneBasicObject_csv");
    }
}
