/*
 * ListBox adapts a UIListBox component to the CmdTarget message system. The constructor maps LSM_
 * messages to handlers that forward to the component. Create finds the component and subscribes to
 * item clicks, which reach the parent as LSN_ITEM_CLICK with the item's index. Cleanup drops the
 * subscription and the reference. Every handler checks for a missing component; without one,
 * setters do nothing and getters return fixed defaults.
 */
using System;
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using System.IO;

namespace U2D.ViewModel.Dlgs.Ctrls
{
    public class ListBox : CmdTarget
    {
        /// <summary>
        /// Stays null until Create finds a UIListBox, and is reset to null by Cleanup.
        /// </summary>
        private UIListBox listbox;

        public ListBox(string name, CmdTarget parent)
            : base(name, parent)
        {
            AddMsg(UICtlMsg.LSM_ADDITEM, null, OnAddItem);
            AddMsg(UICtlMsg.LSM_DELITEM, null, OnDelItem);
            AddMsg(UICtlMsg.LSM_SETITEMCOLOR, null, OnSetItemColor);
            AddMsg(UICtlMsg.LSM_FINDITEM, null, OnFindItem);
            AddMsg(UICtlMsg.LSM_SETCURSEL, null, OnSetCurSel);
            AddMsg(UICtlMsg.LSM_GETCURSEL, null, OnGetCurSel);
            AddMsg(UICtlMsg.LSM_GETCURITEMSTR, null, OnGetCurItemStr);
        }

        public override bool Create(CtlContext ctx)
        {
            if (!base.Create(ctx))
                return false;

            listbox = GetComponent<UIListBox>();
            if (null != listbox)
            {
                // Cleanup unsubscribes this handler, so a later Create adds it only once.
                listbox.onItemClickInvoker += OnCmdTargetItemClick;
            }
            return true;
        }

        public override void Cleanup(CtlContext ctx)
        {
            if (null != listbox)
            {
                listbox.onItemClickInvoker -= OnCmdTargetItemClick;
            }
            listbox = null;
            base.Cleanup(ctx);
        }

        public CtlMsgObject OnAddItem(System.Object param, System.Object paramEx)
        {
            if (null != listbox)
            {
                // The param is cast directly, so it must be a string; any other type throws
                // InvalidCastException.
                listbox.AddItem((string)param);
            }
            return null;
        }

        public CtlMsgObject OnDelItem(System.Object param, System.Object paramEx)
        {
            if (null != listbox)
            {
                // The param must be a boxed int index; the handler returns null instead of a
                // result object.
                listbox.DeleteItem((int)param);
            }
            return null;
        }
        public CtlMsgObject OnSetItemColor(System.Object param, System.Object paramEx)
        {
            if (null != listbox)
            {
                // The index comes in param and the colour comes in paramEx, as a boxed Color.
                listbox.SetItemColor((int)param, (Color)paramEx);
            }
            return null;
        }
        public CtlMsgObject OnFindItem(System.Object param, System.Object paramEx)
        {
            if (null != listbox)
            {
                return CtlMsgObject.Create(listbox.FindItem((string)param));
            }
            // Without a component, this returns CtlMsgObject.Null rather than a null reference.
            return CtlMsgObject.Null;
        }

        public CtlMsgObject OnSetCurSel(System.Object param, System.Object paramEx)
        {
            if (null != listbox)
            {
                listbox.SetItemSelect((int)param);
            }
            return null;
        }

        public CtlMsgObject OnGetCurSel(System.Object param, System.Object paramEx)
        {
            if (null != listbox)
            {
                return CtlMsgObject.Create(listbox.GetCurSelItemIndex());
            }
            // Without a component, this reports -1, the same value used for "no selection".
            return CtlMsgObject.Create(-1);
        }

        public CtlMsgObject OnGetCurItemStr(System.Object param, System.Object paramEx)
        {
            // GetCurSelItem is called twice, once for the null check and again to read the text;
            // with no selection the handler returns Empty.
            if (null != listbox && null != listbox.GetCurSelItem())
            {
                return CtlMsgObject.Create(listbox.GetCurSelItem().text);
            }
            return CtlMsgObject.Empty;
        }

        public void OnCmdTargetItemClick(int nIndex)
        {
            // The sender's own name goes with the index, so the parent can tell which list box was
            // clicked.
            NotifyParent(UICtlMsg.LSN_ITEM_CLICK, name, (object)nIndex);
        }
    }
}
