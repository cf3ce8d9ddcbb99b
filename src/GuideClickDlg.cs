/*
 * Tutorial pointer overlay: each GuideTo method hides all four arrow sprites, then shows one and
 * places it at a fixed offset from the given target position. It can also clone controls as
 * non-clickable highlights, optionally with a looping breathing scale. SetRelativeCmdTarget ties
 * the overlay to another control by name; a timer checks that control and cleans the dialog up
 * once it is gone or hidden. timerId and relativeCmdTargetName are shared by SetRelativeCmdTarget,
 * the check callback and Cleanup.
 */
using System;
using System.Collections;
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.ViewMgrs;
using UnityEngine;
using U2D.ViewModel.Dlgs.UITween;
using U2D.DesignPattern;

/// <summary>
/// 用于通用新手引导框, 注意坐标点都是最左下角为圆点
/// 函数内坐标统一为目标节点坐标, 内部会自动进行转换为自己所需要的坐标引导
/// </summary>
public class GuideClickDlg : Dialog
{

    /// <summary>
    /// Name of the control the overlay follows; when it is empty the timer check does nothing.
    /// </summary>
    private string relativeCmdTargetName = string.Empty;
    /// <summary>
    /// -1 marks that no timer is running, and every path that deletes the timer resets it.
    /// </summary>
    private long timerId = -1;

