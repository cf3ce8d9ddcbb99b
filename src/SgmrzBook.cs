/*
 * A book model cloned from a class id, holding a server id in a PId component and a level. Its
 * display fields come from BookData, and GetExp derives experience from the level.
 */
using U2D.Mgrs;
using U2D.Model;
using U2D.Model.Clone;
using U2D.Model.Feature.Common;

public class SgmrzBook : Basic
{
    int _level;

    public SgmrzBook(int _classId) : base(_classId)
    {

    }

    public override void Dispose()
    {
        this.RemoveComponent<PId>();

        base.Dispose();
    }


    /// <summary>
    /// Level comes from the server, while the other properties come from the BookData
    /// configuration.
    /// </summary>
    public void InitFromServer(BookImpl info)
    {
        this.AddComponent<PId>(new object[] { info.id });
        Level = info.level;
    }

    public int Level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
        }
    }
    
    /*
        data
    */
    public int ClassId                              //道具类型
    {
        get
        {
            return GetDataObject<BookData>().ClassId;
        }
    }
    public string Name                              //名字
    {
        get
        {
            return GetDataObject<BookData>().Name;
        }
    }
    public string Icon                              //图标
    {
        get
        {
            return GetDataObject<BookData>().Icon;
        }
    }
    public string Desc                              //详细信息
    {
        get
        {
            return GetDataObject<BookData>().Desc;
        }
    }
    public int Value                                //征收值(当类型为征收类型时用,此时value为对应数值)
    {
        get
        {
            return GetDataObject<BookData>().Value;
        }
    }
    /// <summary>
    /// Experience grows linearly with level and is never zero for non-negative levels. Level 0
    /// gives one BASSICBOOKEXP, and level 2 gives three.
    /// </summary>
    public int GetExp()
    {
        return (Level + 1) * Definer.BASSICBOOKEXP;
    }
}
