/// <summary>
/// 武将相关的方法名与提示文字。
/// </summary>
public class SgmzrString
{
    public const string SELL_RESULT = "SellResult";
    public const string STRENGTH_RESULT = "StrengthResult";
    /// <summary>
    /// Player-facing text for failed persuasion: now is not allowed, or no persuasion item is held.
    /// </summary>
    public const string GS_CANNOT_QUAN = "现在不能劝降武将。";
    public const string GS_NO_QUAN_ITEM = "没有劝降书，不能劝降武将。";
}
