/// <summary>
/// Farm.UpdateFarm 返回的更新标记的下标；FarmMgr 按 0、1、3、4 读取。
/// </summary>
public class FarmPropertyValue
{
    /// <summary>
    /// Each value is a position in the returned flags, so no two constants may share one.
    /// </summary>
    public const int UPDATE_FIRST_EXCEPT_LOG = 0;   //农场信息
    public const int GROUND_UPDATE = 1;             //土地
    public const int LOGS_UPDATE = 2;               //日志
    public const int SENTRY_UPDATE = 3;             //哨兵
    public const int ANIMATIONLEVELUPDATE = 4;      //升级动画
}
