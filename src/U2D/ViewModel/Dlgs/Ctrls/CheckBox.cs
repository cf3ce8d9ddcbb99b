/*
 * Adapts a UICheckbox on the same object into a command target. Create finds that component and
 * subscribes OnCheckChange to its onStateChange event, and Cleanup removes the subscription before
 * the base cleanup runs. State changes reach the parent as CBN_CHECKED or CBN_UNCHECKED, but only
 * while the checkbox is enabled. Requests to set the check state are also ignored while it is
 * disabled. Enabling or disabling recolors the UISlicedSprites among its active children. With no
 * UICheckbox present, the control reads as enabled and unchecked.
 */
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls.Context;

namespace U2D.ViewModel.Dlgs.Ctrls {
    /// <summary>
    /// 处理CheckBox消息
    /// </summary>
    public class CheckBox : CmdTarget {
        UICheckbox checkbox;
        /// <summary>
        /// CheckBox构造
        /// <param name="name">checkbox名称</param>
        /// <param name="parent">上层CmdTarget</param>
        /// </summary>
        public CheckBox(string name, CmdTarget parent)
            : base(name, parent) {
            AddMsg(UICtlMsg.CBM_SETCHECK, null, OnSetCheck);
            AddMsg(UICtlMsg.CBM_GETCHECK, null, OnGetCheck);
            AddMsg(UICtlMsg.CBM_SET_ENABLE, null, OnSetEnable);
            AddMsg(UICtlMsg.CBM_GET_ENABLE, null, OnGetEnable);
        }
        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="ctx">CtlContext</param>
        /// <returns>bool</returns>
        public override bool Create(CtlContext ctx) {
            if(!base.Create(ctx)) {
                return false;
            }
            // May be null when the object has no UICheckbox; every handler below checks for that.
            checkbox = this.GetComponent<UICheckbox>();
            if(null != checkbox) {
                checkbox.onStateChange += this.OnCheckChange;
            }
            return true;
        }
        /// <summary>
        /// Must undo the subscription made in Create so that a cleaned-up control no longer
        /// receives state changes.
        /// </summary>
        public override void Cleanup(CtlContext ctx) {
            if(null != checkbox) {
                checkbox.onStateChange -= this.OnCheckChange;
            }
            base.Cleanup(ctx);
        }
        /// <summary>
        /// 向父窗口发送消息，告知状态改变
        /// <param name="bCk">是否被选中(true：选中  false：不选中)</param>
        /// </summary>
        public void OnCheckChange(bool bCk) {
            // Drops notifications while the checkbox is disabled; with no UICheckbox the
            // notification still goes out.
            if(null != checkbox && !checkbox.isEnable) {
                return;
            }
            if(bCk) {
                this.NotifyParent(UICtlMsg.CBN_CHECKED, name);
            }
            else {
                this.NotifyParent(UICtlMsg.CBN_UNCHECKED, name);
            }
        }
        private void SetEnable(bool bEnable) {
            // With no UICheckbox, or no change in state, there is nothing to update.
            if(null == checkbox || checkbox.isEnable == bEnable) {
                return;
            }
            checkbox.isEnable = bEnable;
            // Called without includeInactive, so only active children are recolored, and the
            // lookup is repeated on every change instead of being cached.
            UISlicedSprite[] comps = this.GetComponentsInChildren<UISlicedSprite>();
            for(int i = 0; i < comps.Length; i++) {
                if(bEnable) {
                    comps[i].SetNormal();
                }
                else {
                    comps[i].SetGray();
                }
            }
        }
        private bool IsEnable() {
            if(null == checkbox) {
                // A missing UICheckbox counts as enabled, so OnSetCheck gets past its guard and
                // then changes nothing.
                return true;
            }
            return checkbox.isEnable;
        }
        /// <summary>
        /// 设置为选中状态
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnSetCheck(object param, object paramEx) {
            // A disabled checkbox keeps its state: OnSetCheck(true) on a disabled, unchecked box
            // leaves it unchecked.
            if(!IsEnable())
                return null;
            // Writes only when the value differs, so requesting the current state again does
            // nothing.
            if(null != checkbox && checkbox.isChecked != (bool)param) {
                checkbox.isChecked = (bool)param;
            }
            return null;
        }
        /// <summary>
        /// 获取是否被选中
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnGetCheck(object param, object paramEx) {
            if(null == checkbox) {
                // Without a UICheckbox the reply is the shared false object.
                return CtlMsgObject.False;
            }
            return CtlMsgObject.Create(checkbox.isChecked);
        }
        /// <summary>
        /// 设置CheckBox为可用
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnSetEnable(object param, object paramEx) {
            this.SetEnable((bool)param);
            return null;
        }
        /// <summary>
        /// 是否为激活状态
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnGetEnable(object param, object paramEx) {
            return CtlMsgObject.Create(IsEnable());
        }
        /// <summary>
        /// 鼠标悬停CheckBox，触发悬停事件
        /// </summary>
        /// <param name="isOver">是否在CheckBox上悬停</param>
        protected override void OnHover(bool isOver) {
            if(isOver) {
                this.NotifyParent(UICtlMsg.CN_HOVER_OVER, name);
            }
            else {
                this.NotifyParent(UICtlMsg.CN_HOVER_OUT, name);
            }
        }
        protected override void OnSelect(bool isSelect) {
            // Unlike the hover messages, focus changes carry the selection flag as the extra
            // argument.
            this.NotifyParent(UICtlMsg.CN_SETFOCUS, name, isSelect);
        }
    }
}
