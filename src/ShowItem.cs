/*
 * Display model for an inventory item. It copies all its values from an Item when built.
 * Afterwards only the amount changes, either through UpdateAttrib or through the num setter, which
 * clamps negative values to zero.
 */
using UnityEngine;

public class ShowItem : ShowGoods
{
    #region 道具属性
    int _num;
    string _desc;
    int _junLing;
    int _prestige;
    int _score;
    int _subType;
    int _buyNum;

    #endregion


#region 构造函数
    /// <summary>
    /// The item's Value becomes the inherited transform cash, and Quality is read from the item.
    /// </summary>
    public ShowItem(Item item)
    {
        _gameId = item.Id;
        _num = item.Amount;
        _name = item.Name;
        _icon = item.Icon;
        _classId = item.ClassId;
        _desc = item.Desc;
        _junLing = item.JunLing;
        _prestige = item.Prestige;
        _transformCash = item.Value;
        _score = item.Score;
        _quality = item.Quality;
        _subType = item.SubType;
        _buyNum = item.BuyNum;
    }
#endregion


    /// <summary>
    /// Refreshes only the amount. Description, value and the other fields keep what the constructor
    /// copied, so a change to them needs a new ShowItem.
    /// </summary>
    public void UpdateAttrib(Item item)
    {
        _num = item.Amount;
    }


    public void Dispose()
    {

    }

#region 属性操作
    

    /// <summary>
    /// Example: assigning -3 stores 0. UpdateAttrib writes item.Amount directly and does not apply
    /// this clamp.
    /// </summary>
    public int num {
        set { 
            if(value<0)
            {
                value = 0;
            }
            _num = value; 
        }
        get { return _num; }
    }

    public string desc {
        set { _desc = value; }
        get { return _desc; }
    }

    public int JunLing
    {
        get { return _junLing; }
    }

    public int Score
    {
        get { return _score; }
    }

    public int Prestige
    {
        get { return _prestige; }
    }

    public int Quality
    {
        get { return _quality; }
    }

    public int SubType
    {
        get { return _subType; }
    }

    public int BuyNum
    {
        get { return _buyNum; }
    }
	
#endregion
}
