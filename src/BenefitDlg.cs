/*
 * Shows BenefitMgr's benefit tasks in a paged ListView, three rows per page. ListView calls
 * ShowBenefit for a page, which fills one of two alternating panels, clones BonusItem rows on
 * first use, and records each row's benefit index in indexDict. Clicking a completed row sends a
 * claim request. The registered hooks either redraw the current page or pass a changed total to
 * the list, and OnGetFinishBtnName finds a claimable row shown on the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.DesignPattern;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.Mgrs;
using U2D.Communication;
using U2D.ViewModel.Dlgs.UITween;
using U2D.Util;

public class BenefitDlg : Dialog
{
  /// <summary>
  /// Rows are spaced 105 apart downward from INIT_ITEM_POS, so rows 0, 1 and 2 sit at y 80, −25 and
  /// −130.
  /// </summary>
  const float ITEM_INTERVAL = 105f;
  const int NUM_PER_PAGE = 3;
  readonly static Vector2 INIT_ITEM_POS = new Vector2(0, 80);

  /// <summary>
  /// Benefit count seen by the last ShowBenefit; OnHook compares against it to choose between a
  /// redraw and a new total.
  /// </summary>
  private int totalNum = 0;

  private ListView listView;

  /// <summary>
  /// Maps a row name "BonusItem_i" to its absolute benefit index for the page shown; it is rebuilt
  /// on every ShowBenefit.
  /// </summary>
  private Dictionary<string, int> indexDict = new Dictionary<string, int>();

  public BenefitDlg(string name, CmdTarget parent) : base(name, parent)
  {
    //添加消息映射
    this.AddVoidMsg(UICtlMsg.BN_CLICKED, "ExitBtn", new UIMsgTransDelegate.VoidMsgFunc(this.OnExitBtn));
    this.AddMsg(UICtlMsg.BD_GET_FINISH_BTN_NAME, null, new UIMsgTransDelegate.MsgFunc(this.OnGetFinishBtnName));
    MessageDispatcher.RegisterHook(MessageCode.MSG_BENEFIT_LIST_CODE, OnHook);
    MessageDispatcher.RegisterHook(MessageCode.MSG_BENEFIF_CODE, OnHook);
    MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnHook);
  }

  public override void Dispose()
  {
    MessageDispatcher.UnregisterHook(MessageCode.MSG_BENEFIT_LIST_CODE, OnHook);
    MessageDispatcher.UnregisterHook(MessageCode.MSG_BENEFIF_CODE, OnHook);
    MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnHook);

    base.Dispose();
  }

  public override bool Create()
  {
    if (!base.Create()) return false;

    // Loaded here so OnItemBtn can play "get-item".
    AudioClipUtil.LoadAudioClip("get-item", UnityEngine.AudioType.WAV);
    //按钮添加图形动画
    UITweenUtil.AddButtonTween(GetCmdTarget("ExitBtn"));
    //引导
    Singleton<GuideMgr>.Instance.CSWhenClickFuliBtn();

    listView = GetCmdTarget("Panel").GetComponent<ListView>();
    listView.onShowGoods = ShowBenefit;
    listView.ShowNumInPage = NUM_PER_PAGE;
    // Set the callback and page size before Reset, which sizes the list from the current benefit
    // count.
    listView.Reset(Singleton<BenefitMgr>.Instance.Count);

    return true;
  }

  private void OnExitBtn(object param, object paramEx)
  {
    this.Cleanup();
  }

  /// <summary>
  /// The first path segment is the row name. An unfinished task only shows a prompt. Otherwise it
  /// sends the claim request by benefit name, and the row is updated later through the hooks.
  /// </summary>
  private void OnItemBtn(object param, object paramEx)
  {
    string itemName = param.ToString();
    string name = itemName.Substring(0, itemName.IndexOf("/"));

    BenefitMgr.Benefit benefit = Singleton<BenefitMgr>.Instance.GetBenefit(indexDict[name]);
    if (benefit.num < benefit.maxNum)
    {
      GlobalFunction.Prompt("任务尚未完成，无法领取");
      return;
    }

    //引导
    Singleton<GuideMgr>.Instance.CSWhenClickBonusItemBtn(string.Format("Panel/{0}/{1}", listView.CurPage, name));
    //请求领取奖励
    Singleton<CommunicateMgr>.Instance.SendMessage(MessageCode.CMD_DO_BENEFIT_TASK_CODE, benefit.name);
    AudioClipUtil.PlaySound("get-item");
  }

  private void ShowBenefit(int curPage)
  {
    totalNum = Singleton<BenefitMgr>.Instance.Count;
    int index;

    // Pages alternate between two panels by parity, so page 3 draws into Panel/1.
    CmdTarget panel = GetCmdTarget(string.Format("Panel/{0}", curPage % 2));
    indexDict.Clear();
    int i = 0;
    for (i = 0; i < NUM_PER_PAGE; ++i)
    {
      // The absolute index is page × 3 + row, so page 2, row 1 is benefit 7.
      index = curPage * NUM_PER_PAGE + i;
      // A last page can be partial, and the break leaves i at the first unfilled row for the
      // hiding loop: with 7 benefits, page 2 fills row 0 (index 6) and hides rows 1 and 2.
      if (index >= Singleton<BenefitMgr>.Instance.Count)
      {
        break;
      }
      CreateBenefit(panel, i, Singleton<BenefitMgr>.Instance.GetBenefit(index));
      indexDict["BonusItem_" + i] = index;
    }
    string tempName;
    for (; i < NUM_PER_PAGE; ++i)//隐藏多余的货物面板
    {
      tempName = "BonusItem_" + i;
      CmdTarget cmdTarget = panel.GetCmdTarget(tempName);
      if (cmdTarget != null)
      {
        cmdTarget.Visibled = false;
      }
    }
  }

  /// <summary>
  /// Clones the row and wires its handlers only the first time that row name is missing under the
  /// panel. Every call then resets the highlight, icon, texts, completion sprites and position, and
  /// makes the row visible.
  /// </summary>
  private void CreateBenefit(CmdTarget parentNode, int index, BenefitMgr.Benefit benefit)
  {
    string nodeName = "BonusItem_" + index;
    CmdTarget bonusItem = parentNode.GetCmdTarget(nodeName);
    if (null == bonusItem)
    {
      //克隆BonusItem并设置其名字
      bonusItem = CreateCmdTarget("BonusItem", parentNode);
      bonusItem.name = nodeName;

      CmdTarget itemBtn = bonusItem.GetCmdTarget("ItemBtn");
      itemBtn.AddComponent<ListViewContent>().listView = listView;

      parentNode.AddVoidMsg(UICtlMsg.BN_CLICKED, nodeName + "/ItemBtn", new UIMsgTransDelegate.VoidMsgFunc(OnItemBtn));
      // Pressing the button shows the Select highlight and hovering out hides it; each refresh
      // also hides it again.
      parentNode.AddVoidMsg(UICtlMsg.BN_PRESS_DOWN, nodeName + "/ItemBtn", (param, paramEx) =>
      {
        bonusItem.SendMsg("Select ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
      });
      parentNode.AddVoidMsg(UICtlMsg.CN_HOVER_OUT, nodeName + "/ItemBtn", (param, paramEx) =>
      {
        bonusItem.SendMsg("Select ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
      });

    }
    bonusItem.SendMsg("Select ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
    bonusItem.SendMsg("Portrail ( Sprite )", UICtlMsg.SPM_SET_SPRITE, "link_" + Singleton<BenefitMgr>.Instance.QueryIcon(benefit.type));
    bonusItem.SendMsg("Desc", UICtlMsg.CM_SET_TEXT, Singleton<BenefitMgr>.Instance.QueryDesc(benefit.name));
    bonusItem.SendMsg("FinishRate", UICtlMsg.CM_SET_TEXT, string.Format("完成度：[a7ff99]{0}/{1}[-]", benefit.num, benefit.maxNum));
    bonusItem.SendMsg("ItemBtn", UICtlMsg.BM_SET_NORMAL_IMG, benefit.num >= benefit.maxNum ? "link_uncomplete" : "ibtn_ItemBtn_idle");
    // Complete1 shows only when num equals maxNum exactly, and Complete2 only when num is below
    // it.
    bonusItem.SendMsg("Complete1 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, benefit.num == benefit.maxNum);
    bonusItem.SendMsg("Complete2 ( Sprite )", UICtlMsg.CM_SET_VISIBLED, benefit.num < benefit.maxNum);

    bonusItem.Pos = new Vector2(INIT_ITEM_POS.x, INIT_ITEM_POS.y - index * ITEM_INTERVAL);
    bonusItem.Visibled = true;
  }

  /// <summary>
  /// Ignored until the dialog is initialised. With an unchanged count the current page is redrawn
  /// in place; otherwise the list receives the new total.
  /// </summary>
  private void OnHook(int msgNo)
  {
    if (!this.IsInit)
    {
      return;
    }
    if (totalNum == Singleton<BenefitMgr>.Instance.Count)
    {
      listView.RefreshShows();
    }
    else
    {
      listView.PreobTotalNum = Singleton<BenefitMgr>.Instance.Count;
    }
  }

  /// <summary>
  /// Checks the rows in order 0 to 2, skips rows not in indexDict, and returns the path
  /// "Panel/{CurPage}/BonusItem_i" of the first one whose benefit IsFinish; it returns null if none
  /// is found.
  /// </summary>
  public CtlMsgObject OnGetFinishBtnName(object param, object paramEx)//用于查找特定名字BonusItem的“领取奖励按钮”在派发的消息里
  {
    //查找显示的BonusItem_x里的奖励是否有可领的
    string key;
    BenefitMgr.Benefit benefit;
    int benefitIndex;
    for (int i = 0; i < NUM_PER_PAGE; ++i)
    {
      key = string.Format("BonusItem_{0}", i);
      if (!indexDict.TryGetValue(key, out benefitIndex))
      {
        continue;
      }
      benefit = Singleton<BenefitMgr>.Instance.GetBenefit(benefitIndex);
      if (benefit != null && benefit.IsFinish)
      {
        return CtlMsgObject.Create(string.Format("Panel/{0}/{1}", listView.CurPage, key));
      }
    }
    return null;
  }
}
