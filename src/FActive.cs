/*
 * Decides whether an active skill can be used this round. It checks a cooldown round held in Cd
 * against the room's current round, then checks the owning CombatActiveSkill's polar requirements
 * against the player's polar values. The result is cached in IsActive until RefreshSkill runs
 * again.
 */
using UnityEngine;
using U2D.Model.Feature;
using System.Collections.Generic;
using U2D.Model.Feature.Common;
using U2D.DesignPattern;

public class FActive : FComponent
{
    int _cd;
    bool _isActive;
    
    public FActive():base()
    {
    }

    public override void AfterAdd()
    {
        _cd = 0;
        _isActive = false;
    }

    public override void Dispose()
    {

    }

    public int Cd {
        get { return _cd; }
        set { _cd = value; }
    }

    public bool IsActive {
        get { return _isActive; }
    }

    /// <summary>
    /// A Cd greater than the round blocks the skill, so Cd is the first round in which it may be
    /// used again; with Cd 5 it is inactive in round 3 and is checked further in round 5.
    /// </summary>
    public void RefreshSkill(SgmrzCombatCharacter player, BaseCombatRoom room)
    {
        // 如果没有到期不可用状态
        if (_cd > room.GetRound())
        {
            _isActive = false;
            return;
        }

        // 获取极性要求
        CombatActiveSkill skill = GetParents<CombatActiveSkill>();
        Dictionary<string,int> polarNeed = skill.NeedPolarValue;

        // 判断当前极性是否满足要求
        foreach (System.String polar  in polarNeed.Keys)
        {
            // One shortfall is enough to make the skill inactive; for example, a need of 3 against
            // a player value of 2. An empty requirement map leaves the skill active.
            if (polarNeed[polar] > player.GetFPolar().GetPolar(polar))
            {
                _isActive = false;
                return;
            }
        }

        _isActive = true;
        return;
    }
}
