/*
 * Character sprite holding a fighter's combat numbers: current life, maximum life, true maximum
 * life and energy, which callers set and read directly. The constructor creates an empty
 * PolarValue map and an empty general list, so both start non-null.
 */
using UnityEngine;
using System;
using U2D.ViewModel.Dlgs.Ctrls;
using Object = System.Object;
using System.Collections.Generic;
using U2D.ViewModel;
using U2D.ViewModel.Dlgs;

public class ShowPlayer : CustomCharacter
{
    int _curLife;
    int _maxLife;
    int _energy;
    int _trueMaxLife;
    public Dictionary<string, int> PolarValue;
    public List<ShowGeneral> generalList;
    public ShowPlayer()
    {
        PolarValue = new Dictionary<string, int>();
        generalList = new List<ShowGeneral>();
    }

    #region 属性设置
    public int curLife {
        set { _curLife = value; }
        get { return _curLife; }
    }

    /// <summary>
    /// TweenLifeAction caps the animated life at this value, not at trueMaxLife.
    /// </summary>
    public int maxLife {
        set { _maxLife = value; }
        get { return _maxLife; }
    }

    public int energy {
        set { _energy = value; }
        get { return _energy; }
    }

    public int trueMaxLife
    {
        set { _trueMaxLife = value; }
        get { return _trueMaxLife; }
    }
    #endregion
}
