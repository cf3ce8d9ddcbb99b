/*
 * Defines mouse-button constants and the rune piece shown on the board. A ShowRune carries its
 * board position, polar, type, attack and color. It owns a selection sprite, a guide selection
 * sprite, a bomb animation and a set of special overlay sprites keyed by container. Presses and
 * drags on it are forwarded to CombatMgr. Destroy tears down every owned sprite and the
 * controllers and resets position, color and status, then lets CustomRune unregister and destroy
 * the object.
 */
using UnityEngine;
using U2D.DesignPattern;
using System.Collections.Generic;
using tk2dxNS;

public class MouseBtn
{
    public const int LEFT = -1;
    public const int RIGHT = -2;
    public const int MIDDLE = -3;
}


//卡牌类（专门负责显示）
public class ShowRune : CustomRune
{
    //显示的位置
    public int _logicalPos;
    string _polar;//棋子极性
    int _icon;//棋子图示
    string _runeType;//棋子类型(包括防守型,攻击型,功能型)
    int _attack;//棋子攻击力
    /// <summary>
    /// Destroy resets this to an empty string.
    /// </summary>
    public string _runeColor = string.Empty;//棋子颜色，用于贴图
    /// <summary>
    /// Created on the first AddSpecialSprite call; it holds at most one sprite per container name.
    /// </summary>
    Dictionary<string,U2DBaseSprite> specialSprites;
    int _specialStatus;
    U2DBaseSprite _selectSprite;
    U2DBaseSprite _guideSelectSprite;
    #region 属性
    
    public U2DBaseSprite selectSprite
    {
        set
        {
            _selectSprite = value;
        }
        get
        {
            return _selectSprite;
        }
    }

    public U2DBaseSprite guideSelectSprite
    {
        set
        {
            _guideSelectSprite = value;
        }
        get
        {
            return _guideSelectSprite;
        }
    }

    public U2DAnimatedSprite bombSprite
    {
        set;
        get;
    }

    /// <summary>
    /// pos and logicalPos are two names for the same field.
    /// </summary>
    public int pos {
        set { logicalPos = value; }
        get { return logicalPos; }
    }

    public string polar {
        set { _polar = value; }
        get { return _polar; }
    }

    public int icon {
        set { _icon = value; }
        get { return _icon; }
    }

    public string runeType {
        set { _runeType = value; }
        get { return _runeType; }
    }

    public int attack {
        set { _attack = value; }
        get { return _attack; }
    }

    public int logicalPos {
        set { _logicalPos = value; }
        get { return _logicalPos; }
    }

    public int specialStatus
    {
        set { _specialStatus = value; }
        get { return _specialStatus; }
    }

    #endregion

    public override U2DActionController GetActionController()
    {
        return Controller(typeof(RuneAction)) as RuneAction;
    }

    #region 特殊图标处理

    /// <summary>
    /// The first sprite added for a container is kept. A later sprite for the same container is
    /// destroyed immediately, so the caller must not keep using it.
    /// </summary>
    public void AddSpecialSprite(string container,U2DBaseSprite sprite)
    {
        if(null==specialSprites)
        {
            specialSprites = new Dictionary<string, U2DBaseSprite>();
        }

        if(specialSprites.ContainsKey(container))
        {
            tk2dx.DestroyObject(sprite);
        }
        else
        {
            specialSprites.Add(container,sprite);
        }
    }

    /// <summary>
    /// Resets specialStatus even when there are no sprites. It then destroys each stored sprite and
    /// empties the map, but keeps the map for later adds.
    /// </summary>
    public void DestroySpecialSprite()
    {
        _specialStatus = 0;

        if(null==specialSprites)
        {
            return;
        }

        if(specialSprites.Count<=0)
        {
            return;
        }

        foreach(U2DBaseSprite sprite in specialSprites.Values)
        {
            tk2dx.DestroyObject(sprite);
        }

        specialSprites.Clear();
    }
    #endregion

    #region Derived from CustomSprite
    /// <summary>
    /// Both press and release go to CheckMyRound; only a press (isDown true) goes on to OnClick.
    /// </summary>
    void OnPress(bool isDown)
    {
        //检测是不是我的回合
        CombatMgr.Instance.CheckMyRound(this, isDown);
        if (!isDown)
        {
            return;
        }

        CombatMgr.Instance.OnClick(this);
    }

    /// <summary>
    /// Acts only once the touch has moved off the pressed object, and only for the rune that was
    /// pressed. The direction comes from the touch's total movement, not from this frame's delta.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        GameObject cur_obj = UICamera.currentTouch.current;
        GameObject pressed_obj = UICamera.currentTouch.pressed;
        if (pressed_obj == null || cur_obj == null)
        {
            return;
        }

        if (pressed_obj == cur_obj)
        {
            return;
        }

        ShowRune pressed_rune = pressed_obj.GetComponent<ShowRune>();
        if (pressed_rune != this)
        {
            Debug.LogError("系统出现异常。");
            return;
        }

        Vector2 delta2 = UICamera.currentTouch.totalDelta;
        float deltaX = delta2.x;
        float deltaY = delta2.y;
        // Zero total movement sends no drag.
        if (deltaX.CompareTo(0.0F) == 0 && deltaY.CompareTo(0.0F) == 0)
        {
            return;
        }

        // Direction codes sent to DragRune are 2 for positive x, 1 for negative x, 0 for positive
        // y and 3 for negative y; when |x| equals |y| the vertical branch is taken. Example: a
        // totalDelta of (5, -12) has the larger |y| and a negative y, so code 3 is sent.
        if (Mathf.Abs(deltaX) > Mathf.Abs(deltaY))		// delta x轴
        {
            if (deltaX > 0.0F)
            {
                CombatMgr.Instance.DragRune(pressed_rune, 2);
            }
            else
            {
                CombatMgr.Instance.DragRune(pressed_rune, 1);
            }
        }
        else
        {
            if (deltaY > 0.0F)		// delta y轴
            {
                CombatMgr.Instance.DragRune(pressed_rune, 0);
            }
            else
            {
                CombatMgr.Instance.DragRune(pressed_rune, 3);
            }
        }
    }

    /// <summary>
    /// Owned sprites are destroyed and their references nulled first. base.Destroy then unregisters
    /// the rune by gameId and destroys this object.
    /// </summary>
    public override void Destroy()
    {
        if (null != _selectSprite)
        {
            tk2dx.DestroyObject(_selectSprite);
            _selectSprite = null;
        }

        if (null != bombSprite)
        {
            tk2dx.DestroyObject(bombSprite);
            bombSprite = null;
        }

        if (null != _guideSelectSprite)
        {
            tk2dx.DestroyObject(_guideSelectSprite);
            _guideSelectSprite = null;
        }

        DestroySpecialSprite();

        ClearControllers();

        _logicalPos = 0;

        _runeColor = string.Empty;

        _specialStatus = 0;

        base.Destroy();
    }
    #endregion
}
