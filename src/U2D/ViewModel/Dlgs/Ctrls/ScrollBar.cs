/*
 * ScrollBar wraps a UIScrollBar and maps SBM_, SCM_ and alpha messages onto its value, alpha and
 * bar size. Create subscribes to value changes, which the parent receives as SBN_VALUE_CHANGE with
 * the new scroll value. Visibility is stored as alpha: visible means 1 and hidden means 0. Without
 * a component, setters do nothing and getters return defaults: value 0, visible true, alpha 1,
 * size 0.
 */
using System;
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using System.IO;

namespace U2D.ViewModel.Dlgs.Ctrls
{
    public class ScrollBar : CmdTarget
    {
        private UIScrollBar scroll;

        public ScrollBar(string name, CmdTarget parent)
            : base(name, parent)
        {
            AddMsg(UICtlMsg.SBM_SET_VALUE, null, OnSetValue);
            AddMsg(UICtlMsg.SBM_GET_VALUE, null, OnGetValue);
            AddMsg(UICtlMsg.SBM_SET_VISIBLE, null, OnSetScrollVisible);
            AddMsg(UICtlMsg.SBM_GET_VISIBLE, null, OnGetScrollVisible);
            AddMsg(UICtlMsg.CM_SET_ALPHA, null, OnSetAlpha);
            AddMsg(UICtlMsg.CM_GET_ALPHA, null, OnGetAlpha);
            AddMsg(UICtlMsg.SCM_SETSIZE, null, OnSetSize);
            AddMsg(UICtlMsg.SCM_GETSIZE, null, OnGetSize);
        }

        public override bool Create(CtlContext ctx)
        {
            if (!base.Create(ctx))
                return false;

            scroll = GetComponent<UIScrollBar>();
            if (null != scroll)
            {
                scroll.onChange += OnScrollBarChange;
            }
            return true;
        }

        public override void Cleanup(CtlContext ctx)
        {
            if (null != scroll)
            {
                scroll.onChange -= OnScrollBarChange;
            }
            scroll = null;
            base.Cleanup(ctx);
        }

        /// <summary>
        /// Ignores a null sender. Otherwise it reports the sender's scroll value, not a cached one.
        /// </summary>
        public void OnScrollBarChange(UIScrollBar sb)
        {
            if (null == sb)
                return;

            NotifyParent(UICtlMsg.SBN_VALUE_CHANGE, name, sb.scrollValue);
        }

        public CtlMsgObject OnSetValue(System.Object param, System.Object paramEx)
        {
            if (null != scroll)
            {
                // The param must be a boxed float; a boxed int or double throws
                // InvalidCastException when unboxed.
                scroll.scrollValue = (float)param;
            }
            return null;
        }

        public CtlMsgObject OnGetValue(System.Object param, System.Object paramEx)
        {
            if (null != scroll)
            {
                return CtlMsgObject.Create(scroll.scrollValue);
            }
            return CtlMsgObject.Create(0.0f);
        }

        public CtlMsgObject OnSetScrollVisible(System.Object param, System.Object paramEx)
        {
            if (null != scroll)
            {
                // Any alpha above 0.001 counts as visible on the way back. For example, after
                // SetAlpha(0.5) this getter reports visible.
                scroll.alpha = ((bool)param) ? 1.0f : 0.0f;
            }
            return null;
        }

        public CtlMsgObject OnGetScrollVisible(System.Object param, System.Object paramEx)
        {
            if (null != scroll)
            {
                return CtlMsgObject.Create(scroll.alpha > 0.001f);
            }
            // With no component, the bar is reported as visible.
            return CtlMsgObject.True;
        }

        public CtlMsgObject OnSetAlpha(System.Object param, System.Object paramEx)
        {
            if (null != scroll)
            {
                scroll.alpha = (float)param;
            }
            // Unlike the other setters, this one returns CtlMsgObject.True instead of null, even
            // when there is no component.
            return CtlMsgObject.True;
        }

        public CtlMsgObject OnGetAlpha(System.Object param, System.Object paramEx)
        {
            if (null != scroll)
            {
                return CtlMsgObject.Create(scroll.alpha);
            }
            return CtlMsgObject.Create(1.0f);
        }

        public CtlMsgObject OnGetSize(System.Object param, System.Object paramEx)
        {
            if (null != scroll)
            {
                return CtlMsgObject.Create(scroll.barSize);
            }

            return CtlMsgObject.Create(0.0f);
        }

        public CtlMsgObject OnSetSize(System.Object param, System.Object paramEx)
        {
            if (null != scroll)
            {
                // As with the value, the size must be a boxed float.
                scroll.barSize = (float)param;
            }

            return null;
        }
    }
}
