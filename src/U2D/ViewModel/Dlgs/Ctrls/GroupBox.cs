/*
 * Groups Radio controls into one exclusive selection keyed by an integer index. During Create it
 * scans the parent's children for UIRadioInternal components whose link_group_name equals this
 * box's name, and it hands itself to each matching Radio through SetGroupBox. RegisterRadio
 * records a radio under its index. SelectRadio checks one radio, unchecks all the others, and can
 * report the chosen index to the parent with GBN_CHECKED. The message handlers read or set the
 * checked index and get or set the gray state of the radio at a given index.
 */
using System.Security;
using System.Collections.Generic;
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls.Context;

namespace U2D.ViewModel.Dlgs.Ctrls {
    /// <summary>
    /// 处理GroupBox消息
    /// </summary>
    public class GroupBox : CmdTarget {
        /// <summary>
        /// Keyed by radio index; registering again with the same index replaces the earlier radio.
        /// </summary>
        Dictionary<int, Radio> radioList = new Dictionary<int, Radio>();
        /// <summary>
        /// GroupBox构造
        /// <param name="name">GroupBox名称</param>
        /// <param name="parent">父窗口</param>
        /// </summary>
        public GroupBox(string name, CmdTarget parent)
            : base(name, parent) {
            AddMsg(UICtlMsg.GBM_SETCHECK, null, OnSetCheck);
            AddMsg(UICtlMsg.GBM_GETCHECK, null, OnGetCheck);
            AddMsg(UICtlMsg.GBM_SETGRAY, null, OnSetGray);
            AddMsg(UICtlMsg.GBM_GETGRAY, null, OnGetGray);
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
            this.CheckRadios();
            return true;
        }

        private void CheckRadios() {
            // Searches the parent rather than this object, so radios anywhere under the same
            // parent, inactive ones included, can join the group.
            UIRadioInternal[] comps = this.parent.GetComponentsInChildren<UIRadioInternal>(true);
            if(null != comps) {
                foreach(UIRadioInternal d in comps) {
                    if(d.link_group_name != this.name) {
                        continue;
                    }

                    // Matches by object name, so the Radio command target must be known to the
                    // parent under the same name as the UIRadioInternal's object.
                    Radio radio = parent.GetCmdTarget<Radio>(d.name);
                    if(null == radio) {
                        continue;
                    }
                    radio.SetGroupBox(this);
                }
            }
        }
        public void RegisterRadio(Radio radio, int index) {
            if(radioList == null) {
                return;
            }
            // RADIO_INDEX_NONE marks a radio with no slot, so such a radio is never stored.
            if(index == (int)RadioIndex.RADIO_INDEX_NONE) {
                return;
            }
            radioList[index] = radio;
        }
        public void SelectRadio(Radio radio, bool bNotify) {
            if(radioList == null) {
                return;
            }
            int checkedIndex = (int)RadioIndex.RADIO_INDEX_NONE;
            // Every registered radio is touched: the match is checked and all others are
            // unchecked. If the given radio is not registered, every radio ends up unchecked and
            // nothing is reported.
            foreach(KeyValuePair<int, Radio> i in radioList) {
                if(i.Value == radio) {
                    checkedIndex = i.Key;
                    i.Value.SetChecked();
                    continue;
                }
                i.Value.SetUnChecked();
            }
            // OnSetCheck passes false, so selecting a radio by message does not send GBN_CHECKED
            // back to the parent.
            if(bNotify && checkedIndex != (int)RadioIndex.RADIO_INDEX_NONE) {
                NotifyParent(UICtlMsg.GBN_CHECKED, name, (int)checkedIndex);
            }
        }
        private Radio GetRadio(int index) {
            if(radioList == null) {
                return null;
            }
            foreach(KeyValuePair<int, Radio> i in radioList) {
                if(i.Key == index) {
                    return i.Value;
                }
            }
            return null;
        }
        /// <summary>
        /// 设置Radio为选择状态
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnSetCheck(object param, object paramEx) {
            int index = (int)param;
            // Negative indexes are rejected at once, and an index with no registered radio also
            // leaves the selection unchanged.
            if(index < 0) {
                return null;
            }
            Radio radio = GetRadio(index);
            if(radio == null) {
                return null;
            }
            SelectRadio(radio, false);
            return null;
        }
        /// <summary>
        /// 获取当前选择的Radio
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnGetCheck(object param, object paramEx) {
            if(radioList == null) {
                return CtlMsgObject.Create((int)RadioIndex.RADIO_INDEX_NONE);
            }
            // Returns the first checked radio in dictionary order; when none is checked the reply
            // is RADIO_INDEX_NONE.
            foreach(KeyValuePair<int, Radio> i in radioList) {
                if(i.Value.IsChecked()) {
                    return CtlMsgObject.Create(i.Key);
                }
            }
            return CtlMsgObject.Create((int)RadioIndex.RADIO_INDEX_NONE);
        }
        public CtlMsgObject OnSetGray(object param, object paramEx) {
            // param is the radio index and paramEx the gray flag, both boxed; (2, true) grays the
            // radio at index 2, and an unknown index is ignored.
            int index = (int)param;
            bool bGray = (bool)paramEx;
            Radio r = this.GetRadio(index);
            if(r != null) {
                r.SetGray(bGray);
            }
            return null;
        }
        public CtlMsgObject OnGetGray(object param, object paramEx) {
            int index = (int)param;
            Radio r = this.GetRadio(index);
            if(r != null) {
                return CtlMsgObject.Create(r.IsGray());
            }
            // An unknown index reads as not gray.
            return CtlMsgObject.False;
        }
        public void CmdTargetDrop(Radio radio, int index) {
            if(radio == null) {
                return;
            }
            // Reports the drop to the parent as GBN_DROP carrying only the index; the radio is
            // used only for the null check.
            this.NotifyParent(UICtlMsg.GBN_DROP, name, index);
        }
    }
}
