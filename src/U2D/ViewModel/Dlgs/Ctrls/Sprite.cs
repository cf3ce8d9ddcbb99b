/*
 * Sprite wraps a UISprite so a dialog can change its sprite name, atlas, tint, transform and flips
 * through STM_ and SPM_ messages. It maps the CmdTarget Rect, Width and Height onto the sprite
 * transform's local scale and position. Clicks, presses and drags are passed up to the parent as
 * notifications. Every member checks for a missing component; without one, setters do nothing and
 * getters return defaults.
 */
using System;
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using System.IO;

namespace U2D.ViewModel.Dlgs.Ctrls
{
    public class Sprite : CmdTarget
    {

        /// <summary>
        /// Set in Create and cleared in Cleanup. Every property and handler tests it before use.
        /// </summary>
        private UISprite uiSprite;

        public Sprite(string name, CmdTarget parent)
            : base(name, parent)
        {
            AddMsg(UICtlMsg.SPM_SET_SPRITE, null, OnSetSprite);
            AddMsg(UICtlMsg.SPM_GET_SPRITE, null, OnGetSprite);
            AddMsg(UICtlMsg.SPM_SET_NORMAL, null, OnSetNormal);
            AddMsg(UICtlMsg.SPM_SET_GRAY, null, OnSetGray);
            AddMsg(UICtlMsg.SPM_SET_HIGHLIGHT, null, OnSetHightLight);
            AddMsg(UICtlMsg.STM_SET_UIATLAS, null, OnSetUIAtlas);
            AddMsg(UICtlMsg.STM_GET_UIATLAS, null, OnGetUIAtlas);
            AddMsg(UICtlMsg.STM_SET_SCALE, null, OnSetScale);
            AddMsg(UICtlMsg.STM_SET_ROTATION, null, OnSetRotation);
            AddMsg(UICtlMsg.STM_FLIP_HORIZONTAL, null, OnFlipHorizontal);
            AddMsg(UICtlMsg.STM_FLIP_VERTICAL, null, OnFlipVertical);
        }

        public override bool Create(CtlContext ctx)
        {
            if (!base.Create(ctx))
                return false;

            uiSprite = GetComponent<UISprite>();
            return true;
        }

        public override void Cleanup(CtlContext ctx)
        {
            uiSprite = null;
            base.Cleanup(ctx);
        }

        public override Rect Rect
        {
            get
            {
                return base.Rect;
            }
            set
            {
                // After updating the base rectangle, the size goes into localScale and x and y go
                // into localPosition. The current z position is kept.
                base.Rect = value;
                if (null != uiSprite)
                {
                    uiSprite.transform.localScale = new Vector3(value.width, value.height, 1.0f);
                    uiSprite.transform.localPosition = new Vector3(value.x, value.y, uiSprite.transform.localPosition.z);
                }
            }
        }

        public override float Width
        {
            get
            {
                // The width is the transform's x scale, which matches how the Rect setter stores
                // width.
                return (null == uiSprite) ? 0.0f : uiSprite.transform.localScale.x;
            }
        }

        public override float Height
        {
            get
            {
                return (null == uiSprite) ? 0.0f : uiSprite.transform.localScale.y;
            }
        }

        public override Color Color
        {
            get
            {
                // Reads as white when there is no sprite.
                return (null == uiSprite) ? Color.white : uiSprite.color;
            }

            set
            {
                if (null == uiSprite)
                    return;

                uiSprite.color = value;
            }
        }

        public virtual bool flipHorizontal
        {
            get
            {
                if (null == uiSprite)
                    return false;

                return uiSprite.flipHorizontal;
            }

            set
            {
                if (null != uiSprite)
                {
                    uiSprite.flipHorizontal = value;
                }
            }
        }
        public virtual bool flipVertical
        {
            get
            {
                if (null == uiSprite)
                    return false;

                return uiSprite.flipVertical;
            }

            set
            {
                if (null != uiSprite)
                {
                    uiSprite.flipVertical = value;
                }
            }
        }

        public CtlMsgObject OnSetSprite(System.Object param)
        {
            // The single-argument form passes 0, so the sprite is never made pixel-perfect through
            // it.
            return OnSetSprite(param, 0);
        }

