/*
 * Wraps a UIImageButton on the same object as a command target. The constructor maps gray, image,
 * atlas, scale, highlight and sprite-name messages to handlers. Create looks the UIImageButton up
 * once, and Cleanup drops the reference so that the next Create looks it up again. Width, Height
 * and Size come from the scale of the button's target sprite. A gray button normally swallows
 * click, double-click and press events. When the gray state was set through IBN_SET_IMGGRAY,
 * though, only the image is grayed and those events still reach the parent. Hover and drag are
 * always forwarded.
 */
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls.Context;

namespace U2D.ViewModel.Dlgs.Ctrls {
    /// <summary>
    /// 处理ImageButton消息
    /// </summary>
    public class ImageButton : CmdTarget {
        /// <summary>
        /// ImageButton构造
        /// <param name="name">ImageButton名称</param>
        /// <param name="parent">上层CmdTarget</param>
        /// </summary>
        UIImageButton imgBtn;
        /// <summary>
        /// Becomes true after IBN_SET_IMGGRAY(true): the button looks gray but still reports clicks
        /// and presses. BM_SET_GRAY leaves this flag alone, so it stays in force until
        /// IBN_SET_IMGGRAY is sent again.
        /// </summary>
        bool onlyImgGray = false;
        public ImageButton(string name, CmdTarget parent)
            : base(name, parent) {
            AddMsg(UICtlMsg.BM_SET_GRAY, null, OnSetGray);                        //设置置灰
            AddMsg(UICtlMsg.BM_GET_GRAY, null, OnGetGray);                        //是否置灰
            AddMsg(UICtlMsg.BM_SET_NORMAL_IMG, null, OnSetNormalImg);              //设置正常的Img
            AddMsg(UICtlMsg.BM_SET_PRESSED_IMG, null, OnSetPushImg);                 //设置按压的Img
            AddMsg(UICtlMsg.BM_SET_HOVER_IMG, null, OnSetHightImg);                //设置鼠标停留的Img
            AddMsg(UICtlMsg.IBM_SETTARGET, null, OnSetTarget);                    //设置使用的Sprite
            AddMsg(UICtlMsg.IBM_SET_UIATLAS, null, OnSetAtlas);                      //设置图集
            AddMsg(UICtlMsg.IBM_GET_UIATLAS, null, OnGetAtlas);                      //获取图集
            AddMsg(UICtlMsg.IBN_SET_IMGGRAY, null, OnSetImgGray);                 //设置img置灰
            AddMsg(UICtlMsg.IBM_SET_SCALE, null, OnSetScale);                      //设置Scale
            AddMsg(UICtlMsg.IBN_IMG_HIGHLIGHT, null, OnSetImgHighLight);      //设置按钮高亮
            AddMsg(UICtlMsg.IBN_IMG_NORMAL, null, OnSetImgNormal);            //设置按钮正常
            AddMsg(UICtlMsg.IBM_GETSPRITE_NAME, null, OnGetSpriteName);          //获取使用的图片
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
            //获取ImageButton组件
            if(null == imgBtn) {
                // Keeps an existing reference; since Cleanup nulls it, a Create after Cleanup
                // looks the component up again.
                imgBtn = this.GetComponent<UIImageButton>();
            }
            return true;
        }
        public override void Cleanup(CtlContext ctx) {
            imgBtn = null;
            base.Cleanup(ctx);
        }
        private UISprite imgSprite {
            // The sprite the button draws; its localScale serves as the control's size.
            get { return imgBtn.target; }
        }
        public override float Width {
            get {
                if(null == imgSprite) {
                    return 0;
                }
                // Size is read from localScale, so a sprite scaled to 64 by 32 reports a Width of
                // 64 and a Height of 32.
                return imgSprite.transform.localScale.x;
            }
        }
        public override float Height {
            get {
                if(null == imgSprite) {
                    return 0;
                }
                return imgSprite.transform.localScale.y;
            }
        }
        public override Vector2 Size {
            get {
                return new Vector2(imgSprite.transform.localScale.x, imgSprite.transform.localScale.y);
            }
            set {
                // Keeps the z scale and replaces only x and y.
                imgSprite.transform.localScale = new Vector3(value.x, value.y, imgSprite.transform.localScale.z);
            }
        }
        public Vector2 Scale {
            get {
                return imgBtn.Scale;
            }
            set {
                imgBtn.Scale = value;
            }
        }
        public CtlMsgObject OnSetGray(object param, object paramEx) {
            if(null != imgBtn) {
                imgBtn.IsGray = (bool)param;
            }
            return null;
        }
        public CtlMsgObject OnGetGray(object param, object paramEx) {
            if(null != imgBtn) {
                return CtlMsgObject.Create(imgBtn.IsGray);
            }
            return CtlMsgObject.False;
        }
        public CtlMsgObject OnSetImgHighLight(object param, object paramEx) {
            if(null == imgBtn || null == imgSprite) {
                return null;
            }
            // Highlighting is skipped while the button is gray, so a gray image is not brightened.
            if(imgSprite != null && !imgBtn.IsGray) {
                imgSprite.SetHighLight();
            }
            return null;
        }
        public CtlMsgObject OnSetImgNormal(object param, object paramEx) {
            if(null == imgBtn || null == imgSprite) {
                return null;
            }
            if(imgSprite != null && !imgBtn.IsGray) {
                imgSprite.SetNormal();
            }
            return null;
        }
        public CtlMsgObject OnGetSpriteName(object param, object paramEx) {
            if(null == imgBtn || null == imgSprite) {
                // Without a button or sprite, the reply is the shared empty object rather than
                // null.
                return CtlMsgObject.Empty;
            }
            return CtlMsgObject.Create(imgSprite.spriteName);
        }
        public CtlMsgObject OnSetImgGray(object param, object paramEx) {
            if(null != imgBtn) {
                onlyImgGray = (bool)param;
                // Sets the same IsGray flag that BM_SET_GRAY sets; the difference lies only in
                // onlyImgGray, which the input handlers check.
                imgBtn.IsGray = onlyImgGray;
            }
            return null;
        }
        public CtlMsgObject OnSetNormalImg(object param, object paramEx) {
            if(null != imgBtn) {
                imgBtn.normalSprite = (string)param;
                // RefreshUISprite follows every name change, here and in the pressed and hover
                // setters.
                imgBtn.RefreshUISprite();
            }
            return null;
        }
        public CtlMsgObject OnSetPushImg(object param, object paramEx) {
            if(null != imgBtn) {
                imgBtn.pressedSprite = (string)param;
                imgBtn.RefreshUISprite();
            }
            return null;
        }
        public CtlMsgObject OnSetHightImg(object param, object paramEx) {
            if(null != imgBtn) {
                imgBtn.hoverSprite = (string)param;
                imgBtn.RefreshUISprite();
            }
            return null;
        }
        public CtlMsgObject OnSetTarget(object param, object paramEx) {
            // param must be a boxed int; unboxing another numeric type such as a long throws
            // before the enum cast.
            imgBtn.BtnState = (UIImageButton.BTN_STATE)((int)param);
            return null;
        }
        public CtlMsgObject OnSetAtlas(object param, object paramEx) {
            if(null != imgBtn) {
                imgBtn.target.atlas = (IAtlas)(UIAtlas)param;
            }
            return null;
        }
        public CtlMsgObject OnGetAtlas(object param, object paramEx) {
            if(null == imgBtn) {
                return null;
            }
            return CtlMsgObject.Create(imgBtn.target.atlas);
        }
        public CtlMsgObject OnSetScale(object param, object paramEx) {
            if(null == imgBtn) {
                return null;
            }
            // Both arguments are unboxed as float, so each must be a boxed float; a boxed int or
            // double throws.
            this.Scale = new Vector2((float)param, (float)paramEx);
            return null;
        }
        /// <summary>
        /// 单击按钮事件
        /// </summary>
        protected override void OnClick() {
            // Swallows the click only when the whole button is gray, meaning IsGray is true and
            // onlyImgGray is false; with both flags true, BN_CLICKED is still sent.
            if(null != imgBtn && imgBtn.IsGray && !this.onlyImgGray) {
                return;
            }
            this.NotifyParent(UICtlMsg.BN_CLICKED, name, null);
        }
        /// <summary>
        /// 双击按钮事件
        /// </summary>
        protected override void OnDoubleClick() {
            if(null != imgBtn && imgBtn.IsGray && !this.onlyImgGray) {
                return;
            }
            this.NotifyParent(UICtlMsg.BN_DOUBLECLICKED, name, null);
        }

