/*
 * Plays one skill effect animation as a step of an ExecuteNode sequence, driven by a Hashtable of
 * parameters. On the first Running call it reuses the sprite named by "magicName" or creates a new
 * one, places it according to the "pos" mode and optionally moves it under a dialog's UI. It then
 * starts the named animation and pauses it at once. The next Running call resumes the animation
 * and marks the step started. The step ends when the animation completes, or at once if no sprite
 * could be obtained.
 */
using UnityEngine;
using tk2dxNS;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using System.Collections;

public class SkillAction : ExecuteNode
{
    /// <summary>
    /// Keys used: "name" and "pos" whenever a sprite is set up; "attackId", "magicName" and
    /// "dontDestroy" are checked with ContainsKey. "dlgName" is read with as, so a missing key
    /// gives null. "hitId" and "runeId" are read only by the placement modes that use them.
    /// </summary>
    System.Collections.Hashtable magicMap;
    U2DAnimatedSprite magic;

    public SkillAction(System.Collections.Hashtable magicMap)
    {
        this.magicMap = magicMap;
        this.magic = null;
    }

    /// <summary>
    /// An unknown mode falls to the default branch and leaves the effect at Vector2.zero, as do the
    /// lookups below when their target is missing.
    /// </summary>
    public Vector2 GetMagicPos()
    {
        int pos = (int)magicMap["pos"];

        Vector2 result = Vector2.zero;

        switch (pos)
        {
            case GlobalConst.MP_OPP_POS:
                result = GetOppPos();
                break;
            case GlobalConst.MP_OUR_POS:
                result = GetOurPos();
                break;
            case GlobalConst.MP_TARGET_RUNE:
                result = GetTargetRunePos();
                break;
            case GlobalConst.MP_CHESSBOARD_CENTER:
                result = GetChessBoardCenterPos();
                break;
            case GlobalConst.MP_RUNE_ROW:
                result = GetRuneRowPos();
                break;
            case GlobalConst.MP_RUNE_COL:
                result = GetRuneColPos();
                break;
            default:
                break;
        }

        return result;
    }

    #region Derived from ExecuteNode
    public override void Running()
    {
        base.Running();

        // A null sprite means the effect has not been created yet. Otherwise this is the follow-up
        // call after the first, paused call.
        if(null == magic)
        {
            CreateMaigc();
        }
        else
        {
            magic.Resume();
            _start = true;
        }
    }
    #endregion

    void CreateMaigc()
    {
        string str = magicMap["name"] as string;
        int id = -1;
        if (magicMap.ContainsKey("attackId"))
        {
            id = (int)magicMap["attackId"];
        }

        string magicName=null;
        if (magicMap.ContainsKey("magicName"))
        {
            magicName = (string)magicMap["magicName"];
        }

        // A sprite with that name already in the scene is reused; a fresh "SkillMagic" sprite is
        // created only when none is found.
        if (!string.IsNullOrEmpty(magicName))
        {
            magic = tk2dx.FindSprite<U2DAnimatedSprite>(magicName);
        } 
        if (null == magic)
        {
            magic = tk2dx.CreateAnimatedSprite("SkillMagic");
        }

        if(null != magic)
        {
            magic.Reset();
            magic.position = GetMagicPos();
            magic.depth = -100;
            magic.playAutomatically = false;
            magic.Library = tk2dx.FindSpriteAnimation(str);
            // The completion handler is what ends the step; see OnAnimationFinish.
            magic.AnimationCompleted = new U2DAnimatedSprite.OnAnimationCompletedDelegate(OnAnimationFinish);

            string dlgName = magicMap["dlgName"] as string;
            // With a dialog name, the world position is projected through the tk2d camera to
            // screen space and then back through the fight UI camera. The effect keeps its
            // on-screen spot but sits inside the dialog's hierarchy, with z set 0.02 below the
            // dialog's.
            if (!string.IsNullOrEmpty(dlgName))
            {
                Vector3 pos=ProjectObjectMgr.Instance.Take("tk2dCamera").camera.WorldToScreenPoint(magic.position);
                GameObject uiCamera = ProjectObjectMgr.Instance.Take("Fight UI Root (2D)/Camera");
                Vector3 uiPos=uiCamera.camera.ScreenToWorldPoint(pos);
                Transform target = U2D.ViewModel.ViewMgrs.DlgMgr.GetCmdTarget(dlgName).GetComponent<Transform>();
                uiPos.z = target.position.z-0.02f;
                magic.ChildOf(target.gameObject);
                magic.transform.position = uiPos;
                magic.layerName = "UI";
            }
            else
            {
                magic.layerName = "Default";
            }

            // Example: with no magicName and attackId 7, the name is "SkillMagic-7"; with attackId
            // missing as well, it is "SkillMagic--1".
            if (!string.IsNullOrEmpty(magicName))
            {
                magic.name = magicName;
            }
            else
            {
                magic.name = "SkillMagic-"+id;
            }

            magic.Play(str);

            magic.flipHorizontal = flip;

            // Pausing right after Play leaves the animation waiting for the Resume in the next
            // Running call.
            magic.Pause();
        }
        else
        {
            // Without a sprite the step is marked both started and ended, so the sequence moves on
            // with no effect.
            _start = true;
            _isEnd = true;
        }
    }

