/// <summary>
/// DataObject的类型ID（DataObject.Type），LoadObjectMgr.GetObjectDataByType按它列举；取值即 GlobalConst 的对像标识
/// （ITEM=2、RUNE=5 也是按数值取表的代码 GmCmdDlg、RuneMgr 所用的值）。
/// </summary>
public enum DataType
{
    /// <summary>
    /// Each member takes its value from a GlobalConst constant, so the enum's numbers follow
    /// GlobalConst, and casting such an int from GlobalConst gives the matching member.
    /// </summary>
    PLAYER = GlobalConst.OBJECT_TYPE_USER,
    ITEM = GlobalConst.OBJECT_TYPE_ITEM,
    GENERAL = GlobalConst.OBJECT_TYPE_GENERAL,
    SKILL = GlobalConst.OBJECT_TYPE_SKILL,
    RUNE = GlobalConst.OBJECT_TYPE_RUNE,
    BOOK = GlobalConst.OBJECT_TYEP_BOOK,
    CROP = GlobalConst.OBJECT_TYPE_CROP,
    SENTRY = GlobalConst.OBJECT_TYPE_SENTRY,
}
