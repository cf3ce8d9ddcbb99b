/*
 * Holds one integer battle point for its owner; AfterAdd resets it to zero and BattlePoint reads
 * or writes it directly.
 */
using UnityEngine;
using U2D.Model.Feature;

public class FBattlePoint : FComponent
{
    int battlePoint;
    
    public FBattlePoint()
        : base()
    {
    }

    public override void AfterAdd()
    {
        battlePoint = 0;
    }

    public override void Dispose()
    {

    }

    public int BattlePoint {
        get {
            return battlePoint;
        }
        set {
            battlePoint = value;
        }
    }

}
