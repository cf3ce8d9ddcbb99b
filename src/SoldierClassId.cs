/// <summary>
/// Rune class ids of the two soldier runes (RuneData 9 and 10).
/// </summary>
public class SoldierClassId
{
    public const int INFONTRY = 9;
    public const int CAVALRY = 10;
}
