/*
 * Base sprite holding a class id and a game type. It defines the two virtual hooks that subclasses
 * override: GetActionController, which yields null here, and Destroy, which clears both fields and
 * destroys the object through tk2dx.
 */
using tk2dxNS;

public class CustomSprite : U2DXSprite
{
    int _classId;
    string _gameType;

    public CustomSprite()
	{
	}

    public int classId {
        set
        {
            _classId=value;
        }
        get
        {
            return _classId;
        }
    }

    public string gameType
    {
        set
        {
            _gameType = value;
        }
        get
        {
            return _gameType;
        }
    }

    public virtual U2DActionController GetActionController()
    {
        return null;
    }

    public virtual void Destroy()
    {
        _classId = 0;
        _gameType = string.Empty;
        tk2dx.DestroyObject(this);
    }
}