    public GuideClickDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        
    }

    /// <summary>
    /// 初始化Dlg    
    /// </summary>
    public override bool Create()
    {
        base.Create();

        // These three controls are hidden at creation and never shown again by this code.
        SendMsg("SelectImg", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("HorMoveSprite", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("VerMoveSprite", UICtlMsg.CM_SET_VISIBLED, false, 0);

        SetGuideHide();
        return true;
    }

    public override void Cleanup(CtlContext ctx)
    {
        // Stops the watch timer so its callback no longer runs after cleanup.
        if (timerId != -1)
        {
            TimerUtil.DeleteTimer(timerId);
            timerId = -1;
        }
        relativeCmdTargetName = string.Empty;

        base.Cleanup(ctx);
    }

    //引导 上右
    public void GuideToTopRight(Vector2 pos)
    {
        SetGuideHide();
        SendMsg("upSprite", UICtlMsg.CM_SET_VISIBLED, true, 0);
        // Only this method rotates upSprite; the offset is (-100, -100), so a target at (400, 300)
        // puts the arrow at (300, 200).
        SendMsg("upSprite", UICtlMsg.STM_SET_ROTATION, -50f, 0);
        pos.y -= 100;
        pos.x -= 100 ;
        SendMsg("upSprite", UICtlMsg.CM_SET_POS, pos.x, pos.y);
    }

    //引导 下
    public void GuideToBottom(Vector2 pos)
    {
        SetGuideHide();
        SendMsg("downSprite", UICtlMsg.CM_SET_VISIBLED, true, 0);
        // The down arrow sits 100 higher in y than the target.
        pos.y += 100;
        SendMsg("downSprite", UICtlMsg.CM_SET_POS, pos.x, pos.y);
    }

    //引导 上
    public void GuideToTop(Vector2 pos)
    {
        SetGuideHide();
        SendMsg("upSprite", UICtlMsg.CM_SET_VISIBLED, true, 0);
        pos.y -= 100;
        SendMsg("upSprite", UICtlMsg.CM_SET_POS, pos.x, pos.y);
    }

    //引导 左
    public void GuideToLeft(Vector2 pos)
    {
        SetGuideHide();
        SendMsg("leftSprite", UICtlMsg.CM_SET_VISIBLED, true, 0);
        // Left and right arrows are offset 200 in x: the left arrow toward a larger x, and
        // GuideToRight's arrow toward a smaller one.
        pos.x += 200;
        SendMsg("leftSprite", UICtlMsg.CM_SET_POS, pos.x, pos.y);
    }

    //引导 右
    public void GuideToRight(Vector2 pos)
    {
        SetGuideHide();
        SendMsg("rightSprite", UICtlMsg.CM_SET_VISIBLED, true, 0);
        pos.x -= 200;
        SendMsg("rightSprite", UICtlMsg.CM_SET_POS, pos.x, pos.y);
    }

    /// <summary>
    /// 设置所有组件隐藏
    /// </summary>
    public void SetGuideHide()
    { 
        SendMsg("upSprite", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("downSprite", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("leftSprite", UICtlMsg.CM_SET_VISIBLED, false, 0);
        SendMsg("rightSprite", UICtlMsg.CM_SET_VISIBLED, false, 0);
    }

    public void OnlyShowCoverImg() { 
        SetGuideHide();
    }

    public void CreateGuideCmdTarget(Hashtable table)
    {
        string cloneCtlName = (string)table["cloneCtlName"];
        Vector2 pos = (Vector2)table["pos"];
        CmdTarget target = CreateCmdTarget(cloneCtlName, this);
        target.Pos = pos;

        // 参数不存在, 或者存在并且为true
        bool isBreath = table.Contains("isBreath") == false || (bool)table["isBreath"] == true;

        // Every BoxCollider in the clone is disabled so the copy takes no clicks.
        BoxCollider[] list = target.GetComponentsInChildren<BoxCollider>();

        if (list != null && list.Length > 0)
        {

            for (int i = 0; i < list.Length; ++i)
            {
                BoxCollider cl = list[i];
                cl.enabled = false;
            }
        }
        if (isBreath) {
            UITweenUtil.TweenUIBreath(target, new TweenParam1<Vector3>(new Vector3(1.1f, 1.1f, 1.1f), 0.5f), -1);
        }
    }

    public void CreateTempRune(Hashtable table)
    {
        string cloneCtlName = (string)table["cloneCtlName"];
        Vector3 pos = (Vector3)table["pos"];
        string spriteName = (string)table["spriteName"];
        string ctlName = (string)table["ctlName"];
        // All six keys are cast directly, so a missing breath or attack entry fails at the
        // unboxing cast.
        bool breath = (bool)table["breath"];
        bool attack = (bool)table["attack"];
        CmdTarget target = CreateCmdTarget(ctlName, cloneCtlName, this);
        if (attack == false)
        {
            UISprite spr = target.GetComponent<UISprite>();
            IAtlas.Sprite sprite = ((Component)spr.atlas).GetComponent<UIAtlas>().GetSprite(spriteName);
            target.Size = new Vector2(sprite.outer.width, sprite.outer.height);
        }
        else
        {
            // Attack runes use a fixed 70 by 63 size instead of the atlas sprite's outer rect.
            target.Size = new Vector2(70, 63);
        }

       
        // Only x and y come from the table; the clone keeps its own world z.
        pos.z = target.GetComponent<Transform>().position.z;
        target.GetComponent<Transform>().position = pos;

        if (attack)
        {
            // After placement, attack runes are nudged by +2 in x and -2 in y.
            Vector2 vec = new Vector2(target.Pos.x + 2, target.Pos.y - 2);
            target.Pos = vec;
        }

        SendMsg(target.name, UICtlMsg.SPM_SET_SPRITE, spriteName, 0);

    

        if (breath)
        {
            // The breath scale multiplies the size, so a 70 by 63 rune pulses toward (77, 69.3,
            // 1.1).
            UITweenUtil.TweenUIBreath(target, new TweenParam1<Vector3>(new Vector3(1.1f*target.Size.x, 1.1f * target.Size.y, 1.1f), 0.5f), -1);
        }
    }

    public void SetRelativeCmdTarget(string ctlName) {
        this.relativeCmdTargetName = ctlName;
        // Any check timer still running is stopped before a new one is started.
        if (timerId != -1) {
            TimerUtil.DeleteTimer(timerId);
            timerId = -1;
        }
        // The new timer calls CheckRelativeCmdTarget for the name just stored.
        timerId = TimerUtil.SetTimer(0, 1000, CheckRelativeCmdTarget, null);
    }

    private void CheckRelativeCmdTarget(object state) { 
        // A hidden overlay stops its own timer without cleaning up.
        if (Visibled == false) {
            if (timerId != -1) {
                TimerUtil.DeleteTimer(timerId);
                timerId = -1;
            }
            return;
        }
        if (string.IsNullOrEmpty(this.relativeCmdTargetName)) {
            return;
        }
        CmdTarget target = DlgMgr.GetCmdTarget(relativeCmdTargetName);

        // Input acceptance is reset before Cleanup when the followed control no longer exists or
        // is hidden.
        if (target == null  || !target.Visibled) {
            if (UICamera.acceptInputs != null) {
                UICamera.acceptInputs = null;
            }
            Cleanup();
        }
    }
}
