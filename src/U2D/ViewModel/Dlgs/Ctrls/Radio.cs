/*
 * Radio turns a UIImageButton into one member of a radio group run by a GroupBox. Create records
 * the button's original sprite names. It then registers with the GroupBox named by the
 * UIRadioInternal link settings, which is found through the parent. Clicks and drops are handed to
 * the group. SetChecked and SetUnChecked swap the button's sprites to show the state, and hover
 * changes are reported to the parent.
 */
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls.Context;
using System.IO;

namespace U2D.ViewModel.Dlgs.Ctrls
{
    public class Radio : CmdTarget
    {
        private GroupBox group_box;
        private UIImageButton radio_btn;
        private UIRadioInternal radioInternal;

        /// <summary>
        /// This local flag is the checked state. It changes only through SetChecked and
        /// SetUnChecked.
        /// </summary>
        private bool bCheck;

        /// <summary>
        /// These fields stay empty until Create reads them from the button, and they are used to
        /// restore its look when it is unchecked.
        /// </summary>
        private string btn_org_normal_name = string.Empty;
        private string btn_org_bright_name = string.Empty;
        private string btn_org_press_name = string.Empty;

        public Radio(string name, CmdTarget parent)
            : base(name, parent)
        {
        }

        public override bool Create(CtlContext ctx)
        {
            if (!base.Create(ctx))
                return false;

            GetButtonState();
            RegisterInGroup();
            return true;
        }

        void GetButtonState()
        {
            radio_btn = GetComponent<UIImageButton>();
            if (null != radio_btn)
            {
                btn_org_normal_name = radio_btn.normalSprite;
                btn_org_bright_name = radio_btn.hoverSprite;
                btn_org_press_name = radio_btn.pressedSprite;
            }
        }

        void RegisterInGroup()
        {
            radioInternal = GetComponent<UIRadioInternal>();
            if (null != radioInternal)
            {
                // The group is looked up by name among the parent's targets. If none matches, the
                // radio stays ungrouped until SetGroupBox is called.
                group_box = parent.GetCmdTarget<GroupBox>(radioInternal.link_group_name);
                if (null != group_box)
                {
                    group_box.RegisterRadio(this, radioInternal.link_index);
                }
            }
        }

        public void SetGroupBox(GroupBox groupbox)
        {
            // Leaves an existing group in place, so a radio registers with at most one group this
            // way.
            if (null == group_box && null != radioInternal)
            {
                group_box = groupbox;
                // Uses radioInternal for the link index, so a radio without UIRadioInternal stays ungrouped.
                group_box.RegisterRadio(this, radioInternal.link_index);
            }
        }

        protected override void OnClick()
        {
            // A gray (disabled) radio, or one that is already checked, ignores clicks. A radio
            // with no group also does nothing here.
            if (null != radio_btn && radio_btn.IsGray)
                return;

            if (bCheck)
                return;

            if (null != group_box)
            {
                group_box.SelectRadio(this, true);
            }
        }

        void OnCmdTargetDrop()
        {
            if (null != radio_btn && radio_btn.IsGray)
                return;

            if(null != group_box && null != radioInternal)
            {
                // Passes the drop to the group along with this radio's link index. Both a group
                // and UIRadioInternal are needed.
                group_box.CmdTargetDrop(this, radioInternal.link_index);
            }
        }

        public bool IsChecked()
        {
            return bCheck;
        }

        public void SetChecked()
        {
            bCheck = true;
            // Normal and hover both show the pressed sprite, so a checked radio looks pressed even
            // under the cursor. The refresh runs only if the sprite actually changed.
            if (null != radio_btn && radio_btn.normalSprite != btn_org_press_name)
            {
                radio_btn.normalSprite = btn_org_press_name;
                radio_btn.hoverSprite = btn_org_press_name;

                radio_btn.RefreshUISprite();
            }
        }

        public void SetUnChecked()
        {
            bCheck = false;
            if (null != radio_btn && radio_btn.normalSprite != btn_org_normal_name)
            {
                // Restores the normal and hover sprites recorded in Create. The pressed sprite was
                // never changed, so it is not touched.
                radio_btn.normalSprite = btn_org_normal_name;
                radio_btn.hoverSprite = btn_org_bright_name;

                radio_btn.RefreshUISprite();
            }

        }

        public void SetGray(bool bGray)
        {
            if (null == radio_btn)
                return;

            radio_btn.IsGray = bGray;
        }

        public bool IsGray()
        {
            // A radio without a button reports that it is not gray.
            if (null == radio_btn)
                return false;

            return radio_btn.IsGray;
        }

        protected override void OnHover(bool isOver)
        {
            if (isOver)
                NotifyParent(UICtlMsg.CN_HOVER_OVER, name);
            else
                NotifyParent(UICtlMsg.CN_HOVER_OUT, name);
        }
    }
}
