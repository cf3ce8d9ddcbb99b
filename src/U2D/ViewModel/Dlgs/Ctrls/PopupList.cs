/*
 * PopupList wraps a UIPopupList and exposes it through PLM_ messages and the Text property. Create
 * subscribes to selection changes and forwards each one to the parent as PLN_SELECTION_CHANGE with
 * the new item string. The popup and focus messages are relayed to components on the same object
 * through Unity's SendMessage. The item handlers use pList directly, so they require a Create that
 * found a UIPopupList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using System.IO;

namespace U2D.ViewModel.Dlgs.Ctrls
{
    public class PopupList : CmdTarget
    {
        private UIPopupList pList;

        public PopupList(string name, CmdTarget parent)
            : base(name, parent)
        {
            AddMsg(UICtlMsg.PLM_POPUP_LIST, null, OnPopupList);
            AddMsg(UICtlMsg.CM_SET_FOCUS, null, OnSetFocus);

            AddMsg(UICtlMsg.PLM_ADDITEM, null, OnAddItem);
            AddMsg(UICtlMsg.PLM_REMOVEITEM, null, OnRemoveItem);

            AddMsg(UICtlMsg.PLM_FINDITEM, null, OnFindItem);
            AddMsg(UICtlMsg.PLM_GETITEM, null, OnGetItem);
            AddMsg(UICtlMsg.PLM_GETITEMCOUNT, null, OnGetItemCount);

            AddMsg(UICtlMsg.PLM_CLEARITEM, null, OnClearItem);
            AddMsg(UICtlMsg.PLM_SETCURSEL, null, OnSetCurSel);
        }

        public override bool Create(CtlContext ctx)
        {
            if (!base.Create(ctx))
                return false;

            pList = GetComponent<UIPopupList>();
            if (null != pList)
            {
                pList.onSelectionChange += OnSelectionChange;
            }
            return true;
        }

        public override void Cleanup(CtlContext ctx)
        {
            if (null != pList)
            {
                pList.onSelectionChange -= OnSelectionChange;
            }
            pList = null;
            base.Cleanup(ctx);
        }

        public void OnSelectionChange(string strItem)
        {
            NotifyParent(UICtlMsg.PLN_SELECTION_CHANGE, name, strItem);
        }

        /// <summary>
        /// Text is the current selection; without a component, it reads as an empty string and
        /// writes are ignored.
        /// </summary>
        public override String Text
        {
            get
            {
                return (null == pList) ? string.Empty : pList.selection;
            }
            set
            {
                if (null != pList)
                {
                    pList.selection = value;
                }
            }
        }

        private CtlMsgObject OnPopupList(System.Object param, System.Object paramEx)
        {
            // Sends the component an "OnClick" call as if the control had been clicked.
            // DontRequireReceiver avoids an error when nothing handles it.
            SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return null;
        }

        private CtlMsgObject OnSetFocus(System.Object param, System.Object paramEx)
        {
            // The param must be a boxed bool; it is passed on as the OnSelect argument.
            SendMessage("OnSelect", (bool)param, SendMessageOptions.DontRequireReceiver);
            return null;
        }

        private CtlMsgObject OnAddItem(System.Object param, System.Object paramEx)
        {
            // Any param type is accepted, because it is turned into text with ToString. A null
            // param throws.
            pList.items.Add(param.ToString());
            return null;
        }

        private CtlMsgObject OnRemoveItem(System.Object param, System.Object paramEx)
        {
            string strItem = param.ToString();
            // Only the first matching string is removed; an item that is not present is ignored.
            pList.items.Remove(strItem);
            return null;
        }

        private CtlMsgObject OnClearItem(System.Object param, System.Object paramEx)
        {
            pList.items.Clear();
            return null;
        }

        private CtlMsgObject OnFindItem(System.Object param, System.Object paramEx)
        {
            string strItem = param.ToString();
            // Returns -1 when the string is not in the list.
            return CtlMsgObject.Create(pList.items.IndexOf(strItem));
        }

        private CtlMsgObject OnGetItem(System.Object param, System.Object paramEx)
        {
            int nIndex = (int)param;
            // The param must be a boxed int; an index outside the list throws
            // ArgumentOutOfRangeException.
            return CtlMsgObject.Create(pList.items[nIndex]);
        }

        private CtlMsgObject OnGetItemCount(System.Object param, System.Object paramEx)
        {
            return CtlMsgObject.Create(pList.items.Count);
        }

        private CtlMsgObject OnSetCurSel(System.Object param, System.Object paramEx)
        {
            // Because of the "as" cast, a non-string param sets the selection to null.
            pList.selection = param as string;
            return null;
        }
    }
}
