/// <summary>
/// Keys of the combat info tables (the same strings the other rooms write as literals).
/// </summary>
public class MsgProperty
{
    public const string INFOFROMSERVER = "infoFromServer";
    public const string DUNGEONSTAR = "dungeonStar";
    public const string INITRUNE = "initRune";
    public const string PLAYTIME = "playTime";
    public const string LEVEL = "level";
    public const string STAR = "star";
    public const string ID = "id";
    public const string GENERALINFOS = "generalInfos";
    public const string TYPE = "type";
    public const string SCORE = "score";
}
