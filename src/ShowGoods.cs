/*
 * Base display model for goods. It holds name, class id, game id, quality, icon and transform cash
 * as protected fields that subclass constructors fill directly. Quality has only a getter here, so
 * only a subclass can change it.
 */
using UnityEngine;



public class ShowGoods 
{
	
    protected string _name;
    protected int _classId;
    protected int _gameId;
    protected int _quality;
    protected string _icon;
    protected int _transformCash;
	
	
    public ShowGoods()
    {
    }

    public int classId {
        set {
            _classId = value;
        }
        get {
            return _classId;
        }
    }

    public int gameId {
        set {
            _gameId = value;
        }
        get {
            return _gameId;
        }
    }

    public string icon {
        set {
            _icon = value;
        }
        get {
            return _icon;
        }
    }

    public string name {
        set {
            _name = value;
        }
        get {
            return _name;
        }
    }

    /// <summary>
    /// ShowBook and ShowItem add their own Quality getters that return the same field.
    /// </summary>
    public int quality {
        get { return _quality; }
    }

    public int transformCash {
        get { return _transformCash; }
        set { _transformCash = value; }
    }
}