        /// <summary>
        /// 按下ImageButton
        /// </summary>
        /// <param name="bPress">是否按下</param>
        protected override void OnPress(bool bPress) {
            if(null != imgBtn && imgBtn.IsGray && !this.onlyImgGray) {
                return;
            }
            // Both edges of a press are reported: BN_PRESS_DOWN on press and BN_PRESS_UP on
            // release.
            if(bPress) {
                this.NotifyParent(UICtlMsg.BN_PRESS_DOWN, name, null);
            }
            else {
                this.NotifyParent(UICtlMsg.BN_PRESS_UP, name, null);
            }
        }

        /// <summary>
        /// 鼠标悬停ImageButton，触发该事件
        /// </summary>
        /// <param name="isOver">鼠标是否悬停在ImageButton上</param>
        protected override void OnHover(bool isOver) {
            if(isOver) {
                this.NotifyParent(UICtlMsg.CN_HOVER_OVER, name, null);
            }
            else {
                this.NotifyParent(UICtlMsg.CN_HOVER_OUT, name, null);
            }
        }
        public override void Dragging(object param, object paramEx) {
            // Only paramEx is forwarded with IBN_DRAG; param is dropped.
            this.NotifyParent(UICtlMsg.IBN_DRAG, name, paramEx);
        }
    }
}
