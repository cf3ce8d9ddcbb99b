/// <summary>
/// DataObject的类型ID（DataObject.Type），LoadObjectMgr.GetObjectDataByType按它列举。
/// ITEM=2、RUNE=5由按数值取表的代码确定（GmCmdDlg、RuneMgr）。
/// </summary>
public enum DataType
{
    PLAYER = 1,
    ITEM = 2,
    GENERAL = 3,
    SKILL = 4,
    RUNE = 5,
    BOOK = 6,
    CROP = 7,
    SENTRY = 8,
}
