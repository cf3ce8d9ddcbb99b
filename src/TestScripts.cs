/*
 * Unity component with static debug helpers that change the running game directly: the log level,
 * a single rune cell, a combat character's life or polar values, and the local player's life. The
 * combat helpers look up the current room and fighter, write the new value to both the combat
 * object and its ShowPlayer view, refresh the FightDlg and send a message with a numeric id. p, q
 * and d are shortcuts that call SetInCombat with fixed values.
 */
using System.Collections.Generic;
using UnityEngine;

using U2D.DesignPattern;

using U2D.ViewModel.ViewMgrs;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Model;

using U2D.Model.Feature.Common;

public class TestScripts : MonoBehaviour 
{
  void Start()
	{
	    print("Load Test Script Complete");
	}


    public static void LogEnable( bool isEnable )
    {
        if( isEnable )
        {
            LogManager.Instance.SetLogLevel( LogManager.LogLevel.DEBUG );
        }
        else
        {
            LogManager.Instance.SetLogLevel( LogManager.LogLevel.INFO );
        }
    }

	public static void ChangeARune( int x , int y , int classId )
	{
	    BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
	    if( room == null )
	    {
	        print( "Can not find room." );
	        return ;
	    }
	    
        List<int> li = new List<int>();
        // The list holds one index built from the cell coordinates, so only that cell changes to
        // classId.
        li.Add( RuneMgr.Instance.BuildIndex( x , y ) );
        RuneMgr.Instance.changeRune( li , classId , room );
        RuneMgr.Instance.IsHasCollisionWhenSwitch( false ,room );
        // The change is recorded in the room's operator log only when the GM level check passes.
        if( GmCmdMgr.Instance.CheckGmLevel() )
        {
            room.GetFPlayerOperatorLog().AddChangeRuneLog( x , y , classId );
        }
	}

	public static void SetPolar( SgmrzCombatCharacter me, string p, int para, FightDlg fightDlg )
	{
        FPolar fpolar = me.GetFPolar();
        // The value is written to both the combat FPolar map and the ShowPlayer copy, so the
        // combat state and the displayed total agree before message 10135 is sent.
        fpolar.PolarMap[p] = para;
        ShowPlayer showPlayer = CustomCharacter.GetCustomCharacter(me.Id) as ShowPlayer;
        showPlayer.PolarValue[p] = para;
        fightDlg.UpdateTotalPolar(showPlayer.gameType, showPlayer.PolarValue );
        CommunicateMgr.Instance.SendMessage(10135, new object[] { me.Id, p, para });
	}

    public static void SetInCombat( int player, string pro, object para )
    {
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        if (room == null)
        {
            print("Can not find room.");
            return;
        }
        // player indexes CombatCharacterIdList; index 0 drives the hero life bar below, and any
        // other index drives the monster bar.
        PId pId = (PId)IdMgr.Instance.GetObjectById(room.CombatCharacterIdList[player]);
        SgmrzCombatCharacter me = pId.GetParents<SgmrzCombatCharacter>();
        if (me == null)
        {
            print("Can not find player.");
            return;
        }
        ShowPlayer showPlayer = CustomCharacter.GetCustomCharacter(me.Id) as ShowPlayer;
        FightDlg fightDlg = DlgMgr.GetCmdTarget("FightDlg") as FightDlg;
        if (fightDlg == null)
        {
            print("Can not find fightDlg.");
            return;
        }
        switch (pro)
        {
            case "Life":
                // para goes through ToString and then int.Parse, so both 50 and "50" work; a
                // non-numeric value throws FormatException.
                me.Life = int.Parse(para.ToString());  
                showPlayer.curLife = me.Life;
                if (player == 0)
                {
                    fightDlg.ChangeBarValue("HeroLifePro/HeroLife", me.Life, me.MaxLife);
                }
                else
                {
                    fightDlg.ChangeBarValue("monsterLifePro/monsterLife", me.Life, me.MaxLife);
                }
                CommunicateMgr.Instance.SendMessage(10131, new object[2] { me.Id, me.Life });
                break;
            // Each polar name is passed unchanged to SetPolar as the map key.
            case "Metal":
                SetPolar(me, pro, int.Parse(para.ToString()), fightDlg);
                break;
            case "Water":
                SetPolar(me, pro, int.Parse(para.ToString()), fightDlg);
                break;
            case "Wood":
                SetPolar(me, pro, int.Parse(para.ToString()), fightDlg);
                break;
            case "Earth":
                SetPolar(me, pro, int.Parse(para.ToString()), fightDlg);
                break;
            case "Fire":
                SetPolar(me, pro, int.Parse(para.ToString()), fightDlg);
                break;
            default:
                print("Wrong property.");
                break;
        }
    }

    public static void SetMe( string pro, object para )
    {
        SgmrzPlayer me = MeMgr.Instance.GetMe();
        switch (pro)
        {
            case "Life":
                // Only Life is supported; it updates the player object without refreshing any
                // dialog or sending a message.
                me.Life = int.Parse(para.ToString());
                break;
            default:
                print("Wrong property.");
                break;
        }
    }

    public static void p()
    {
        // Sets all five polar values of fighter 0 to 99.
        SetInCombat(0, "Metal", 99);
        SetInCombat(0, "Wood", 99);
        SetInCombat(0, "Water", 99);
        SetInCombat(0, "Fire", 99);
        SetInCombat(0, "Earth", 99);
    }

    public static void q()
    {
        // Same as p, but for fighter 1.
        SetInCombat(1, "Metal", 99);
        SetInCombat(1, "Wood", 99);
        SetInCombat(1, "Water", 99);
        SetInCombat(1, "Fire", 99);
        SetInCombat(1, "Earth", 99);
    }

    public static void d()
    {
        // Drops fighter 1 to 1 life, which also updates the monster life bar.
        SetInCombat(1, "Life", 1);
    }
}
