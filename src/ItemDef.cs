/// <summary>
/// 代码中直接用到的道具 classId。
/// </summary>
public enum ItemDef
{
    /// <summary>
    /// The values are item classIds, so changing one points the code at a different item.
    /// </summary>
    ITEM_REST_SCROLL_SMALL = 5009,     //体力 +12
    ITEM_REST_SCROLL_MIDDLE = 5010,    //体力 +36
    ITEM_REST_SCROLL_BIG = 5011,       //体力 +60
    ITEM_REST_SCROLL_FULL = 5072,      //体力 +96
    ITEM_FERTILIZER_COMMON = 5020,     //催化剂(普通)
}
