using U2D.Model.DataObjects;

/// <summary>
/// 农田数据
/// </summary>
public class CropData : DataObject
{
    /// <summary>
    /// Record for a crop, typed as CROP. It holds the planting requirements, costs and yields, with
    /// the meanings given in the field comments.
    /// </summary>
    public string Name;					//名称
    public int PlantNeedTime;			//种植所需时间
    public int FarmLevel;				//所需农场等级
    public int VipLevel;				//所需VIP等级
    public int CostCash;				//投入所需铜币
    public int FruitNumber;				//收获数量
    public int SellCash;				//出售价格
    public int PlantActionPoint;		//种植行动点
    public int StealActionPoint;		//偷取行动点
    public int GetExp;					//收获
    public string Icon;
    public string Desc;

    public CropData(int _classId)
        : base(_classId, (int)DataType.CROP)
    {
    }
}
