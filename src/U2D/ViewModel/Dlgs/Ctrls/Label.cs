/*
 * Wraps a UILabel on the same object as a command target that can carry an optional BoxCollider
 * sized to its text. Create removes any collider left from an earlier use, then fetches the label
 * and subscribes to its text-change callback, which reports EN_TEXT_CHANGE to the parent. Cleanup
 * unsubscribes and drops the label. Setting Text resizes the collider, and OnAddCollider creates
 * one and sizes it at once, so the collider follows the label's relative size and pivot. The
 * color, alpha, alignment and size messages read or write the label and fall back to defaults when
 * there is none.
 */
using System;
using UnityEngine;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls.Context;

namespace U2D.ViewModel.Dlgs.Ctrls {
    /// <summary>
    /// 处理Label消息
    /// </summary>
    public class Label : CmdTarget {
        /// <summary>
        /// Label构造
        /// <param name="name">Label名称</param>
        /// <param name="parent">上层CmdTarget</param>
        /// </summary>
        UILabel textLb;
        /// <summary>
        /// Holds a collider only between LBM_ADD_COLLIDER and LBM_DEL_COLLIDER, or until the next
        /// Create.
        /// </summary>
        BoxCollider txtCollider;
        public Label(string name, CmdTarget parent)
            : base(name, parent) {
            AddMsg(UICtlMsg.LBM_GET_TEXT_SIZE, null, OnGetTextSize);              //获取Label大小
            AddMsg(UICtlMsg.LBM_SET_TEXT_ALIGN, null, OnGetTextAlign);            //获取对齐方式
            AddMsg(UICtlMsg.LBM_ADD_COLLIDER, null, OnAddCollider);               //在Labele上添加BoxCollider
            AddMsg(UICtlMsg.LBM_DEL_COLLIDER, null, OnDelCollider);               //删除添加的BoxCollider
            AddMsg(UICtlMsg.CM_SET_ALPHA, null, OnSetAlpha);                     //设置Label透明度
            AddMsg(UICtlMsg.CM_GET_ALPHA, null, OnGetAlpha);                     //获取透明度
            AddMsg(UICtlMsg.BTM_SET_TEXTCOLOR, null, OnSetTextColor);            //设置文字颜色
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
            // Removes any collider from an earlier life so OnAddCollider can add a fresh
            // one.
            if(null != this.txtCollider) {
                UnityEngine.Object.DestroyImmediate(this.txtCollider);
            }
            this.txtCollider = null;
            //获取UILabel组件
            if(null == textLb) {
                // Subscribes only while the reference is empty, so repeated Create calls without
                // Cleanup do not add the handler twice.
                textLb = this.GetComponent<UILabel>();
                textLb.onLabelTextChangeInvoke += this.OnLabelTextChange;
            }
            return true;
        }
        public override void Cleanup(CtlContext ctx) {
            if(null != textLb) {
                textLb.onLabelTextChangeInvoke -= this.OnLabelTextChange;
            }
            textLb = null;
            base.Cleanup(ctx);
        }
        public override Color Color {
            get {
                // With no label, the color reads as white and writes are ignored.
                return (null == textLb) ? Color.white : textLb.color;
            }
            set {
                if(null != textLb) {
                    textLb.color = value;
                }
            }
        }
        public override string Text {
            get { return (null == textLb) ? string.Empty : textLb.text; }
            set {
                if(null != textLb) {
                    textLb.text = value;
                }
                // Runs even when there is no label; SetColliderSize returns early in that case and
                // also when there is no collider.
                this.SetColliderSize();
            }
        }
        private void SetColliderSize() {
            if(null == txtCollider) {
                return;
            }
            if(null == textLb) {
                return;
            }
            Vector2 size = textLb.relativeSize;
            // The size is divided by the label transform's scale before use: a relativeSize of
            // (120, 20) at scale (2, 2) gives a 60 by 10 collider with depth 1.
            Vector3 realSize = new Vector3(size.x / textLb.cachedTransform.localScale.x, size.y / textLb.cachedTransform.localScale.y, 1);
            txtCollider.size = realSize;
            // Shifts the center so the box covers the text from the pivot: a BottomLeft pivot with
            // a size of (60, 10) gives a center of (30, 5, 0). Pivots not listed leave the center
            // as it was.
            switch(textLb.pivot) {
                case UIWidget.Pivot.Bottom:
                    txtCollider.center = new Vector3(0, realSize.y * 0.5f, 0);
                    break;
                case UIWidget.Pivot.BottomLeft:
                    txtCollider.center = new Vector3(realSize.x * 0.5f, realSize.y * 0.5f, 0);
                    break;
                case UIWidget.Pivot.BottomRight:
                    txtCollider.center = new Vector3(-realSize.x * 0.5f, realSize.y * 0.5f, 0);
                    break;
                case UIWidget.Pivot.Center:
                    txtCollider.center = new Vector3(0, 0, 0);
                    break;
                case UIWidget.Pivot.Left:
                    txtCollider.center = new Vector3(realSize.x * 0.5f, 0, 0);
                    break;
                case UIWidget.Pivot.Right:
                    txtCollider.center = new Vector3(-realSize.x * 0.5f, 0, 0);
                    break;
                case UIWidget.Pivot.Top:
                    txtCollider.center = new Vector3(0, -realSize.y * 0.5f, 0);
                    break;
                case UIWidget.Pivot.TopLeft:
                    txtCollider.center = new Vector3(realSize.x * 0.5f, -realSize.y * 0.5f, 0);
                    break;
                case UIWidget.Pivot.TopRight:
                    txtCollider.center = new Vector3(-realSize.x * 0.5f, -realSize.y * 0.5f, 0);
                    break;
            }
        }
        /// <summary>
        /// 获取Label大小
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnGetTextSize(object param, object paramEx) {
            if(null == textLb) {
                // Without a label, the shared Vector2One reply is returned instead of a measured
                // size.
                return CtlMsgObject.Vector2One;
            }
            return CtlMsgObject.Create(textLb.relativeSize);
        }
        /// <summary>
        /// 设置Label文字排版方式
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnGetTextAlign(object param, object paramEx) {
            if(null != textLb) {
                // Sets the pivot from param, which is a boxed int cast to UIWidget.Pivot; the
                // collider center is recomputed only on the next Text write or collider add.
                UIWidget.Pivot pivot = (UIWidget.Pivot)((int)param);
                textLb.pivot = pivot;
            }
            return null;
        }
        /// <summary>
        /// 为Label添加BocCollider
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnAddCollider(object param, object paramEx) {
            // At most one collider is added; a second request while one exists does nothing.
            if(null != txtCollider) {
                return null;
            }
            Transform trans = this.GetComponent<Transform>();
            if(null == trans) {
                return null;
            }
            // The collider goes on this control's own object and is sized right away from the
            // current text.
            this.txtCollider = trans.gameObject.AddComponent<BoxCollider>();
            this.SetColliderSize();
            return null;
        }
        /// <summary>
        /// 删除BoxCollider
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnDelCollider(object param, object paramEx) {
            if(null == txtCollider) {
                return null;
            }
            // DestroyImmediate removes the collider at once rather than at the end of the frame.
            UnityEngine.Object.DestroyImmediate(txtCollider);
            return null;
        }
        /// <summary>
        /// 设置LabelAlpha
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnSetAlpha(object param, object paramEx) {
            // The cast happens before the label check, so a param that is not a float throws even
            // when there is no label.
            float f = (float)param;
            if(null != textLb) {
                textLb.alpha = f;
            }
            return null;
        }
        /// <summary>
        /// 获取Label透明度
        /// </summary>
        /// <param name="param">object</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnGetAlpha(object param, object paramEx) {
            // Defaults to fully opaque when there is no label.
            float fAlpha = 1.0f;
            if(null != textLb) {
                fAlpha = textLb.alpha;
            }
            return CtlMsgObject.Create(fAlpha);
        }
        /// <summary>
        /// 设置Label文字颜色
        /// </summary>
        /// <param name="param">Color</param>
        /// <param name="paramEx">object</param>
        /// <returns></returns>
        public CtlMsgObject OnSetTextColor(object param, object paramEx) {
            // Goes through the Color property, so a missing label simply ignores the color; param
            // must be a boxed Color.
            this.Color = (Color)param;
            return null;
        }
        /// <summary>
        /// Label文字改变时触发，想父窗口发送文字改变消息
        /// </summary>
        /// <param name="lb"></param>
        private void OnLabelTextChange(UILabel lb) {
            // The label argument is not used; the parent receives only the control name.
            this.NotifyParent(UICtlMsg.EN_TEXT_CHANGE, name, null);
        }
        /// <summary>
        /// 鼠标悬停Label，向父窗口发送悬停消息
        /// </summary>
        /// <param name="isOver">是否悬停在Label上</param>
        protected override void OnHover(bool isOver) {
            if(isOver) {
                this.NotifyParent(UICtlMsg.CN_HOVER_OVER, name, null);
            }
            else {
                this.NotifyParent(UICtlMsg.CN_HOVER_OUT, name, null);
            }
        }
    }
}
