/*
 * Wraps a button widget as a command target that answers gray, atlas and sprite messages and
 * reports clicks and hovers to its parent. Create gathers every UISlicedSprite under the button,
 * inactive ones included, and the handlers act on that array. The gray state is one bit in
 * _btnProp. While that bit is set, clicks and double clicks are dropped, but hover in and out are
 * still reported. The atlas and sprite handlers do nothing until Create has filled the array, and
 * after that they change only its first sprite.
 */
using UnityEngine;
using U2D.ViewModel.Dlgs;
using U2D.ViewModel.Dlgs.Ctrls.Context;

namespace U2D.ViewModel.Dlgs.Ctrls {
    /// <summary>
    /// 处理按钮消息
    /// </summary>
    public class Button : CmdTarget {
        /// <summary>
        /// Bit mask for the gray flag inside _btnProp; SetGray changes only this bit.
        /// </summary>
        const int BUTTON_GRAY = 1;
        /// <summary>
        /// Serialized, so the gray bit can be preset; a stored value of 1 makes IsGray true from
        /// the start, although sprites are recolored only when SetGray actually flips the bit.
        /// </summary>
        [SerializeField]
        int _btnProp = 0;
        UISlicedSprite[] imgs;
        /// <summary>
        /// button构造
        /// <param name="name">button名称</param>
        /// <param name="parent">上层CmdTarget</param>
        /// </summary>
        public Button(string name, CmdTarget parent)
            : base(name, parent) {
            AddMsg(UICtlMsg.BM_SET_GRAY, null, OnSetGray);
            AddMsg(UICtlMsg.BM_GET_GRAY, null, OnGetGray);
            AddMsg(UICtlMsg.BTM_SET_ATLAS, null, OnSetAtlas);
            AddMsg(UICtlMsg.BTM_GET_ATLAS, null, OnGetAtlas);
            AddMsg(UICtlMsg.BTM_SET_SPRITE, null, OnSetSprite);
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
            // Passing true includes inactive children, so sprites that are hidden at creation are
            // still grayed or restored later.
            imgs = this.GetComponentsInChildren<UISlicedSprite>(true);
            return true;
        }
        private bool IsGray() {
            return ((_btnProp & BUTTON_GRAY) != 0);
        }
        private void SetGray(bool bGray) {
            // Returns when the requested state equals the current one, so sprites are recolored
            // only on a real change.
            if((IsGray() && bGray) || (!IsGray() && !bGray)) {
                return;
            }
            if(bGray) {
                _btnProp |= BUTTON_GRAY;
            }
            else {
                // Clears only the gray bit: with _btnProp at 3, 3 & ~1 leaves 2.
                _btnProp &= (~BUTTON_GRAY);
            }
            if(imgs != null) {
                for(int i = 0; i < imgs.Length; i++) {
                    if(bGray) {
                        imgs[i].SetGray();
                    }
                    else {
                        imgs[i].SetNormal();
                    }
                }
            }
        }
        public CtlMsgObject OnSetGray(object param, object paramEx) {
            // param must be a boxed bool; any other type makes the cast throw.
            this.SetGray((bool)param);
            return null;
        }
        public CtlMsgObject OnGetGray(object param, object paramEx) {
            return CtlMsgObject.Create(this.IsGray());
        }
        public CtlMsgObject OnSetAtlas(object param, object paramEx) {
            if(imgs == null) {
                return null;
            }
            // Only the first sprite found by GetComponentsInChildren gets the atlas; param is cast
            // through UIAtlas, so it must be a UIAtlas.
            imgs[0].atlas = (IAtlas)(UIAtlas)param;
            return null;
        }
        public CtlMsgObject OnGetAtlas(object param, object paramEx) {
            if(imgs == null) {
                return null;
            }
            return CtlMsgObject.Create(imgs[0].atlas);
        }
        public CtlMsgObject OnSetSprite(object param, object paramEx) {
            if(imgs == null) {
                return null;
            }
            imgs[0].spriteName = (string)param;
            // Resizes the sprite to the pixel size of its new image after the name changes.
            imgs[0].MakePixelPerfect();
            return null;
        }
        /// <summary>
        /// 单击按钮，触发相应事件
        /// </summary>
        protected override void OnClick() {
            // A grayed button swallows clicks, so the parent never sees BN_CLICKED while the
            // button is gray.
            if(IsGray()) {
                return;
            }
            this.NotifyParent(UICtlMsg.BN_CLICKED, name, null);
        }
        /// <summary>
        /// 双击按钮，触发相应事件
        /// </summary>
        protected override void OnDoubleClick() {
            if(IsGray()) {
                return;
            }
            this.NotifyParent(UICtlMsg.BN_DOUBLECLICKED, name, null);
        }
        /// <summary>
        /// 鼠标悬停按钮，触发相应事件
        /// </summary>
        /// <param name="isOver">悬停</param>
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