    Vector2 GetOppPos()
    {
        // Opponent placement uses the player that was hit, looked up through FightDlg by "hitId";
        // GetOurPos uses "attackId" the same way.
        int id = (int)magicMap["hitId"];
        CtlMsgObject obj = U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("FightDlg", null, UICtlMsg.FD_GET_SHOWPLAYER, id,0);
        ShowPlayer player = obj.GetValue<ShowPlayer>();
        if(null != player)
        {
            return player.transform.position;
        }

        return Vector2.zero;
    }

    Vector2 GetOurPos()
    {
        int id = (int)magicMap["attackId"];
        CtlMsgObject obj = U2D.ViewModel.ViewMgrs.DlgMgr.SendMsg("FightDlg", null, UICtlMsg.FD_GET_SHOWPLAYER, id,0);
        ShowPlayer player = obj.GetValue<ShowPlayer>();
        if(null != player)
        {
            return player.transform.position;
        }

        return Vector2.zero;
    }

    Vector2 GetTargetRunePos()
    {
        ShowRune rune = ShowRuneMgr.Instance.OnGetRune((int)magicMap["runeId"]);
        if(null != rune)
        {
            return tk2dx.GetSpritePosition(rune);
        }

        return Vector2.zero;
    }

    Vector2 GetChessBoardCenterPos()
    {
        return ShowRuneMgr.Instance.GetChessBoardCenter();
    }

    Vector2 GetRuneRowPos()
    {
        ShowRune rune = ShowRuneMgr.Instance.OnGetRune((int)magicMap["runeId"]);
        if (null == rune)
        {
            return Vector2.zero;
        }

        // Row mode: x is fixed at 4, and y is the rune's row on a board 8 cells wide. The result
        // is shifted by minus half a rune width on x. Example: logicalPos 19 gives row 2, so the
        // result is cell (4, 2) minus half a width.
        int x=4;
        int y=rune.logicalPos/8;

        Vector2 runeSize = tk2dx.GetSpriteSize(rune);
        return ShowRuneMgr.Instance.OnGetRuneByXY(x, y) - new Vector2(runeSize.x/2, 0);
    }

    Vector2 GetRuneColPos()
    {
        ShowRune rune = ShowRuneMgr.Instance.OnGetRune((int)magicMap["runeId"]);
        if (null == rune)
        {
            return Vector2.zero;
        }

        // Column mode: x is logicalPos % 8, y is fixed at 4, and the result is shifted by plus
        // half a rune height on y. Example: logicalPos 19 gives column 3.
        int x = rune.logicalPos % 8;
        int y = 4;

        Vector2 runeSize = tk2dx.GetSpriteSize(rune);
        return ShowRuneMgr.Instance.OnGetRuneByXY(x, y) + new Vector2(0,runeSize.y/2);
    }

    void OnAnimationFinish(U2DAnimatedSprite sprite)
    {
        // The sprite is destroyed unless "dontDestroy" is present and true. Either way the handler
        // is cleared and the step is marked ended.
        if (!magicMap.ContainsKey("dontDestroy") || !(bool)magicMap["dontDestroy"])
        {
            tk2dx.DestroyObject(sprite);
        }

        sprite.AnimationCompleted = null;
        _isEnd = true;
    }

    /// <summary>
    /// Returns -1 when there is no room or no combat player. Example: with no room and no
    /// "attackId", both sides are -1, so flip is false.
    /// </summary>
    int GetPlayerId(bool me)
    {
        BaseCombatRoom room = CombatRoomMgr.Instance.GetRoom();
        if(null==room)
        {
            return -1;
        }

        SgmrzCombatPlayer player=room.GetCombatPlayer();
        if(null==player)
        {
            return -1;
        }

        if(me)
        {
            return player.Id;
        }

        return player.OpponentId;
    }

    /// <summary>
    /// Effects cast by anyone other than the local player are mirrored; a missing "attackId" is
    /// taken as -1.
    /// </summary>
    bool flip
    {
        get
        {
            int id = -1;
            if (magicMap.ContainsKey("attackId"))
            {
                id = (int)magicMap["attackId"];
            }
            return !(id == GetPlayerId(true));
        }
    }

    protected override string GetException()
    {
        // Adds the animation name to the base exception text so a failing step can be identified.
        return base.GetException()+"\nmagic:"+magicMap["name"];
    }
}
