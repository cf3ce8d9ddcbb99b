/*
 * Shows up to six opponents, each with portrait, level, name and a win mark, next to the player's
 * own fight score and a fixed refresh cost, and lets the player pick one opponent and challenge
 * it. Opponent data comes from FightScoreCombatMgr. SetAllEnemyInfos fills slots 0 to 5 and
 * records each slot's gid in IndexToGidDict, and SetChooseFlag and OnQieCuoBtn read that gid to
 * look the opponent up again. chooseIndex holds the selected slot, with -1 meaning none, and
 * Cleanup resets both. The two hooks registered in the constructor redraw the dialog while it is
 * visible, and Dispose unregisters them.
 */
using U2D.Communication;
using U2D.DesignPattern;
using U2D.Util;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.ViewModel.Dlgs.UITween;
using System.Collections.Generic;
using UnityEngine;

public class FightScoreCombatDlg : Dialog
{
    /// <summary>
    /// Taken in Create; its UIAtlas component is applied to every slot's portrait sprite, so Create
    /// must run before SetEachEnemyInfo.
    /// </summary>
    private GameObject imgs;

    // 六个 index 对应不同的 enemy 的 gid
    private Dictionary<int, string> IndexToGidDict;

    //当前选中的玩家的index
    private int chooseIndex = -1;

    /// <summary>
    /// Each registered button path ends with the slot digit, which OnPlayerBtn parses back into the
    /// slot index.
    /// </summary>
    public FightScoreCombatDlg(string name, CmdTarget parent) : base(name, parent)
    {
        AddMsg(UICtlMsg.BN_CLICKED, "QieCuoBtn", new UIMsgTransDelegate.MsgFunc(OnQieCuoBtn));
        AddMsg(UICtlMsg.BN_CLICKED, "RefreshBtn", new UIMsgTransDelegate.MsgFunc(OnRefreshBtn));
        AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", new UIMsgTransDelegate.MsgFunc(OnCloseBtn));

        // Six slots, the same bound that SetAllEnemyInfos, SetEachEnemyInfo and OnPlayerBtn use.
        for (int i = 0; i < 6; i ++)
        {
            AddMsg(UICtlMsg.BN_CLICKED, string.Format("PlayerInfo{0}/PlayerBtn{1}", i, i), new UIMsgTransDelegate.MsgFunc(OnPlayerBtn));
        }

        // These message numbers trigger a redraw of the opponent and player info; both handlers
        // ignore them while the dialog is hidden.
        MessageDispatcher.RegisterHook(10284, OnHookRefreshEnemy);
        MessageDispatcher.RegisterHook(10166, OnHookRefreshPlayer);
    }

    public override void Dispose()
    {
        // The same delegates are unregistered before base disposal, so the dispatcher stops
        // calling into this dialog.
        MessageDispatcher.UnregisterHook(10284, OnHookRefreshEnemy);
        MessageDispatcher.UnregisterHook(10166, OnHookRefreshPlayer);

        base.Dispose();
    }

