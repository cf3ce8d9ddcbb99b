/// <summary>
/// RuneType of the two soldier runes (RuneData 9 and 10).
/// </summary>
public class RuneTypeProperty
{
    public const string INFONTRY = "soldiers_A";
    public const string CAVALRY = "soldiers_B";
}
