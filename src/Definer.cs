/// <summary>
/// 游戏中的常量。
/// </summary>
public class Definer
{
    /// <summary>经验书每级的基础经验：(Level+1)*BASSICBOOKEXP。</summary>
    public const int BASSICBOOKEXP = 100;

    /// <summary>Farm.UpdateFarm 返回的更新标记个数（下标见 FarmPropertyValue）。</summary>
    public const int FARM_PROPERTY_COUNT = 5;
    public const bool IS_NOTIFY = true;
    public const bool IS_NOT_NOTIFY = false;

    /// <summary>ZbmmDungeon 一次消除增加的关卡秒数。</summary>
    public const int ZBMM_ADDTIME_0 = 0;
    public const int ZBMM_ADDTIME_10 = 10;
    public const int ZBMM_ADDTIME_20 = 20;

    /// <summary>ZjqcDungeon 的对手（MiBaoDungeon 同样用 2001）。</summary>
    public const int ENEMY_HAND_OF_GOD = 2001;
}
