using U2D.Model.DataObjects;

/// <summary>
/// 符文
/// </summary>
public class RuneData : DataObject
{
    /// <summary>
    /// Record for a rune, typed as RUNE. Polar names the element and PolarValue holds its amount.
    /// </summary>
    public string RuneType;			//符文类型—攻击、防御、异常
    public string Polar;			//属性-金、木、土、火、水
    public int PolarValue;			//属性值
    public int Attack;				//伤害百分比
    public string ContainerName;	//符文名
    public string Icon;
    public string Name;

    public RuneData(int classId) : base(classId, (int)DataType.RUNE) 
    {    }
}