        public CtlMsgObject OnSetSprite(System.Object param, System.Object paramEx)
        {
            if (null != uiSprite)
            {
                uiSprite.spriteName = (string)param;
                // paramEx must be a boxed int. Only the value 1 resizes the sprite to its native
                // pixel size after the name is set.
                if ((int)paramEx == 1)
                {
                    uiSprite.MakePixelPerfect();
                }
            }
            return null;
        }

        public CtlMsgObject OnGetSprite(System.Object param, System.Object paramEx)
        {
            if (null != uiSprite)
            {
                return CtlMsgObject.Create(uiSprite.spriteName);
            }
            return CtlMsgObject.Empty;
        }

        public CtlMsgObject OnSetNormal(System.Object param, System.Object paramEx)
        {
            if (null != uiSprite)
            {
                uiSprite.SetNormal();
            }
            return null;
        }

        public CtlMsgObject OnSetGray(System.Object param, System.Object paramEx)
        {
            if (null != uiSprite)
            {
                uiSprite.SetGray();
            }
            return null;
        }

        public CtlMsgObject OnSetHightLight(System.Object param, System.Object paramEx)
        {
            if (null != uiSprite)
            {
                uiSprite.SetHighLight();
            }
            return null;
        }

        public CtlMsgObject OnSetUIAtlas(System.Object param, System.Object paramEx = null)
        {
            if (null != uiSprite)
            {
                uiSprite.atlas = (UIAtlas)param;
            }
            return null;
        }
        public CtlMsgObject OnGetUIAtlas(System.Object param, System.Object paramEx)
        {
            if (null != uiSprite)
            {
                return CtlMsgObject.Create(uiSprite.atlas);
            }
            // With no sprite, this returns a plain null rather than a CtlMsgObject.
            return null;
        }

        public CtlMsgObject OnSetScale(System.Object param, System.Object paramEx)
        {
            if (null != uiSprite)
            {
                // The scale is first reset to the native pixel size, so a non-positive axis keeps
                // that size. For example, param 0 and paramEx 2.5 keep the pixel-perfect x and set
                // y to 2.5.
                uiSprite.MakePixelPerfect();

                Vector3 scale = uiSprite.transform.localScale;
                // Both params must be boxed floats.
                float x = (float)param;
                float y = (float)paramEx;
                if (x <= 0) x = scale.x;
                if (y <= 0) y = scale.y;
                uiSprite.transform.localScale = new Vector3(x, y, scale.z);
            }
            return null;
        }

        public CtlMsgObject OnSetRotation(System.Object param, System.Object paramEx)
        {
            if (null != uiSprite)
            {
                // Sets world rotation around z only, from param in degrees; x and y rotation are
                // reset to 0.
                uiSprite.transform.eulerAngles = new Vector3(0f, 0f, (float)param);
            }
            return null;
        }

        public CtlMsgObject OnFlipHorizontal(System.Object param, System.Object paramEx)
        {
            bool bFlip = (bool)param;
            // Goes through the property, so a missing sprite is ignored.
            flipHorizontal = bFlip;
            return null;
        }

        public CtlMsgObject OnFlipVertical(System.Object param, System.Object paramEx)
        {
            bool bFlip = (bool)param;
            flipVertical = bFlip;
            return null;
        }

        protected override void OnClick()
        {
            // A click on the sprite reaches the parent as BN_CLICKED, the same code a button click
            // uses.
            NotifyParent(UICtlMsg.BN_CLICKED, name);
        }

        protected override void OnPress(bool isPressed)
        {
            // The press state goes with the notification: true on press and false on release.
            NotifyParent(UICtlMsg.STN_PRESS, name, isPressed);
        }

        public override void Dragging(object param, object paramEx)
        {
            // Drags reach the parent as DLGS_ONDRAG where it is handled (GeneralInfoDlg), and as IBN_DRAG, as an
            // ImageButton's do (VipDescDlg swipes on its BackImg sprite).
            base.Dragging(param, paramEx);
            NotifyParent(UICtlMsg.IBN_DRAG, name, paramEx);
        }
    }
}
