/*
 * Shows a dialog with two tabs, picked through the group box, and each tab fills the same four
 * item slots from cashItemList or conItemList. RefreshDlg redraws the slots for the current
 * selectType, records which class id sits in each slot in ctlNameToClassId, and then re-selects a
 * slot through OnObjectClick, which calls UpdateDesc. OnUseBtn asks MeMgr to use the selected item
 * and stores the current attribute in oldValue. OnHookPlayerInfo then animates the attribute label
 * from oldValue up to the new value. Create must run before any refresh, because it builds the
 * item lists, the atlas reference and the slot map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.UITween;
using U2D.Mgrs;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using U2D.DesignPattern;
using U2D.Communication;

public class AddConDlg : Dialog
{
  /// <summary>
  /// CASHTYPE and CONTYPE are the values selectType is compared against; the group box check value
  /// parsed in OnSelectType must match one of them, or RefreshDlg draws nothing.
  /// </summary>
  private const int CASHTYPE = 1;
  private const int CONTYPE = 2;
  /// <summary>
  /// Zero-based slot index from 0 to 3, where slot i lives under the node named i+1; -1 means no
  /// slot is selected yet.
  /// </summary>
  private int curSelectIndex = -1;
  /// <summary>
  /// Stays 0 until a tab is chosen, and while it is 0, RefreshDlg returns at once and UpdateDesc
  /// does nothing.
  /// </summary>
  private int selectType = 0;
  
  /// <summary>
  /// Attribute value read right after a use request; OnHookPlayerInfo animates only when the new
  /// value is greater than this, and Cleanup resets it to 0.
  /// </summary>
  private int oldValue = 0;

  public AddConDlg(string name, CmdTarget parent) : base(name, parent)
  {
    this.AddMsg(UICtlMsg.BN_CLICKED, "UseBtn", new UIMsgTransDelegate.MsgFunc(this.OnUseBtn));
    this.AddMsg(UICtlMsg.GBN_CHECKED, "groupBox", new UIMsgTransDelegate.MsgFunc(this.OnSelectType));
    this.AddMsg(UICtlMsg.BN_CLICKED, "CloseBtn", new UIMsgTransDelegate.MsgFunc(this.OnCloseBtn));

    // Both item-change codes go to the same handler, because either can change the counts shown in
    // the slots.
    MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_ITEM_INFO_CODE, OnHookRemoveItem);
    MessageDispatcher.RegisterHook(MessageCode.MSG_REMOVE_ITEM_LIST_CODE, OnHookRemoveItem);
    MessageDispatcher.RegisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnHookPlayerInfo);
  }

  /// <summary>
  /// Unregisters exactly the three hooks added in the constructor, so the dispatcher stops calling
  /// this dialog's handlers.
  /// </summary>
  public override void Dispose()
  {
    MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_ITEM_INFO_CODE, OnHookRemoveItem);
    MessageDispatcher.UnregisterHook(MessageCode.MSG_REMOVE_ITEM_LIST_CODE, OnHookRemoveItem);
    MessageDispatcher.UnregisterHook(MessageCode.MSG_UPDATE_PLAYER_INFO_CODE, OnHookPlayerInfo);

    base.Dispose();
  }
  private List<int> cashItemList;//粮草话费品
  private List<int> conItemList;//体力恢复品
  /// <summary>
  /// Stamina restored per item id, holding entries only for the conItemList ids; it is looked up
  /// only when selectType is CONTYPE.
  /// </summary>
  private Dictionary<int, int> classIdToAddConDict;
  /// <summary>
  /// Fails if any slot node "1" to "4" is missing. For each slot it clones ShowInfo under the slot
  /// and routes the slot's ItemBtn click to OnObjectClick, passing the control path.
  /// </summary>
  public override bool Create()
  {
    if (!base.Create()) return false;

    AddBtnTweenAndAudio();

    for (int i = 1; i <= 4; ++i)
    {
      CmdTarget parentNode = GetCmdTarget(string.Format("{0}", i));
      if (null == parentNode) return false;

      CmdTarget showInfo = CreateCmdTarget("ShowInfo", (CmdTarget)parentNode);
      if (null == showInfo) return false;

      // The path string passed here is the one OnObjectClick reads its leading slot number from.
      AddVoidMsg(UICtlMsg.BN_CLICKED, string.Format("{0}/ShowInfo/ItemBtn", i), new UIMsgTransDelegate.VoidMsgFunc(OnObjectClick));
    }
    
    InitItemsData();

    itemImgs = Singleton<ProjectObjectMgr>.Instance.Take("itemAtlas");
    // RefreshDlg fills this map and UpdateDesc and OnUseBtn read it, so it has to exist before any
    // refresh.
    this.ctlNameToClassId = new Dictionary<int, int>();
    GlobalFunction.CreateCommonCoverImg(this);

    return true;
  }

  /// <summary>
  /// Each list has exactly four entries, matching the four slots RefreshDlg indexes, and the list
  /// order sets the slot order.
  /// </summary>
  private void InitItemsData()
  {
    cashItemList = new List<int>(4);
    cashItemList.Add(5029);//5029~5031: 粮草的补充包
    cashItemList.Add(5030);
    cashItemList.Add(5031);
    cashItemList.Add(5073);//5073 话费

    conItemList = new List<int>(4);
    conItemList.Add(5009);//5009~5011：体力恢复干粮
    conItemList.Add(5010);
    conItemList.Add(5011);
    conItemList.Add(5072);//5072 凤梨酥

    classIdToAddConDict = new Dictionary<int, int>();
    classIdToAddConDict.Add(5009, 12);
    classIdToAddConDict.Add(5010, 36);
    classIdToAddConDict.Add(5011, 60);
    classIdToAddConDict.Add(5072, 96);
  }

  private void AddBtnTweenAndAudio()
  {
    CmdTarget useBtn = GetCmdTarget("UseBtn");
    UITweenUtil.AddButtonTween(useBtn);
    U2D.Util.AudioClipUtil.AddUISound(useBtn, "button_click");
  }

  /// <summary>
  /// Clearing the selection makes the next refresh fall back to slot 1.
  /// </summary>
  public override void Cleanup(CtlContext ctx)
  {
    this.oldValue = 0;
    this.curSelectIndex = -1;

    base.Cleanup(ctx);
  }

  private void RefreshDlg()
  {
    List<int> curClassIdList = null;
    if (this.selectType == CASHTYPE)
    {
      curClassIdList = cashItemList;
    }
    else if (this.selectType == CONTYPE)
    {
      curClassIdList = conItemList;
    }
    else
    {
      return;
    }

    // The loop is fixed at four, so both item lists must hold at least four ids.
    for (int index = 0; index < 4; ++index)
    {
      CmdTarget parentNode = GetCmdTarget((index + 1).ToString());
      int classId = curClassIdList[index];
      ItemData itemData = Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId);
      parentNode.SendMsg("ShowInfo/ItemBtn", UICtlMsg.IBM_SET_UIATLAS, itemImgs.GetComponent<UIAtlas>(), 0);
      parentNode.SendMsg("ShowInfo/ItemBtn", UICtlMsg.BM_SET_NORMAL_IMG, itemData.Icon, 1);
      parentNode.SendMsg("ShowInfo/ItemBtn", UICtlMsg.IBM_SET_SCALE, 0.8f, 0.8f);

      int amount = Singleton<ItemMgr>.Instance.GetItemAmount(classId);
      // Counts over 99 are capped in the text and marked with the AddImg sprite, so 150 shows "99"
      // with the plus sprite, while 42 shows "42" with no sprite.
      if (amount > 99)
      {
        parentNode.SendMsg("ShowInfo/Num/Num", UICtlMsg.CM_SET_TEXT, "99");
        parentNode.SendMsg("ShowInfo/Num/AddImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
      }
      else
      {
        parentNode.SendMsg("ShowInfo/Num/Num", UICtlMsg.CM_SET_TEXT, amount.ToString());
        parentNode.SendMsg("ShowInfo/Num/AddImg ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
      }

      if (this.selectType == CASHTYPE)
      {
        // Cash slots take their amount from the item data's Value; stamina slots take theirs from
        // classIdToAddConDict.
        parentNode.SendMsg("ShowInfo/SubDesc", UICtlMsg.CM_SET_TEXT, string.Format("粮草 +{0}", itemData.Value));
      }
      else if (this.selectType == CONTYPE)
      {
        parentNode.SendMsg("ShowInfo/SubDesc", UICtlMsg.CM_SET_TEXT, string.Format("体力 +{0}", this.classIdToAddConDict[classId]));
      }
      // The redraw re-applies the selection flag, so the highlighted slot survives a tab change or
      // a hook refresh.
      if (this.curSelectIndex == index)
      {
        parentNode.SendMsg("ShowInfo/SelectFlag ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
      }
      else
      {
        parentNode.SendMsg("ShowInfo/SelectFlag ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
      }

      // Keyed by slot index from 0 to 3, despite the field's name.
      this.ctlNameToClassId[index] = classId;
    }

    SgmrzPlayer player = Singleton<MeMgr>.Instance.GetMe();
    if (this.selectType == CASHTYPE)
    {
      SendMsg("Attrib", UICtlMsg.CM_SET_TEXT, "粮草");
      SendMsg("AttribNum", UICtlMsg.CM_SET_TEXT, player.GetFEconomy().Cash.ToString());
    }
    else if (this.selectType == CONTYPE)
    {
      SendMsg("Attrib", UICtlMsg.CM_SET_TEXT, "体力");
      string txt = string.Format("{0}/{1}", player.GetFCon().Con, player.GetFCon().getMaxCon());
      SendMsg("AttribNum", UICtlMsg.CM_SET_TEXT, txt);
    }

    // After every redraw the current slot is clicked again so the description matches; with no
    // selection, slot 1 is chosen, which sets curSelectIndex to 0.
    if (curSelectIndex == -1)
    {
      OnObjectClick("1/ShowInfo/ItemBtn", null);
    }
    else
    {
      OnObjectClick(string.Format("{0}/ShowInfo/ItemBtn", curSelectIndex + 1), null);
    }
  }

  /// <summary>
  /// Reads the text before the first '/' as a one-based slot, so "3/ShowInfo/ItemBtn" gives index
  /// 2. It hides the old slot's flag and shows the new one, and refreshes the description even when
  /// the same slot is clicked again.
  /// </summary>
  public void OnObjectClick(object param, object paramEx)
  {
    string clickBtnName = param.ToString();
    string name = clickBtnName.Substring(0, clickBtnName.IndexOf("/"));
    int index = int.Parse(name);
    index--;
    if (index != this.curSelectIndex)
    {
      if (this.curSelectIndex != -1)
      {
        CmdTarget parentNode = GetCmdTarget((curSelectIndex + 1).ToString());
        parentNode.SendMsg("ShowInfo/SelectFlag ( Sprite )", UICtlMsg.CM_SET_VISIBLED, false);
      }
      this.curSelectIndex = index;
      CmdTarget showObjParentNode = GetCmdTarget((curSelectIndex + 1).ToString());
      showObjParentNode.SendMsg("ShowInfo/SelectFlag ( Sprite )", UICtlMsg.CM_SET_VISIBLED, true);
    }

    UpdateDesc();
  }

  /// <summary>
  /// For stamina items the shown recovery is min(max − current, item amount): at 80/100 with a
  /// 60-point item it shows 20. Cash items show only the item description. Both set the sprite
  /// "link_" + classId.
  /// </summary>
  private void UpdateDesc()
  {
    if (this.selectType == CONTYPE)
    {
      SgmrzPlayer player = Singleton<MeMgr>.Instance.GetMe();
      int waitRecCon = player.GetFCon().getMaxCon() - player.GetFCon().Con;
      int classId = this.ctlNameToClassId[curSelectIndex];
      int actualRecCon = Math.Min(waitRecCon, classIdToAddConDict[classId]);
      string desc = Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId).Desc;
      desc = string.Format("{0}（本次实际恢复体力[FF0000]{1}[-]点）", desc, actualRecCon);
      this.SendMsg("Desc", UICtlMsg.CM_SET_TEXT, desc);
      SendMsg("ItemImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, string.Format("link_{0}", classId), 1);
    }
    else if (this.selectType == CASHTYPE)
    {
      int classId = this.ctlNameToClassId[curSelectIndex];
      string desc = Singleton<U2D.Mgrs.LoadObjectMgr>.Instance.GetObjectData<ItemData>(classId).Desc;
      this.SendMsg("Desc", UICtlMsg.CM_SET_TEXT, desc);
      SendMsg("ItemImg ( Sprite )", UICtlMsg.SPM_SET_SPRITE, string.Format("link_{0}", classId), 1);
    }
  }
  
  /// <summary>
  /// Does nothing unless a slot from 0 to 3 is selected.
  /// </summary>
  private CtlMsgObject OnUseBtn(object param, object paramEx)
  {
    if (this.curSelectIndex < 0 || this.curSelectIndex >= 4)
    {
      return null;
    }
    int classId = this.ctlNameToClassId[curSelectIndex];
    if (this.selectType == CONTYPE)
    {
      // Maps the stamina item id to a level: 5010 gives 2, 5011 gives 3, 5072 gives 4, and any
      // other id keeps 1.
      int danLevel = 1;
      if (classId == 5010)
	{
		danLevel = 2;
	}
	else if (classId == 5011)
	{
		danLevel = 3;
	}
	else if (classId == 5072)
	{
		danLevel = 4;
	}
      Singleton<MeMgr>.Instance.TryToAddCon(danLevel);
      // Records the value as it is right after the request call, which gives OnHookPlayerInfo its
      // starting point for the count-up.
      oldValue = Singleton<MeMgr>.Instance.GetMe().GetFCon().Con;
    }
    else if (this.selectType == CASHTYPE)
    {
      Singleton<MeMgr>.Instance.TryToAddCash(classId);
      oldValue = Singleton<MeMgr>.Instance.GetMe().GetFEconomy().Cash;
    }
    return null;
  }

  /// <summary>
  /// Checks the matching group box entry and turns off the number tween on AttribNum before
  /// RefreshDlg writes the new attribute text.
  /// </summary>
  public void ChangeSelectType(int type)
  {
    this.selectType = type;
    SendMsg("groupBox", UICtlMsg.GBM_SETCHECK, this.selectType);
    Label numLabel = GetCmdTarget<Label>("AttribNum");
    UITweenUtil.DisabledUITween(numLabel, typeof(TweenNumber));
    this.RefreshDlg();
  }

  /// <summary>
  /// The chosen type arrives in paramEx; re-checking the current tab returns without a redraw.
  /// </summary>
  public CtlMsgObject OnSelectType(object param, object paramEx)
  {
    int type = int.Parse(paramEx.ToString());
    if (type == this.selectType)
    {
      return null;
    }
    this.ChangeSelectType(type);
    return null;
  }

  public CtlMsgObject OnCloseBtn(object param, object paramEx)
  {
    this.Cleanup();
    return null;
  }

  #region MessageHook用于监听在此对话框打开的同时，有物品被消耗掉
  /// <summary>
  /// While hidden the dialog skips updates; the next RefreshDlg, from a tab change or a later
  /// visible hook, redraws from current data.
  /// </summary>
  public void OnHookRemoveItem(int msgNo)
  {
    if (!this.Visibled)//如果对话框不可见
    {
      return;
    }
    this.RefreshDlg();
  }

  /// <summary>
  /// Animates only increases: with oldValue 30 and a new value of 50, the label counts from 30 to
  /// 50 over 1 second. If the new value is not larger, the label is left untouched.
  /// </summary>
  public void OnHookPlayerInfo(int msgNo)
  {
    if (!this.Visibled)//如果对话框不可见
    {
      return;
    }
    Label numLabel = GetCmdTarget<Label>("AttribNum");
    SgmrzPlayer player = Singleton<MeMgr>.Instance.GetMe();
    int newValue = 0;
    if (this.selectType == CONTYPE)
    {
      newValue = player.GetFCon().Con;
    }
    else if (this.selectType == CASHTYPE)
    {
      newValue = player.GetFEconomy().Cash;
    }
    if (numLabel != null && newValue > this.oldValue)
    {
      TweenNumber tweenNum = TweenNumber.Begin(numLabel.gameObject, 1f, oldValue, newValue);
      // Each tween step truncates the lerped value to int and picks the stamina or cash text
      // format from selectType as it stands at that moment.
      tweenNum.onUpdateNumber = new TweenNumber.OnUpdateNumber(delegate(float factor, object from, object to)
      {
        if (this.selectType == CONTYPE)
        {
          numLabel.Text = string.Format("{0}/{1}", (int)Mathf.Lerp((int)from, (int)to, factor), player.GetFCon().getMaxCon());
        }
        else if (this.selectType == CASHTYPE)
        {
          numLabel.Text = ((int)Mathf.Lerp((int)from, (int)to, factor)).ToString();
        }
      });
      // When the count finishes, the label fades in from alpha 0 to 1 over 0.2 seconds, and the
      // fade callback writes the player's current value read fresh.
      tweenNum.onFinished = new UITweener.OnFinished((tween) =>
      {
        UITweenUtil.TweenUIAlpha(numLabel, new TweenParam<float>(0f, 1f, 0.2f, 0f, (cmdTarget) =>
        {
          if (selectType == CONTYPE)
          {
            numLabel.Text = string.Format("{0}/{1}", player.GetFCon().Con, player.GetFCon().getMaxCon());
          }
          else if (selectType == CASHTYPE)
          {
            numLabel.Text = player.GetFEconomy().Cash.ToString();
          }
        }));
      });
    }
  }
  #endregion

  private GameObject itemImgs;
  private Dictionary<int, int> ctlNameToClassId;//实际前端图标的名字到表格中classId的映射
}
