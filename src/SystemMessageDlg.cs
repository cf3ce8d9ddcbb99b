/*
 * Shows a modal tip: a full-screen cover sits behind a background image and typewriter-animated
 * text, and a click on the cover closes the tip and calls a series of guide-manager handlers.
 * Create sizes the cover, gives it a collider and adds it to UICamera.acceptInputs. FinalCleanup
 * removes it from that list before the base cleanup runs, so the two calls must stay paired.
 * Callers place the tip with SetSysTipPos, TopOpen or BottomOpen and fill it with SetSystemText.
 * The CreateGuideCmdTarget methods add copies of other controls that cannot be clicked and pulse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using U2D.DesignPattern;
using U2D.Util;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;

public class SystemMessageDlg : Dialog
{
        //弹出打开显示文本 背景图片动画

    const int NORMAL_OPEN = 1;
    const int TOP_OPEN = 2;
    const int BOTTOM_OPEN = 3;

    public SystemMessageDlg(string name, CmdTarget parent) : base(name, parent) {}

	public override bool Create ()
    {
        if (!base.Create())
            return false;

        //遮罩背景
        GlobalFunction.CreateCommonCoverImg(this);
        //碰撞盒 点击遮罩移除弹出框
        CmdTarget covCtrl = GetCmdTarget("CoverImg/CoverPrefab");
        covCtrl.Size = new Vector2(960f,1240f);
        AddBoxCollider("CoverImg/CoverPrefab");
        // A click on the cover child is routed to OnClickBackground, which dismisses the tip.
        GetCmdTarget("CoverImg").AddMsg(UICtlMsg.BN_CLICKED, "CoverPrefab", OnClickBackground);

        GetCmdTarget("Content").AddComponent<TypewriterEffect>();

        // The cover is found through DlgMgr under the name "SystemMessageDlg", not through this
        // instance. FinalCleanup uses the same lookup to remove it, so both rely on the dialog
        // being registered under that name.
        if(UICamera.acceptInputs != null)
        {            
            CmdTarget background = DlgMgr.GetCmdTarget("SystemMessageDlg", "CoverImg/CoverPrefab");
            UICamera.acceptInputs.Add(background.GetComponent<Transform>().gameObject);
        }
        return true;
    }

    /// <summary>
    /// Disables the cover's collider rather than removing it, so the cover stops taking clicks. It
    /// does nothing when the cover or its collider is missing.
    /// </summary>
    public void RemoveBoxCollider()
    {
        CmdTarget covCtrl = GetCmdTarget("CoverImg/CoverPrefab");
        if(covCtrl == null) return;

        BoxCollider boxCollid = covCtrl.GetComponent<BoxCollider>();
        if(boxCollid != null)
        {
            boxCollid.enabled = false;
        }
    }

    /// <summary>
    /// Places the background at pos and moves the content by the same amount from where it
    /// currently is, so the two keep their offset. For example, content at (20, 10) with pos (100,
    /// 50) ends at (120, 60). The offset is read from the current position, so a second call adds
    /// pos to the content again while the background moves only once.
    /// </summary>
    public void SetSysTipPos(Vector2 pos)
    {
        SendMsg("BackImg ( Sprite )", UICtlMsg.CM_SET_POS, pos.x, pos.y);
        Vector2 temp = SendMsg("Content", UICtlMsg.CM_GET_POS, 0, 0).GetValue<Vector2>();
        SendMsg("Content", UICtlMsg.CM_SET_POS, pos.x + temp.x, pos.y + temp.y);
    }

    public void OpenTween()
    {           
    }

    /// <summary>
    /// TopOpen and BottomOpen move the whole dialog, not just the tip, to a fixed point on the
    /// vertical centre line.
    /// </summary>
    public void TopOpen()
    {
        Pos = new Vector2(0f, 200f);
    }

    public void BottomOpen()
    {
        Pos = new Vector2(0f, -150f);
    }

    //最后移除
    public void FinalCleanup(CtlContext ctx)
    {
        // Undoes the acceptInputs registration made in Create before handing over to the base
        // cleanup.
        if(UICamera.acceptInputs != null)
        {
            CmdTarget background = DlgMgr.GetCmdTarget("SystemMessageDlg", "CoverImg/CoverPrefab");
            UICamera.acceptInputs.Remove(background.GetComponent<Transform>().gameObject);
        }
        base.Cleanup(ctx);
    }

    /// <summary>
    /// Only the non-immediate cleanup of an initialised dialog goes through FinalCleanup. Immediate
    /// cleanup, or cleanup of an uninitialised dialog, goes straight to the base and skips the
    /// acceptInputs removal.
    /// </summary>
    public override void Cleanup (CtlContext ctx)
    {
        if (IsInit && !ctx.GetValue<CtlCleanupContext>().CleanupImmediately)
        {
            FinalCleanup(ctx);
        }
        else
        {
            base.Cleanup(ctx);
        }
    }

    /// <summary>
    /// A 1×1×0 collider is added only when the control has none, so an existing collider keeps its
    /// size. The centre is set to z = -0.005 in both cases.
    /// </summary>
    private void AddBoxCollider(string ctrlname)
    {
        CmdTarget ctrl = GetCmdTarget(ctrlname);
        if (ctrl == null) return;


        Vector3 pos = new Vector3(0, 0, 0);
        pos.x = 1;
        pos.y = 1;
        pos.z = 0;
        if (ctrl.GetComponent<BoxCollider>() == null)
        {
            ctrl.AddComponent<BoxCollider>().size = pos;
        }
        ctrl.GetComponent<BoxCollider>().center = new Vector3(0, 0, -0.005f);
    }



    /// <summary>
    /// Mirrors the background sprite and moves the content to x = -190, keeping its current y.
    /// </summary>
    public void showFlipHorizontal()
    {        
        SendMsg("BackImg ( Sprite )", UICtlMsg.STM_FLIP_HORIZONTAL, true, 0);
        Vector2 temp = SendMsg("Content", UICtlMsg.CM_GET_POS, 0, 0).GetValue<Vector2>();
        SendMsg("Content", UICtlMsg.CM_SET_POS, -190f, temp.y);
    }

    public void SetSystemText(string text)
    {
        SendMsg("Content", UICtlMsg.CM_SET_TEXT, text, 0);
    }

    /// <summary>
    /// Slides the content up into place over 1.5. It starts (height + 300) below its current
    /// position and ends there; a 100-high label at y = 0 starts at y = -400.
    /// </summary>
    public void ShowContentTween()
    {
        CmdTarget systemTips = GetCmdTarget("Content");
        UITweenUtil.TweenUIPosition(systemTips, new TweenParam<Vector2>(new Vector2(systemTips.Pos.x, systemTips.Pos.y - systemTips.Height - 300), systemTips.Pos, 1.5f));
    }


    /// <summary>
    /// Clones the named control under this dialog at table["pos"] and disables every collider in
    /// the clone, so it only highlights. The table needs "cloneCtlName" and a boxed Vector2 "pos";
    /// a missing "pos" throws when unboxed. The clone pulses to 1.1 scale unless "isBreath" is
    /// present and false.
    /// </summary>
    public void CreateGuideCmdTarget(Hashtable table)
    {
        string cloneCtlName = (string)table["cloneCtlName"];
        Vector2 pos = (Vector2)table["pos"];

        CmdTarget ctl = CreateCmdTarget(cloneCtlName, this);
        ctl.Pos = pos;

        BoxCollider[] collids = ctl.GetComponentsInChildren<BoxCollider>();

        if (collids != null && collids.Length > 0)
        {
            for (int count = 0; count < collids.Length; ++count)
            {
                BoxCollider id = collids[count];
                id.enabled = false;
            }
        }

        if (!table.Contains("isBreath") || (bool)table["isBreath"])
        {           
            UITweenUtil.TweenUIBreath(ctl, new TweenParam1<Vector3>(new Vector3(1.1f, 1.1f, 1.1f), 0.5f), -1);
        }
    }

    /// <summary>
    /// Same as CreateGuideCmdTarget except the pulse is far smaller: 1.01 on x and y, with z left
    /// at 1.
    /// </summary>
    public void CreateGuideCmdTargetGroup(Hashtable table)
    {
        string cloneCtlName = (string)table["cloneCtlName"];
        Vector2 pos = (Vector2)table["pos"];

        CmdTarget ctl = CreateCmdTarget(cloneCtlName, this);
        ctl.Pos = pos;

        BoxCollider[] collids = ctl.GetComponentsInChildren<BoxCollider>();

        if (collids != null && collids.Length > 0)
        {
            for (int count = 0; count < collids.Length; ++count)
            {
                BoxCollider id = collids[count];
                id.enabled = false;
            }
        }

        if (!table.Contains("isBreath") || (bool)table["isBreath"])
        {
            UITweenUtil.TweenUIBreath(ctl, new TweenParam1<Vector3>(new Vector3(1.01f, 1.01f, 1f), 0.5f), -1);
        }
    }

    /// <summary>
    /// Closes the tip first, then calls each guide handler in the order listed. It always returns
    /// null.
    /// </summary>
    public CtlMsgObject OnClickBackground(object param, object paramEx)
    {
        Cleanup();
		Singleton<GuideMgr>.Instance.CSGuideForuRune();
        Singleton<GuideMgr>.Instance.CSSkeletonDestroy();
        Singleton<GuideMgr>.Instance.CSGuideCollectTips();
        Singleton<GuideMgr>.Instance.CSWhenEndTips();
        Singleton<GuideMgr>.Instance.CSGuideUniversalRune();
		Singleton<GuideMgr>.Instance.CSGuideUseSkillAfterClkSysBack("useSkill");
        Singleton<GuideMgr>.Instance.CSGuideLotteryTip();
        Singleton<GuideMgr>.Instance.CSGuideOperRoundTip();
        Singleton<GuideMgr>.Instance.CSWhenClickBenefitTip1();
        Singleton<GuideMgr>.Instance.CSWhenClickBenefitTip2();


        Singleton<GuideCombat1Mgr>.Instance.CsGc1CloseSkeleton1Tips();
        Singleton<GuideCombat1Mgr>.Instance.CsGc1CloseLifeTips();
        Singleton<GuideCombat1Mgr>.Instance.CsGc1CloseOperroundTips();
        Singleton<GuideCombat1Mgr>.Instance.CsGc1CloseSkeleton2Tips();
        Singleton<GuideCombat1Mgr>.Instance.CsGc1CloseEnemyLifeTips();
        Singleton<GuideCombat1Mgr>.Instance.CsGc1CloseEnemyOperTips();

        Singleton<GuideCombat2Mgr>.Instance.CsGc2FourRuneTips();
        Singleton<GuideCombat2Mgr>.Instance.CsGc2TotalPolarTips();
        Singleton<GuideCombat2Mgr>.Instance.CsGc2CollectPolarTips();
        Singleton<GuideCombat2Mgr>.Instance.CsGc2GuideAddLife();
        Singleton<GuideCombat2Mgr>.Instance.CsGc2CloseIntroGeneral();
        Singleton<GuideCombat2Mgr>.Instance.CsGc2UseSkillTips();
        Singleton<GuideCombat2Mgr>.Instance.CsGc2UseSkillAgainTips();
        Singleton<GuideCombat2Mgr>.Instance.CsGc2SkillTips();

        Singleton<GuideCombat3Mgr>.Instance.CsGc3SkillTips();
        Singleton<GuideEnterTipsMgr>.Instance.GETCsEnterWorldTips();

        Singleton<GuideStrengthGeneralMgr>.Instance.GSGCsSgTips();
        Singleton<GuideStrengthGeneralMgr>.Instance.GSGCsStrengthEndTips();
        Singleton<GuideStrengthGeneralMgr>.Instance.GSGCsAutoTips();
        Singleton<GuideEnterCombatMgr>.Instance.GECCsCpTips();
        Singleton<GuideEnterCombatMgr>.Instance.GECCsFinishTrainTips();
        Singleton<GuideLhlsMgr>.Instance.GLCsTips();
        return null;
    }
}