    public override bool Create()
    {
        if (!base.Create())
            return false;

        // 音效
        AudioClipUtil.AddUISound("FightScoreCombatDlg", "QieCuoBtn", "button_click");
        AudioClipUtil.AddUISound("FightScoreCombatDlg", "RefreshBtn", "button_click");
        AudioClipUtil.AddUISound("FightScoreCombatDlg", "CloseBtn", "button_click");
        UITweenUtil.AddButtonTween(GetCmdTarget("QieCuoBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("RefreshBtn"));
        UITweenUtil.AddButtonTween(GetCmdTarget("CloseBtn"));

        // 立绘
        imgs = Singleton<ProjectObjectMgr>.Instance.Take("PortraitAtlas");

        // Created before SetDlgInfo, because SetAllEnemyInfos clears and fills it.
        IndexToGidDict = new Dictionary<int, string>();

        GlobalFunction.CreateCommonCoverImg(this);

        // 设置信息
        SetDlgInfo();

        return true;
    }

    public override void Cleanup(CtlContext ctx)
    {
        // The null check covers Cleanup running before Create has built the dictionary.
        if (IndexToGidDict != null)
            IndexToGidDict.Clear();

        // Resets to no selection, so a later SetChooseFlag does not look for a mark on a stale
        // slot.
        chooseIndex = -1;

        base.Cleanup(ctx);
    }

    public void SetDlgInfo()
    {
        // 设置角色信息
        SetPlayerInfo();

        // 设置敌人信息
        SetAllEnemyInfos();
    }

    // 设置敌人信息
    public void SetAllEnemyInfos()
    {
        List<FightScoreEnemyInfo> enemyList = FightScoreCombatMgr.Instance.GetEnemyList();

        // With no opponents the method returns before clearing, so the slots and the dictionary
        // keep their previous contents.
        if (enemyList == null || enemyList.Count <= 0)
            return;

        // Cleared before refilling, so a shorter list leaves no stale slot-to-gid entries; with
        // four opponents, slots 0 to 3 are filled, and the second loop continues from i = 4 and
        // hides slots 4 and 5.
        IndexToGidDict.Clear();

        int i = 0;
        for (i = 0; i < Mathf.Min(6, enemyList.Count); i ++)
        {
            FightScoreEnemyInfo enemyInfo = enemyList[i];
            SetEachEnemyInfo(i, enemyInfo);
        }

        // 剩下没对手的隐藏起来
        for (; i < 6; i ++)
        {
            SendMsg("PlayerInfo" + i, UICtlMsg.CM_SET_VISIBLED, false);
        }
    }

    // 设置玩家自己的信息
    public void SetPlayerInfo()
    {
        // 设置玩家的信息
        SgmrzPlayer player = MeMgr.Instance.GetMe();

        // Shows the current player's fight score, read from its attributes.
        SendMsg("FightScore", UICtlMsg.CM_SET_TEXT, player.GetFAttrib().FightScore.ToString());

        // 刷新消耗
        SendMsg("CostCash", UICtlMsg.CM_SET_TEXT, "200");
    }

    // 设置每个敌人的信息
    public void SetEachEnemyInfo(int index, FightScoreEnemyInfo info)
    {
        // An out-of-range index or a missing slot returns before the gid is recorded, so that slot
        // cannot be selected or challenged.
        if (index < 0 || index >= 6)
            return;

        CmdTarget cmdTarget = GetCmdTarget("PlayerInfo" + index);
        if (cmdTarget == null)
            return;
        
        // Made visible again because an earlier refresh with fewer opponents may have hidden this
        // slot.
        cmdTarget.Visibled = true;

        // 立绘
        SendMsg(string.Format("PlayerInfo{0}/PlayerImg ( Sprite )", index), UICtlMsg.STM_SET_UIATLAS, imgs.GetComponent<UIAtlas>());
        SendMsg(string.Format("PlayerInfo{0}/PlayerImg ( Sprite )", index), UICtlMsg.SPM_SET_SPRITE, Singleton<GeneralMgr>.Instance.ChangePlayerIconName(info.Icon));

        // 设置LV
        SendMsg(string.Format("PlayerInfo{0}/Level", index), UICtlMsg.CM_SET_TEXT, info.Level.ToString());

        // 设置玩家名称
        SendMsg(string.Format("PlayerInfo{0}/Name", index), UICtlMsg.CM_SET_TEXT, info.name);

        // 如果是挑战成功的玩家，显示“胜利”，不是胜利玩家显示“重置”
        if (info.WinFlag)
        {
            // The win mark is created only once per slot and reused; a later refresh for an
            // opponent who has not won disposes it.
            if (cmdTarget.GetCmdTarget("WinFlag ( Sprite )") == null)
            {
                CmdTarget childCmdTarget = CreateCmdTarget("WinFlag ( Sprite )", cmdTarget);
                // Placed 30 units below the slot's centre and sized to the sprite's native pixels.
                childCmdTarget.Pos = new Vector2(0f, -30f);
                childCmdTarget.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
        else
        {
            if (cmdTarget.GetCmdTarget("WinFlag ( Sprite )") != null)
                cmdTarget.GetCmdTarget("WinFlag ( Sprite )").Dispose();
        }

        // 记录 index 与 gid 的关系
        IndexToGidDict[index] = info.Gid;
    }

    // 选中玩家，显示选中特效
    public CtlMsgObject OnPlayerBtn(object param, object paramEx)
    {
        // param is the clicked button's name, and its last character is the slot: "PlayerBtn3"
        // gives 3; a single digit is enough for six slots.
        string name = param.ToString();

        int index = -1;
        if (!int.TryParse(name.Substring(name.Length - 1, 1), out index))
            return null;

        if (index < 0 || index >= 6)
            return null;

        SetChooseFlag(index);

        return null;
    }

    // 设置选中标记
    private void SetChooseFlag(int index)
    {
        // The previous slot's mark is removed first, so at most one slot shows it.
        if (chooseIndex != -1)
        {
            // 移除前一个选中特效
            CmdTarget cmdTarget = GetCmdTarget("PlayerInfo" + chooseIndex);
            if (cmdTarget.GetCmdTarget("ChooseFlag ( Sprite )") != null)
                cmdTarget.GetCmdTarget("ChooseFlag ( Sprite )").Dispose();
        }

        // 添加这一次的选中特效
        chooseIndex = index;
        // Only a slot with a recorded gid gets a mark, so passing -1 just removes the old mark and
        // leaves nothing selected.
        if (IndexToGidDict.ContainsKey(chooseIndex))
        {
            CmdTarget cmdTarget = GetCmdTarget("PlayerInfo" + chooseIndex);
            if (cmdTarget.GetCmdTarget("ChooseFlag ( Sprite )") == null)
            {
                CmdTarget childCmdTarget = CreateCmdTarget("ChooseFlag ( Sprite )", cmdTarget);
                childCmdTarget.Pos = new Vector2(0f, 10f);
                childCmdTarget.GetComponent<UISprite>().MakePixelPerfect();
            }

            // Looks the opponent up again by gid; the challenge button is greyed when that
            // opponent's WinFlag is set.
            string gid = IndexToGidDict[chooseIndex];
            FightScoreEnemyInfo info = FightScoreCombatMgr.Instance.GetFightScoreEnemyInfoByGid(gid);

            if (info == null)
                return;

            if (info.WinFlag)
                SendMsg("QieCuoBtn", UICtlMsg.BM_SET_GRAY, true);
            else
                SendMsg("QieCuoBtn", UICtlMsg.BM_SET_GRAY, false);
        }
    }

    // 切磋，我已经选择，且对方没赢
    public CtlMsgObject OnQieCuoBtn(object param, object paramEx)
    {
        // With no selection, chooseIndex is -1, which has no entry, so the click does nothing.
        if (!IndexToGidDict.ContainsKey(chooseIndex))
            return null;

        string gid = IndexToGidDict[chooseIndex];
        FightScoreEnemyInfo info = FightScoreCombatMgr.Instance.GetFightScoreEnemyInfoByGid(gid);
        if (info == null)
            return null;

        // A beaten opponent, or one the manager refuses, is not challenged.
        if (info.WinFlag)
            return null;

        if (!FightScoreCombatMgr.Instance.CanEnterFightScoreCombat(gid))
            return null;

        // The dialog's name is recorded before the challenge is sent.
        CombatRoomMgr.Instance.SetDlgNameBeforeCombat(name);
        FightScoreCombatMgr.Instance.ChallengeEnemy(gid);

        // Removes the selection mark and sets chooseIndex back to -1 after the challenge.
        SetChooseFlag(-1);

        return null;
    }

    // 刷新
    public CtlMsgObject OnRefreshBtn(object param, object paramEx)
    {
        // This only asks the manager for new opponents; the slots are redrawn when the refresh
        // hook fires.
        FightScoreCombatMgr.Instance.RefreshEnemy();

        return null;
    }

    // 关闭界面
    private CtlMsgObject OnCloseBtn(object param, object paramEx)
    {
        base.Cleanup();
        return null;
    }

    // 刷新对手信息
    public void OnHookRefreshEnemy(int msgNo)
    {
        // Redraw is skipped while hidden; Create calls SetDlgInfo, which reads the manager's
        // current data.
        if (!Visibled)
            return;

        SetAllEnemyInfos();
    }

    // 刷新自身信息
    public void OnHookRefreshPlayer(int msgNo)
    {
        if (!Visibled)
            return;

        SetPlayerInfo();
    }
}
