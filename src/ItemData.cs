using U2D.Model.DataObjects;

/// <summary>
/// Record for an item, typed as ITEM. SubType selects the item category listed in its comment.
/// </summary>
public class ItemData : DataObject
{
    public string Name;
    public string Icon;
    public int JunLing;
    public int Prestige;
    public int Score;
    public int Value;
    public int Combine;
    public string Desc;
    public int Quality;		//品质表Id
    public int SubType;		//物品类型-1.装备 2.碎片 3.阵法书 4.礼包 5.经验+耐力 6.其他（包含Value的）
    public int Cash;		//铜币值
    public int ShowInShop;	//是否可以再商店购买（1可以，非1不可以）
    public int BuyNum;		//一次购买个数

    /// <summary>
    /// SubType中按名字使用的取值：8为农场道具（催化剂）。
    /// </summary>
    public enum ItemSubType
    {
        Farm = 8,
    }

    public ItemData(int _classId)
        : base(_classId, (int)DataType.ITEM)
    {
    }
}
