/*
 * Slider wraps a UISlider and maps SLM_ messages to its value and step count. It forwards value
 * changes to the parent as SLN_VALUE_CHANGE, but only when the object also has a BoxCollider.
 * Create records whether both components were found in bSlider. That flag decides whether the
 * handler is subscribed, whether changes are reported, and whether Cleanup unsubscribes.
 */
using System;
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using System.IO;

namespace U2D.ViewModel.Dlgs.Ctrls
{
    public class Slider : CmdTarget
    {
        private UISlider slider;
        /// <summary>
        /// This is true only when Create found both a UISlider and a BoxCollider. A slider without
        /// a collider can still be read and set through messages, but it sends no notifications.
        /// </summary>
        private bool bSlider;

        public Slider(string name, CmdTarget parent)
            : base(name, parent)
        {
            AddMsg(UICtlMsg.SLM_SET_VALUE, null, OnSetValue);
            AddMsg(UICtlMsg.SLM_GET_VALUE, null, OnGetValue);

            AddMsg(UICtlMsg.SLM_SET_VALUE, null, OnSetValue);
            AddMsg(UICtlMsg.SLM_GET_VALUE, null, OnGetValue);

            AddMsg(UICtlMsg.SLM_SET_STEPS, null, OnSetSteps);
            AddMsg(UICtlMsg.SLM_GET_STEPS, null, OnGetSteps);

            AddMsg(UICtlMsg.SLM_SET_STEPS, null, OnSetSteps);
            AddMsg(UICtlMsg.SLM_GET_STEPS, null, OnGetSteps);
        }

        public override bool Create(CtlContext ctx)
        {
            if (!base.Create(ctx))
                return false;

            slider = GetComponent<UISlider>();
            if (null != slider &&
                null != GetComponent<BoxCollider>())
            {
                bSlider = true;
                slider.onValueChange += OnValueChange;
            }
            else
            { 
                bSlider = false;
            }
            return true;
        }

        public override void Cleanup(CtlContext ctx)
        {
            // Unsubscribes only when Create subscribed, which is the case exactly when bSlider is
            // true.
            if (null != slider && bSlider)
            {
                slider.onValueChange -= OnValueChange;
            }

            slider = null;
            bSlider = false;

            base.Cleanup(ctx);
        }

        public void OnValueChange(float val)
        {
            if (null == slider)
                return;

            if(bSlider)
                NotifyParent(UICtlMsg.SLN_VALUE_CHANGE, name, val);
        }

        public CtlMsgObject OnSetValue(System.Object param, System.Object paramEx = null)
        {
            if (null != slider)
            {
                // Convert.ToSingle accepts any convertible value, such as int 1, double 0.5 or the
                // string "0.5", unlike the direct float casts used elsewhere.
                slider.sliderValue = Convert.ToSingle(param);
            }
            return null;
        }

        public CtlMsgObject OnGetValue(System.Object param, System.Object paramEx)
        {
            if (null != slider)
            {
                return CtlMsgObject.Create(slider.sliderValue);
            }
            return CtlMsgObject.Create(0.0f);
        }

        public CtlMsgObject OnSetSteps(System.Object param, System.Object paramEx)
        {
            if (null != slider)
            {
                // The param must be a boxed int.
                slider.numberOfSteps = (int)param;
            }
            return null;
        }

        public CtlMsgObject OnGetSteps(System.Object param, System.Object paramEx)
        {
            if (null != slider)
            {
                return CtlMsgObject.Create(slider.numberOfSteps);
            }
            return CtlMsgObject.Zero;
        }
    }
}
