/*
 * Drives a combat info panel that shows a character's level, attack, life and up to five generals,
 * sliding MoveGroup in and out with position tweens. SetDlgInfo fills the MoveGroup controls for a
 * character id and then calls a player or monster slide method. The four tab sprites, the drag
 * handler and OnSelectGeneral all lead back into these same methods. The slide methods share the
 * isMoving flag, so only one tween runs at a time. Their completion callbacks decide which tab
 * sprites reappear and whether the breathing timer runs. Create must run before SetDlgInfo, since
 * it builds the slot dictionary and takes the portrait atlas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using U2D.DesignPattern;
using U2D.Mgrs;
using U2D.Mgrs.Log;
using U2D.Model;
using U2D.Model.Feature.Common;
using U2D.Util;
using U2D.ViewModel.ViewMgrs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;

public class CombatPlayerInfoDlg : Dialog
{
    /// <summary>
    /// Dialog name; the same text also appears as a literal, used as the owner key for
    /// DynamicAtlasMgr and for the UI sound registration.
    /// </summary>
    public const string Name = "CombatPlayerInfoDlg";

    /// <summary>
    /// 本对话框的控件消息号
    /// </summary>
    public class CMD
    {
        /// <summary>
        /// These are aliases of the shared UICtlMsg codes, so senders can use this dialog's own
        /// names for setting visibility, querying it and calling a method.
        /// </summary>
        public const int SetVisible = UICtlMsg.CM_SET_VISIBLED;
        public const int IS_VISIBLE = UICtlMsg.CM_GET_VISIBLED;
        public const int DO_SOME_THING = UICtlMsg.CM_CALL_METHOD;
    }

    /// <summary>
    /// Maps a slot number as a string ("1" to "5") to the general shown in that slot; it is cleared
    /// and refilled on each SetDlgInfo and nulled in Cleanup.
    /// </summary>
    Dictionary<string, SgmrzCombatGeneral>  generalCtlInfo = null;
    /// <summary>
    /// Portrait atlas object taken in Create; each slot's portrait sprite and its size come from
    /// its UIAtlas component.
    /// </summary>
    GameObject imgs;
    /// <summary>
    /// True while a slide tween runs; each show/hide method returns at once while it is set, and
    /// only a tween's completion callback, Cleanup or CreateDlgWhenEnterCombat clear it.
    /// </summary>
    bool isMoving;
    string generalIcon = string.Empty;              // 选中的武将所用图集
    string iconImg = string.Empty;                  // 选中的武将图片名字
    /// <summary>
    /// Id passed to the last SetDlgInfo, or -1; the tab handlers compare it to decide whether the
    /// panel must be refilled or only slid back in.
    /// </summary>
    int curShowId = -1;
    /// <summary>
    /// Id of the repeating breathing timer, -1 when none is held.
    /// </summary>
    long hideSpriteBreathTimerId = -1;

    public CombatPlayerInfoDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        // The four tab sprites route to the show/hide handlers; the drag handler is registered
        // with no control name and sorts out its source inside OnDrag.
        AddMsg(UICtlMsg.BN_CLICKED, "HeroHide ( Sprite )", OnHidePlayerInfo);
        AddMsg(UICtlMsg.BN_CLICKED, "MonsterHide ( Sprite )", OnHideMonsterInfo);
        AddMsg(UICtlMsg.BN_CLICKED, "MonsterShow ( Sprite )", OnShowMonsterInfo);
        AddMsg(UICtlMsg.BN_CLICKED, "HeroShow ( Sprite )", OnShowPlayerInfo);
        AddMsg(UICtlMsg.DLGS_ONDRAG, null, OnDrag);
    }

    public override bool Create()
    {
        if (!base.Create()) 
        {
            return false;
        }

        // AddBoxCollider returns silently if this path does not resolve.
        AddBoxCollider("BackImg ( Sprite )");

        // 给屏蔽层的知识面板设置一个长宽和屏蔽面板一样大小的boxcollider
        base.CreateCmdTarget("GongXiangDlg/CoverPrefab", GetCmdTarget("MoveGroup/CoverImg"));
        // CreateCmdTarget has just parented the prefab under CoverImg, so the lookup needs the
        // full child path.
        CmdTarget coverPrefab = GetCmdTarget("MoveGroup/CoverImg/CoverPrefab");
        coverPrefab.Size = new Vector2(960, 640);
        AddBoxCollider("MoveGroup/CoverImg/CoverPrefab");
        
        CmdTarget moveGroup = GetCmdTarget("MoveGroup");
        // The flee button sits inside MoveGroup, so its click is registered on that group and the
        // button slides with the panel.
        moveGroup.AddMsg(UICtlMsg.BN_CLICKED, "Flee", OnFleeBtn);
        AudioClipUtil.AddUISound("CombatPlayerInfoDlg", "MoveGroup/Flee", "button_click");
        UITweenUtil.AddButtonTween(GetCmdTarget("MoveGroup/Flee"));

        // A new map is made on each Create; Cleanup sets it to null, so SetDlgInfo relies on
        // Create having run since the last Cleanup.
        generalCtlInfo = new Dictionary<string, SgmrzCombatGeneral>();
        imgs = ProjectObjectMgr.Instance.Take("PortraitAtlas");
        generalIcon = string.Empty;
        iconImg = string.Empty;

        // Closes the general detail dialog if it is open; the player and monster show methods
        // repeat this check before sliding in.
        if (DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CLOSE, 0, 0);
        }
        return true;
    }

    /// <summary>
    /// Adds a unit-size, zero-depth BoxCollider centred on the named control; a path that does not
    /// resolve is skipped.
    /// </summary>
    void AddBoxCollider(string ctrlname)
    {
        CmdTarget ctrl = GetCmdTarget(ctrlname);
        if (ctrl == null)
        {
            return;
        }
        ctrl.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0);
        ctrl.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Releases the slot map, the atlas claim made under this dialog's name in
    /// ShowSingleGeneralInfo, and the breathing timer, then resets the motion and selection state
    /// before the base cleanup.
    /// </summary>
    public override void Cleanup(CtlContext ctx)
    {
        if (generalCtlInfo != null)
        {
            generalCtlInfo.Clear();
            generalCtlInfo = null;
        }
        
        DynamicAtlasMgr.Instance.Back("CombatPlayerInfoDlg");

        if (hideSpriteBreathTimerId != -1)
        {
            TimerUtil.DeleteTimer(hideSpriteBreathTimerId);
            hideSpriteBreathTimerId = -1;
        }
        generalIcon = string.Empty;                     // 选中的武将所用图集
        iconImg = string.Empty;                         // 选中的武将图片名字

        isMoving = false;
        curShowId = -1;

        base.Cleanup(ctx);
    }

    /// <summary>
    /// Each slide method calls this first, and its completion callback shows again only the tabs
    /// that fit the new layout.
    /// </summary>
    public void HideTipsSprite()
    {
        SendMsg("HeroHide ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("HeroShow ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("MonsterHide ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("MonsterShow ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("MoveGroup/CoverImg", UICtlMsg.CM_SET_VISIBLED, false, 0);
    }

    /// <summary>
    /// 显示玩家信息
    /// </summary>
    public void ShowPlayerInfo()
    {
        // The request is dropped rather than queued while another slide runs.
        if (isMoving)
        {
            return;
        }
        isMoving = true;
        HideTipsSprite();

        if (DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CLOSE, 0, 0);
        }
        CmdTarget moveGroup = GetCmdTarget("MoveGroup");
        // Tweens MoveGroup x from -617 to 0; once there, the callback shows the monster show tab,
        // the player hide tab at (145, 153) and the cover at 0, and starts the breathing timer.
        UITweenUtil.TweenUIPosition(moveGroup, new TweenParam<Vector2>(new Vector2(-617, 0), new Vector2(-0f, 0), 0.5f,
            0f, delegate(CmdTarget cmdTarget)
            {
                SendMsg("MonsterShow ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
                SendMsg("HeroHide ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
                SendMsg("HeroHide ( Sprite )", UICtlMsg.CM_SET_POS, 145f, 153f);
                SendMsg("MoveGroup/CoverImg", UICtlMsg.CM_SET_VISIBLED, true, 0);
                SendMsg("MoveGroup/CoverImg", UICtlMsg.CM_SET_POS, 0f, 0f);
                StartHideSpriteBreathTimer();
                isMoving = false;
            }
            )
        );
    }

    /// <summary>
    /// 隐藏玩家信息
    /// </summary>
    public void HidePlayerInfo()
    {
        if (isMoving)
        {
            return;
        }
        isMoving = true;
        HideTipsSprite();
        CmdTarget moveGroup = GetCmdTarget("MoveGroup");
        // Starts from Pos and ends at x -617; the callback restores the two show tabs and deletes
        // the breathing timer.
        UITweenUtil.TweenUIPosition(moveGroup, new TweenParam<Vector2>(Pos, new Vector2(-617, 0), 0.5f,
            0f, delegate(CmdTarget cmdTarget)
            {
                SendMsg("MonsterShow ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
                SendMsg("HeroShow ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
                SendMsg("HeroShow ( Sprite )", UICtlMsg.CM_SET_POS, -470f, 153f);
                TimerUtil.DeleteTimer(hideSpriteBreathTimerId);
                isMoving = false;
            }
            )
        );
    }
    
    /// <summary>
    /// 显示怪物信息
    /// </summary>
    public void ShowMonsterInfo()
    {
        if (isMoving) 
        {
            return;
        }
        isMoving = true;
        HideTipsSprite();
	    if (DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_GET_VISIBLED, 0, 0).GetValue<bool>())
        {
            DlgMgr.SendMsg("CombatGeneralInfoDlg", null, UICtlMsg.CM_CLOSE, 0, 0);
        }

        CmdTarget moveGroup = GetCmdTarget("MoveGroup");
        // The monster layout tweens x from 960 and stops at 347.
        UITweenUtil.TweenUIPosition(moveGroup, new TweenParam<Vector2>(new Vector2(960, 0), new Vector2(347, 0), 0.5f,
            0f, delegate(CmdTarget cmdTarget)
            {
                SendMsg("HeroShow ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
                SendMsg("HeroShow ( Sprite )", UICtlMsg.CM_SET_POS, -470f, 153f);
                SendMsg("MonsterHide ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
                SendMsg("MonsterHide ( Sprite )", UICtlMsg.CM_SET_POS, -142f, 153f);
                SendMsg("MoveGroup/CoverImg", UICtlMsg.CM_SET_VISIBLED, true, 0);
                // The cover is a child of MoveGroup, so -347 cancels the group's 347 and places
                // the cover at the same x it has in the player layout.
                SendMsg("MoveGroup/CoverImg", UICtlMsg.CM_SET_POS, -347f, 0f);
                StartHideSpriteBreathTimer();
                isMoving = false;
            }
            )
        );
    }
    
    /// <summary>
    /// 隐藏怪物信息
    /// </summary>
    public void HideMonsterInfo()
    {
        if (isMoving)
        {
            return;
        }
        isMoving = true;
        HideTipsSprite();
        CmdTarget moveGroup = GetCmdTarget("MoveGroup");
        // Slides out to x 960, the monster layout's starting x.
        UITweenUtil.TweenUIPosition(moveGroup, new TweenParam<Vector2>(moveGroup.Pos, new Vector2(960, 0), 0.5f,
            0f, delegate(CmdTarget cmdTarget)
            {
                // Afterwards the group is parked at -617, the x at which the player slide begins.
                SendMsg("MoveGroup", UICtlMsg.CM_SET_POS, -617f, 0f);
                SendMsg("MonsterShow ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
                SendMsg("HeroShow ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
                SendMsg("HeroShow ( Sprite )", UICtlMsg.CM_SET_POS, -470f, 153f);
                TimerUtil.DeleteTimer(hideSpriteBreathTimerId);
                isMoving = false;
            }
            )
        );
    }

    /// <summary>
    /// Checks run in this order: with no room the game switches straight back to the normal state,
    /// and a finished game is force-ended. Otherwise fleeing needs both the local player's round
    /// and the WaitOperate state; only then is a confirmation shown, and its accept callback is
    /// DoFlee.
    /// </summary>
    public CtlMsgObject OnFleeBtn(object param, object paramEx)
    {
        // 没战斗不存在这个界面
        BaseCombatRoom curRoom = CombatRoomMgr.Instance.GetRoom();
        if (curRoom == null)
        {
            LogManager.Instance.LogWarning("战斗对象已经不存在了，直接切换");
            GameMgr.Instance.ChangeState(GameMgr.ScenesState.SS_NORMAL_STATE);
            return null;
        }
        if (curRoom.IsInState(CombatStateType.EndGame))
        {
            CombatRoomMgr.Instance.ForceEndGame(true, -1);
            return null;
        }

        if (!CombatRoomMgr.Instance.IsMyRound())
        {
            LogManager.Instance.LogWarning("不是自己的回合不能点击开溜按钮。");
            return null;
        }
        if (!CombatRoomMgr.Instance.GetRoom().IsInState(CombatStateType.WaitOperate))
        {
            LogManager.Instance.LogWarning("非等待操作状态下不能点击开溜按钮。");
            return null;

        }

        string content = "开溜即可立刻退出战斗，且本次战斗默认为失败。";
        // The table carries no data; ShowCfmDlg hands it to DoFlee, which does not read it.
        Hashtable table = new Hashtable();
        GlobalFunction.ShowCfmDlg(content, DoFlee, table);
        return null;
    }

    public void DoFlee(Hashtable table)
    {
        CombatRoomMgr.Instance.DoFlee();
    }

    public void SetFleeBtnState()
    {
        // The button is greyed unless fleeing is allowed; this branch pattern is repeated in
        // SetDlgInfo.
        if (CombatRoomMgr.Instance.IsMyRound() && CombatRoomMgr.Instance.GetRoom().IsInState(CombatStateType.WaitOperate))
        {
            SendMsg("MoveGroup/Flee", UICtlMsg.BM_SET_GRAY, false, 0);
        }
        else
        {
            SendMsg("MoveGroup/Flee", UICtlMsg.BM_SET_GRAY, true, 0);
        }
    }

    /// <summary>
    /// 设置信息
    /// </summary>
    /// <param name="id"></param>
    public void SetDlgInfo(int id)
    {
        // An id that resolves to something other than a PId makes this cast throw.
        PId obj = (PId) IdMgr.Instance.GetObjectById(id);
        SgmrzCombatCharacter combatCharacter = obj.GetParents<SgmrzCombatCharacter>();

        // The panel is made visible and curShowId recorded before any slide, so the content is
        // replaced even when the slide below is dropped because another is still running.
        SendMsg("MoveGroup", UICtlMsg.CM_SET_VISIBLED, true, 0);
        curShowId = id;
		// Only a player character gets the flee button, greyed by the same rule as
		// SetFleeBtnState; for anything else the button is hidden.
		if(combatCharacter is SgmrzCombatPlayer)
		{
            SendMsg("MoveGroup/Flee", UICtlMsg.CM_SET_VISIBLED, true, 0);
            if (CombatRoomMgr.Instance.IsMyRound() && CombatRoomMgr.Instance.GetRoom().IsInState(CombatStateType.WaitOperate))
            {
                SendMsg("MoveGroup/Flee", UICtlMsg.BM_SET_GRAY, false, 0);
            }
            else
            {
                SendMsg("MoveGroup/Flee", UICtlMsg.BM_SET_GRAY, true, 0);
            }
        }
		else
		{
			SendMsg("MoveGroup/Flee", UICtlMsg.CM_SET_VISIBLED, false, 0);
		}
        
        // 武将信息
        generalCtlInfo.Clear();
        ShowBasicInfo(combatCharacter);
        ShowGeneralInfo(combatCharacter);

        // The character type picks the slide: a player uses the -617 to 0 layout, and anything
        // else uses the 960 to 347 one.
        if (combatCharacter is SgmrzCombatPlayer)
        {
            ShowPlayerInfo();
        }
        else
        {
            ShowMonsterInfo();
        }
    }

    void ShowBasicInfo(SgmrzCombatCharacter player)
    {
        SendMsg("MoveGroup/PlayerLevel", UICtlMsg.CM_SET_TEXT, player.Level.ToString(), 0);
        SendMsg("MoveGroup/Attack", UICtlMsg.CM_SET_TEXT, player.Attack.ToString(), 0);
        SendMsg("MoveGroup/Life", UICtlMsg.CM_SET_TEXT, player.Life.ToString(), 0);
    }

    void ShowGeneralInfo(SgmrzCombatCharacter player)
    {
        // With no generals, each general-related control and all five slots are hidden, and no
        // general is selected.
        List<SgmrzCombatGeneral> general = player.GetAllCombatGeneral();
        if (general == null || general.Count == 0)
        {
            SendMsg("MoveGroup/SkillDesc", UICtlMsg.CM_SET_VISIBLED, false, 0);
            SendMsg("MoveGroup/Star", UICtlMsg.CM_SET_VISIBLED, false, 0);
            SendMsg("MoveGroup/GeneralLevel", UICtlMsg.CM_SET_VISIBLED, false, 0);
            SendMsg("MoveGroup/GeneralName", UICtlMsg.CM_SET_VISIBLED, false, 0);
            SendMsg("MoveGroup/GeneralImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
            for (int i = 1; i <= 5; i++)
            {
                SendMsg(string.Format("MoveGroup/General{0}", i), UICtlMsg.CM_SET_VISIBLED, false, 0);
            }
            return;
        }

        // Fills slots in list order starting at 1. For three generals, General1 to General3 are
        // shown and filled, the loop below hides General4 and General5, and slot 1 is selected.
        int count = 1;
        string group;
        foreach (var item in general)
        {
            group = string.Format("MoveGroup/General{0}", count);
            SendMsg(group, UICtlMsg.CM_SET_VISIBLED, true, 0);
            SendMsg(group + "/Portrait ( Sprite )", UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>(), 0);
            SendMsg(group + "/Portrait ( Sprite )", UICtlMsg.SPM_SET_SPRITE, item.GetPortrait(), 0);
            IAtlas.Sprite sp = imgs.GetComponent<UIAtlas>().GetSprite(item.GetPortrait());
            // The portrait is drawn at half the sprite's outer size, so a 120 by 160 sprite
            // becomes 60 by 80.
            SendMsg(group + "/Portrait ( Sprite )", UICtlMsg.CM_SET_SIZE, (float)(sp.outer.width * 0.5), (float)(sp.outer.height * 0.5));

            // The frame sprite follows the general's quality, and the frame child is named after
            // the slot: Kuang1 inside General1, Kuang2 inside General2, and so on.
            string kuangName = GetQualityKuangName(item.GetQuality());
            string childName = string.Format("Kuang{0} ( Sprite )", count);
            SendMsg(group + "/" + childName, UICtlMsg.SPM_SET_SPRITE, kuangName, 0);

            CmdTarget cmdtarget = GetCmdTarget(group);
            // A click on the frame goes to OnSelectGeneral, which reads the slot number back out
            // of this name.
            cmdtarget.AddMsg(UICtlMsg.BN_CLICKED, "Kuang" + count + " ( Sprite )", OnSelectGeneral);
            SendMsg(group + "/SelectImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);

            generalCtlInfo[count.ToString()] = item;
            count++;
        }
        for (; count <= 5; count ++)
        {
            group = string.Format("MoveGroup/General{0}", count);
            SendMsg(group, UICtlMsg.CM_SET_VISIBLED, false, 0);
        }

        ShowSingleGeneralInfo(1);
    }

    /// <summary>
    /// Quality 1 to 3 map to the frame with the same number, 4 to the Kuang5 frame and 5 to the
    /// Kuang4 frame; any other value gets the Kuang1 frame.
    /// </summary>
    string GetQualityKuangName(int quality)
    {
        switch (quality)
        {
            case 1:
                return "General1_slc_Kuang1";

            case 2:
                return "General2_slc_Kuang2";

            case 3:
                return "General3_slc_Kuang3";

            case 4:
                return "General5_slc_Kuang5";

            case 5:
                return "General4_slc_Kuang4";
        }
        return "General1_slc_Kuang1";
    }

    public CtlMsgObject OnSelectGeneral(object param, object paramEx)
    {
        string ctlname = (string)param;
        // Takes the single character after the first 'g': for "Kuang3 ( Sprite )" that is "3",
        // which is also the slot key; only one digit is read.
        string number = ctlname.Substring(ctlname.IndexOf('g') + 1, 1);
        SgmrzCombatGeneral general = null;
        // A slot with no general, or with a null entry, leaves the selection unchanged.
        if (!generalCtlInfo.TryGetValue(number, out general))
        {
            return null;
        }
        if (general == null)
        {
            return null;
        }

        ShowSingleGeneralInfo(int.Parse(number));
        return null;
    }
    

    public void ShowSingleGeneralInfo(int index)
    {
        SgmrzCombatGeneral general = null;
        // An index with no general is ignored, and the previous selection stays on screen.
        if (!generalCtlInfo.TryGetValue(index.ToString(), out general))
        {
            return;
        }

        // Across all five slots, only the chosen slot's selection marker stays visible.
        for (int i = 1; i <= 5; i ++)
        {
            string group = string.Format("MoveGroup/General{0}/SelectImg ( Sprite )", i);
            if (i == index)
            {
                SendMsg(group, UICtlMsg.CM_SET_VISIBLED, true, 0);
            }
            else
            {
                SendMsg(group, UICtlMsg.CM_SET_VISIBLED, false, 0);
            }
        }

        // The description comes from the skill at position 0, read as an active skill.
        CombatActiveSkill activeSkill = general.GetSkillByPos<CombatActiveSkill>(0);
        SendMsg("MoveGroup/SkillDesc", UICtlMsg.CM_SET_VISIBLED, true, 0);
        SendMsg("MoveGroup/SkillDesc", UICtlMsg.CM_SET_TEXT, activeSkill.Desc, 0);
        
        SendMsg("MoveGroup/GeneralName", UICtlMsg.CM_SET_TEXT, general.Name.ToString(), 0);
        SendMsg("MoveGroup/GeneralLevel", UICtlMsg.CM_SET_TEXT, general.Level.ToString(), 0);
        SendMsg("MoveGroup/Star", UICtlMsg.CM_SET_TEXT, general.Star.ToString(), 0);

        GeneralData data = LoadObjectMgr.Instance.GetObjectData<GeneralData>(general.ClassId);
        // ShowGeneralImg reads both fields only when it runs, so if another general is selected
        // before then, the newer one is shown.
        generalIcon = data.IconAtlas;
        iconImg = GeneralMgr.Instance.GetGeneralImgName(general.ClassId, general.Star, 1);
        // Claims the icon atlas under this dialog's name, and Cleanup releases it. On success the
        // image coroutine starts, told to wait a frame only when the callback reports a direct
        // result.
        DynamicAtlasMgr.Instance.ApplyFor(generalIcon, "CombatPlayerInfoDlg", delegate(bool isDirect)
        {
            StartCoroutine(ShowGeneralImg(!isDirect));
        }, delegate() {
            LogManager.Instance.Log("CombatPlayerInfoDlg 在加载武将图片图集时失败");
        });
    }

    public IEnumerator ShowGeneralImg(bool needLoad)
    {
        // Does nothing if the dialog is no longer initialised or visible by the time the atlas is
        // ready.
        if (!this.IsInit || !this.Visibled)
        {
            yield break;
        }

        // needLoad false, which is the direct case, waits one frame before touching the atlas.
        if (!needLoad)
        {
            yield return 0;
        }

        // Empty names or a missing atlas leave the previous image as it was.
        if (string.IsNullOrEmpty(generalIcon) || string.IsNullOrEmpty(iconImg))
        {
            yield break;
        }
        GameObject atlas = DynamicAtlasMgr.Instance.Take(generalIcon);
        if (null == atlas)
        {
            yield break;
        }

        SendMsg("MoveGroup/GeneralImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
        SendMsg("MoveGroup/GeneralImg ( Sprite )", UICtlMsg.STM_SET_UIATLAS, atlas.GetComponent<UIAtlas>(), 0);
        SendMsg("MoveGroup/GeneralImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, iconImg, 0);

        IAtlas.Sprite sp = atlas.GetComponent<UIAtlas>().GetSprite(iconImg);
        // The image is drawn at 0.8 of the sprite's outer size, so 200 by 300 gives 160 by 240.
        SendMsg("MoveGroup/GeneralImg ( Sprite )", UICtlMsg.CM_SET_SIZE, (float)(sp.outer.width * 0.8), (float)(sp.outer.height * 0.8));
    }

    public CtlMsgObject OnHidePlayerInfo(object param, object paramEx)
    {
        HidePlayerInfo();
        return null;
    }

    public CtlMsgObject OnHideMonsterInfo(object param, object paramEx)
    {
        HideMonsterInfo();
        return null;
    }

    /// <summary>
    /// Refills the panel only when it holds someone other than the local player; otherwise it just
    /// slides the current content back in.
    /// </summary>
    public CtlMsgObject OnShowPlayerInfo(object param, object paramEx)
    {
        int myId = CombatRoomMgr.Instance.GetMyCombatPlayerId();
        if (curShowId == myId)
        {
            ShowPlayerInfo();
        }
        else
        {
            SetDlgInfo(myId);
        }
        return null;
    }

    public CtlMsgObject OnShowMonsterInfo(object param, object paramEx)
    {
        // Same rule for the room's monster; this needs a current room.
        SgmrzCombatMonster combatCharacter = CombatRoomMgr.Instance.GetRoom().GetCombatMonster();
        int id = combatCharacter.Id;
        if (curShowId == id)
        {
            ShowMonsterInfo();
        }
        else
        {
            SetDlgInfo(id);
        }
        return null;
    }

    /// <summary>
    /// param is the control name and paramEx the drag vector. Dragging a show tab opens that side;
    /// any other drag hides the monster panel for positive x and the player panel otherwise.
    /// </summary>
    public CtlMsgObject OnDrag(object param, object paramEx)
    {
        string ctrlName = (string)param;
        if (ctrlName.Equals("MonsterShow ( Sprite )"))
        {
            OnShowMonsterInfo(null, null);
            return null;
        }
        if (ctrlName.Equals("HeroShow ( Sprite )"))
        {
            OnShowPlayerInfo(null, null);
            return null;
        }
        if (((Vector2)paramEx).x > 0)
        {
            HideMonsterInfo();
        }
        else
        {
            HidePlayerInfo();
        }
        return null;
    }

    /// <summary>
    /// Deletes any running breathing timer before setting a new one, so repeated slides keep one
    /// timer, whose callback is HideSpriteBreath.
    /// </summary>
    void StartHideSpriteBreathTimer()
    {
        if (hideSpriteBreathTimerId != -1)
        {
            TimerUtil.DeleteTimer(hideSpriteBreathTimerId);
            hideSpriteBreathTimerId = -1;
        }
        hideSpriteBreathTimerId = TimerUtil.SetTimer(3000, 3000, HideSpriteBreath, null);
    }

    /// <summary>
    /// Pulses each visible hide tab to 1.1 times its size, so an 80 by 40 tab grows to 88 by 44;
    /// hidden tabs are skipped.
    /// </summary>
    void HideSpriteBreath(object state)
    {
        CmdTarget ctrl = GetCmdTarget("HeroHide ( Sprite )");
        if (ctrl != null && ctrl.Visibled)
        {
            UITweenUtil.TweenUIBreath(ctrl, new TweenParam1<Vector3>(new Vector3(1.1f * ctrl.Size.x, 1.1f * ctrl.Size.y, 1.1f), 0.5f), 1);
        }

        ctrl = GetCmdTarget("MonsterHide ( Sprite )");
        if (ctrl != null && ctrl.Visibled)
        {
            UITweenUtil.TweenUIBreath(ctrl, new TweenParam1<Vector3>(new Vector3(1.1f * ctrl.Size.x, 1.1f * ctrl.Size.y, 1.1f), 0.5f), 1);
        }
    }

    /// <summary>
    /// Resets the motion guard and the shown id, hides the panel, shows both show tabs and hides
    /// both hide tabs; the breathing timer is left as it is.
    /// </summary>
    public void CreateDlgWhenEnterCombat()
    {
        isMoving = false;
        curShowId = -1;

        SendMsg("MoveGroup", UICtlMsg.CM_SET_VISIBLED, false, 0f);

        SendMsg("MonsterShow ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
        SendMsg("HeroShow ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true, 0);
        SendMsg("HeroShow ( Sprite )", UICtlMsg.CM_SET_POS, -470f, 153f);

        SendMsg("MonsterHide ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("HeroHide ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false, 0);
    }
}
