using U2D.Model.DataObjects;

/// <summary>
/// 哨所配置
/// </summary>
public class SentryData : DataObject
{
    /// <summary>
    /// Record for an outpost, typed as SENTRY. It holds duration, capture rate, counter ratio and
    /// rewards.
    /// </summary>
    public string Name;
    public int Duration;		//持续时间为创建时间加72小时
    public int CatchRate;		//降服几率
    public int CounterRatio;	//反击比例
    public int JunLing;			//军令值
    public string Icon;
    public string Desc;
    public int Prestige;		//远征声望值
    public int Score;			//积分
    public SentryData(int _classId)
        : base(_classId, (int)DataType.SENTRY)
    {
    }
}
