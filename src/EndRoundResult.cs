/// <summary>
/// Numbered from 1 (DelayTimeOut is 5), so a default zero value names no member.
/// </summary>
public enum EndRoundResult
{
    VaildSwitch = 1,
    UsedSkill,
    InvaildSwitch,
    OperateTimeOut,
    DelayTimeOut
}
