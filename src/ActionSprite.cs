/*
 * Three sequence steps that run a named action on a sprite's U2DActionController. ActionSprite
 * runs it on a given CustomSprite and stays open while the controller reports the action running.
 * ActionRuneSpriteId looks up the rune sprite by id when Running is called and ends at once if the
 * sprite is missing. ActionSpriteNoWait starts the action and reports ended immediately. In all
 * three, Running calls RunAction, and a null owner is logged as a warning.
 */
using U2D.Mgrs.Log;
using UnityEngine;

public class ActionSprite : ExecuteNode
{
    #region [magic code]magic member

    CustomSprite _owner;
    string _action;

    #endregion //[magic code]magic member

    #region [magic code]magic method

    public ActionSprite(CustomSprite sprite, string action)
    {
        _owner = sprite;
        _action = action;
    }

    U2DActionController Actions()
    {
      return _owner.GetActionController();
    }

    public void RunAction()
    {
      if (null == _owner)
      {
        LogManager.Instance.LogWarning(string.Format("{0}", string.Format("执行{0}时，出现owner为空的情况", _action)));
      }

      _start = true;
      Actions().Run(_action);
    }

    public override bool IsStart()
    {
        return _start;
    }

    public override bool IsEnd()
    {
        // A missing controller counts as finished. Otherwise the node ends once the controller no
        // longer reports the action as running.
        return Actions() == null || Actions().IsRunning(_action) == false;
    }

    public override void Running()
    {
        RunAction();
    }

    protected override string GetException()
    {
        // Appends the sprite name and action to the base exception text, so the failing step can
        // be identified.
        return base.GetException() + "\nsprite:" + _owner.name + ", action:" + _action;
    }

    #endregion //[magic code]magic method
}


public class ActionRuneSpriteId : ExecuteNode
{
    #region [magic code]magic member

    int _ownerId;
    string _action;
    CustomSprite _owner;
    bool _end;

    #endregion //[magic code]magic member

    #region [magic code]magic method

    public ActionRuneSpriteId(int id, string action)
    {
        _ownerId = id;
        _action = action;
    }

    U2DActionController Actions()
    {
        return _owner.GetActionController();
    }

    public void RunAction()
    {
      _start = true;
      // The owner is resolved by id at Running time rather than at construction, so it reflects
      // whichever rune holds that id then.
      _owner = CustomRune.GetCustomRune(_ownerId);
      if (null == _owner)
      {
        LogManager.Instance.LogWarning(string.Format("执行{0}时，出现owner为空的情况", _action));
      }

      if (null == _owner)
      {
        // For a missing rune, _end lets IsEnd report the node finished.
        _end = true;
        return;
      }

      Actions().Run(_action);
    }

    public override bool IsStart()
    {
        return _start;
    }

    public override bool IsEnd()
    {
        // _end must be tested first, because with a null owner Actions() would dereference null.
        return _end || Actions() == null || Actions().IsRunning(_action) == false;
    }

    public override void Running()
    {
        RunAction();
    }

    protected override string GetException()
    {
        return base.GetException() + "id:" + _ownerId + ", action:" + _action;
    }

    #endregion //[magic code]magic method
}

public class ActionSpriteNoWait : ExecuteNode
{
  #region [magic code]magic member

  CustomSprite _owner;
  string _action;

  #endregion //[magic code]magic member

  #region [magic code]magic method

  public ActionSpriteNoWait(CustomSprite sprite, string action)
  {
    _owner = sprite;
    _action = action;
  }

  U2DActionController Actions()
  {
    return _owner.GetActionController();
  }

  public void RunAction()
  {
    if (null == _owner)
    {
      LogManager.Instance.LogWarning(string.Format("{0}", string.Format("执行{0}时，出现owner为空的情况", _action)));
    }

    _start = true;
    Actions().Run(_action);
  }

  public override bool IsStart()
  {
    return _start;
  }

  public override bool IsEnd()
  {
    // Reports finished without waiting for the started action to stop running.
    return true;
  }

  public override void Running()
  {
    RunAction();
  }
  #endregion //[magic code]magic method
}
