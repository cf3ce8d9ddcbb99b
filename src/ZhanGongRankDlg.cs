/*
 * Shows a ranking dialog: the player's own rank, the update-time text, and four description
 * sections stacked vertically from ShadowCombatMgr data. Create sets up the close button tween,
 * fills in the text, adds a common cover image and stops the scroll bar from resizing its
 * foreground.
 */
using System.Collections.Generic;
using System.Diagnostics;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using UnityEngine;
using Context = U2D.ViewModel.Dlgs.Ctrls.Context;

public class ZhanGongRankDlg : Dialog
{
    public ZhanGongRankDlg(string name, CmdTarget parent)
        : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "Close", OnCloseBtn);

    }


    /// <summary>
    /// These are the top Y of the first section and the gap between sections used by ShowRankInfo.
    /// </summary>
    private static float RANK_INFO_TOP = 80f;
    private static float RANK_INFO_INTEVAL = 20f;
    


    #region 创建与释放

    public override bool Create()
    {
        if (!base.Create())
        {
            return false;
        }
        AddBtnTween();
        ShowTips();
        GlobalFunction.CreateCommonCoverImg(this);
        
        UIScrollBar scrollBar = GetCmdTarget("Scroll Bar").GetComponent<UIScrollBar>();
        scrollBar.dontChangeForegroundSize = true;
        return true;
    }

    private void AddBtnTween()
    {
        UITweenUtil.AddButtonTween(GetCmdTarget("Close"));
    }

    public override void Cleanup(Context.CtlContext ctx)
    {
        base.Cleanup(ctx);
    }
    #endregion

    #region 显示UI
    private void ShowTips()
    {
        ShowRankInfo();

        //当前这周的排名信息
        int myRank = ShadowCombatMgr.Instance.GetMyRank();
        // Ranks outside 1 to 100 show 100+: 0 or 150 show 100+, while 57 shows 57.
        if (myRank <= 0 || myRank > 100)
        {
            SendMsg("MyRank", UICtlMsg.CM_SET_TEXT, "100+", 0);
        }
        else
        {
            SendMsg("MyRank", UICtlMsg.CM_SET_TEXT, myRank.ToString(), 0);
        }

        //更新时间信息
        string time = ShadowCombatMgr.Instance.GetUpdateTimeDesc();
        SendMsg("RefreshTime", UICtlMsg.CM_SET_TEXT, time, 0);
    }

    private void ShowRankInfo()
    {
        // Places Desc, Time, Bonus and Rank from top to bottom. Each section sits at currentY,
        // then currentY drops by its measured height plus 20; a 40-tall Desc puts Time at
        // 80-40-20=20. Rank is placed last, so its height is never measured.
        float currentY = RANK_INFO_TOP;
        // The dictionary indexer throws KeyNotFoundException if any of desc, time, bonusLevel,
        // bonusDesc, rankIndex, rankName or rankZhangGong is missing.
        Dictionary<string, string> allTips = ShadowCombatMgr.Instance.GetRankDesc();
        CmdTarget cmdTarget = GetCmdTarget("Panel/Desc");
        cmdTarget.Pos = new Vector2(0, currentY);
        cmdTarget.GetCmdTarget<Label>("DescLabel").Text = allTips["desc"];

        // Height is measured after the label text is set, so the bounds reflect the new text.
        currentY -= NGUIMath.CalculateRelativeWidgetBounds(cmdTarget.transform, cmdTarget.transform).size.y;
        currentY -= RANK_INFO_INTEVAL;

        cmdTarget = GetCmdTarget("Panel/Time");
        cmdTarget.Pos = new Vector2(0, currentY); ;
        cmdTarget.GetCmdTarget<Label>("TimeLabel").Text = allTips["time"];
        currentY -= NGUIMath.CalculateRelativeWidgetBounds(cmdTarget.transform, cmdTarget.transform).size.y;
        currentY -= RANK_INFO_INTEVAL;



        cmdTarget = GetCmdTarget("Panel/Bonus");
        cmdTarget.Pos = new Vector2(0, currentY); ;
        cmdTarget.GetCmdTarget<Label>("BonusRankLabel").Text = allTips["bonusLevel"];
        cmdTarget.GetCmdTarget<Label>("BonusLabel").Text = allTips["bonusDesc"];
        currentY -= NGUIMath.CalculateRelativeWidgetBounds(cmdTarget.transform, cmdTarget.transform).size.y;
        currentY -= RANK_INFO_INTEVAL;

        cmdTarget = GetCmdTarget("Panel/Rank");
        cmdTarget.Pos = new Vector2(0, currentY); ;
        cmdTarget.GetCmdTarget<Label>("RankLabel").Text = allTips["rankIndex"];
        cmdTarget.GetCmdTarget<Label>("NameLabel").Text = allTips["rankName"];
        cmdTarget.GetCmdTarget<Label>("ZhangGongLabel").Text = allTips["rankZhangGong"];
    }

    #endregion

    #region 本地消息处理
    public CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        // Closing goes through Cleanup with no extra state to reset.
        Cleanup();
        return null;
    }

    #endregion


}
