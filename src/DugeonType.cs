/// <summary>
/// 副本类型；名字与关卡号拼成副本配置的 id（如 "PRACTISE1"）。
/// </summary>
public enum DugeonType
{
    PRACTISE,
}
