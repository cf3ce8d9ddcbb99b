/*
 * Client-side inventory item: a cloned Basic model that carries a server id in a PId component and
 * a local stack amount. InitFromServer attaches the PId and sets Amount, and Dispose removes that
 * component before the base teardown. Every other property reads a field from the ItemData
 * attached to the object, so those values come from configuration rather than server state.
 */
using U2D.Mgrs;
using U2D.Model;
using U2D.Model.Clone;
using U2D.Model.Feature.Common;

public class Item : Basic
{
    int _amount;

    public Item(int _classId) : base(_classId)
    {

    }

    /// <summary>
    /// The component added in InitFromServer is removed before the base object is torn down.
    /// </summary>
    public override void Dispose()
    {
        this.RemoveComponent<PId>();

        base.Dispose();
    }


    /// <summary>
    /// The server id reaches the PId component through the object[] argument list passed to
    /// AddComponent.
    /// </summary>
    public void InitFromServer(ItemImpl info)
    {
        this.AddComponent<PId>(new object[] { info.id });
        Amount = info.amount;
    }

    public int Amount
    {
        get
        {
            return _amount;
        }
        set
        {
            _amount = value;
        }
    }
    
    /*
        data
    */
    public int ClassId                              //道具类型
    {
        // Each data property calls GetDataObject on every read. Nothing is cached in this class.
        get
        {
            return GetDataObject<ItemData>().ClassId;
        }
    }
    public string Name                              //名字
    {
        get
        {
            return GetDataObject<ItemData>().Name;
        }
    }
    public string Icon                              //图标
    {
        get
        {
            return GetDataObject<ItemData>().Icon;
        }
    }
    public int JunLing                              //粮草
    {
        get
        {
            return GetDataObject<ItemData>().JunLing;
        }
    }
    public int Prestige                             //威望
    {
        get
        {
            return GetDataObject<ItemData>().Prestige;
        }
    }
    public int Score                                //积分
    {
        get
        {
            return GetDataObject<ItemData>().Score;
        }
    }
    public int BuyNum                                //数量
    {
        get
        {
            return GetDataObject<ItemData>().BuyNum;
        }
    }
    public int Value                                //征收值(当类型为征收类型时用,此时value为对应数值)
    {
        get
        {
            return GetDataObject<ItemData>().Value;
        }
    }
    public bool Combine                             //是否可以叠加 true可以被叠加
    {
        get
        {
            return GetDataObject<ItemData>().Value == 1 ? true : false;
        }
    }
    public string Desc                              //详细信息
    {
        get
        {
            return GetDataObject<ItemData>().Desc;
        }
    }
    public int Quality {
        get {
            return GetDataObject<ItemData>().Quality;
        }
    }
    public int SubType
    {
        get
        {
            return GetDataObject<ItemData>().SubType;
        }
    }
}
