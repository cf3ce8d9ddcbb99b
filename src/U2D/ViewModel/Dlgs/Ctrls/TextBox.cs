#region NameSpace


using U2D;
using UnityEngine;
using U2D.ViewModel.Dlgs.Ctrls;
using U2D.ViewModel.Dlgs.Ctrls.Context;

#endregion

namespace U2D.ViewModel.Dlgs.Ctrls
{
    /// <summary>
    /// 文本框控件 
    /// </summary>
    public class TextBox : CmdTarget
    {
        #region Attributes

        private UIInput  input = null;

        #endregion

        /// <summary>
        /// 文本框 
        /// </summary>
        public TextBox( string name, CmdTarget parent )
            : base( name, parent )
        {
            // The size query is registered in the constructor, so it is answered even before
            // Create runs; with no input yet it returns Vector2One.
            AddMsg( UICtlMsg.LBM_GET_TEXT_SIZE, null, OnGetTextSize );
        }
                        
        #region Control Creating

        public override bool Create( CtlContext ctx )
        {            
            // When the base create fails, the method returns before touching the input, leaving
            // input unchanged.
            if ( !base.Create( ctx ) )
            {
                return false;
            }

            // Cleanup sets input back to null, so a Create after Cleanup fetches the component and
            // subscribes the handler once more.
            if ( null == input )
            {
                // This assumes a UIInput sits on the same object; if it is missing, input stays
                // null and the next line throws.
                input = GetComponent<UIInput>();
                // The handler is hooked up only once, when input is first fetched, so calling
                // Create again while input is still set does not subscribe OnInputChanged a second
                // time and send duplicate edit notices.
                input.onInputChangeInvoker += this.OnInputChanged;
            }
            return true;
        }

        public override void Cleanup( CtlContext ctx )
        {
            // The handler is taken off the UIInput and the reference is cleared, so a later
            // Create subscribes it exactly once again.
            if ( null != input )
            {
                input.onInputChangeInvoker -= this.OnInputChanged;
            }
            input = null;
            base.Cleanup( ctx );
        }

        #endregion

        #region Base Methods

        public override string Text
        {
            get
            {
                // With no input the text reads as empty and setting it is ignored, so text set
                // before Create or after Cleanup is lost.
                return ( null == input )?string.Empty:input.text;
            }
            set
            {
                if ( null != input )
                {
                    input.text = value;
                }
            }
        }

        public override Color Color
        {
            get
            {
                // With no input the colour reads as black, but setting it does nothing, so a set
                // followed by a get before Create does not return the set colour.
                return ( null != input )?input.label.color:Color.black;
            }
            set
            {
                if ( null != input )
                {
                    input.label.color = value;
                }
            }
        }

        #endregion

        #region Control Events

        /// <summary>
        /// Returns the label's relativeSize, or Vector2One when there is no input or label, so
        /// callers always get a size value and never null.
        /// </summary>
        public CtlMsgObject OnGetTextSize( object param, object paramEx )
        {
            if ( null == input )
            {
                return CtlMsgObject.Vector2One;
            }
            UILabel label = input.label;
            if ( null == label )
            {
                return CtlMsgObject.Vector2One;
            }
            return CtlMsgObject.Create( label.relativeSize );
        }

        private void OnInputChanged( UIInput input )
        {
            NotifyParent( UICtlMsg.EN_TEXT_CHANGE, name, null );
        }

        protected override void OnSubmit()
        {
            // The parent gets IPN_PUT_ENTER along with the control's name, so one handler can tell
            // apart several text boxes.
            NotifyParent( UICtlMsg.IPN_PUT_ENTER, name, null );
        }
        
        protected override void OnClick()
        {
            // The click notice uses the bare code 12; the parent has to match on that same number.
            NotifyParent( 12, name, null );
        }

        protected override void OnSelect( bool isSelected )
        {
            // The focus flag is passed as the third argument, true on gaining focus and false on
            // losing it, so one code covers both changes.
            NotifyParent( UICtlMsg.CN_SETFOCUS, name, isSelected );
        }

        #endregion
    }

    /// <summary>
    /// UI控件消息定义
    /// </summary>
    public class UICtlMsg : InternalCtlMsg
    {
        #region Attributes

        /// <summary>
        /// Codes start at this base, and each control kind keeps its own block: Label from 1001,
        /// Image from 1031, Scrollbar from 1061, Sketch from 1091, LocalizationText from 1121,
        /// TextBox from 1151, PopList from 1181, Control from 1200 and CheckBox from 1250. New
        /// codes must not collide with these or with the bare 12 and EN_TEXT_CHANGE that TextBox sends.
        /// </summary>
        public const int TEST_UICTLMSG_FIRST = 1000;
        /// <summary>
        /// Label : 获取文本尺寸
        /// </summary>
        public const int LBM_GET_TEXT_SIZE = 1001;
        /// <summary>
        /// Label : 设置文本对齐方式
        /// </summary>
        public const int LBM_SET_TEXT_ALIGN = 1002;
        /// <summary>
        /// Label : 增加碰撞盒子
        /// </summary>
        public const int LBM_ADD_COLLIDER = 1003;
        /// <summary>
        /// Label : 删除碰撞盒子
        /// </summary>
        public const int LBM_DEL_COLLIDER = 1004;
        /// <summary>
        /// Image : 设置贴图控件的动画目标
        /// </summary>
        public const int IBM_SETTARGET = 1031;
        /// <summary>
        /// Image : 激活贴图控件的拖拉功能
        /// </summary>
        public const int IBN_START_DRAG = 1032;
        /// <summary>
        /// Image : 贴图控件的拖拉结束
        /// </summary>
        public const int IBN_DROP = 1033;
        /// <summary>
        /// Image : 设置贴图控件的图集
        /// </summary>
        public const int IBM_SET_UIATLAS = 1034;
        /// <summary>
        /// Image : 获取贴图控件的图集
        /// </summary>
        public const int IBM_GET_UIATLAS = 1035;
        /// <summary>
        /// Image : 拖拉取消
        /// </summary>
        public const int IBN_CANCEL_DRAG = 1036;
        /// <summary>
        /// Image : 设置图片控件灰显
        /// </summary>
        public const int IBN_SET_IMGGRAY = 1037;
        /// <summary>
        /// Image : 设置扩展比例
        /// </summary>
        public const int IBM_SET_SCALE = 1038;
        /// <summary>
        /// Image : 图片高亮
        /// </summary>
        public const int IBN_IMG_HIGHLIGHT = 1039;
        /// <summary>
        /// Image : 图片正常
        /// </summary>
        public const int IBN_IMG_NORMAL = 1040;
        /// <summary>
        /// Image : 获取精灵定义名称
        /// </summary>
        public const int IBM_GETSPRITE_NAME = 1041;
        /// <summary>
        /// Image : 贴图控件拖拉中
        /// </summary>
        public const int IBN_DRAG = 1042;
        /// <summary>
        /// Scrollbar : 获取可滚动范围
        /// </summary>
        public const int SCM_GETSIZE = 1061;
        /// <summary>
        /// Scrollbar : 设置可滚动范围
        /// </summary>
        public const int SCM_SETSIZE = 1062;
        /// <summary>
        /// Sketch : 设置背景图片控件的图集
        /// </summary>
        public const int STM_SET_UIATLAS = 1091;
        /// <summary>
        /// Sketch : 设置背景控件的显示比例
        /// </summary>
        public const int STM_SET_SCALE = 1092;
        /// <summary>
        /// Sketch : 设置背景图片控件的旋转角度
        /// </summary>
        public const int STM_SET_ROTATION = 1093;
        /// <summary>
        /// Sketch : 获取背景图片控件的图集名称
        /// </summary>
        public const int STM_GET_UIATLAS = 1094;
        /// <summary>
        /// Sketch : 背景图片控件水平翻转
        /// </summary>
        public const int STM_FLIP_HORIZONTAL = 1095;
        /// <summary>
        /// Sketch : 背景图片控件垂直翻转
        /// </summary>
        public const int STM_FLIP_VERTICAL = 1096;
        /// <summary>
        /// Sketch : 响应背景图片控件点击
        /// </summary>
        public const int STN_PRESS = 1097;
        /// <summary>
        /// LocalizationText : 设置文本
        /// </summary>
        public const int BTM_SETTEXT = 1121;
        /// <summary>
        /// LocalizationText : 获取文本
        /// </summary>
        public const int BTM_GETTEXT = 1122;
        /// <summary>
        /// LocalizationText : 设置文本颜色
        /// </summary>
        public const int BTM_SET_TEXTCOLOR = 1123;
        /// <summary>
        /// LocalizationText : 获取文本颜色
        /// </summary>
        public const int BTM_GET_TEXTCOLOR = 1124;
        /// <summary>
        /// LocalizationText : 设置按钮的图集
        /// </summary>
        public const int BTM_SET_ATLAS = 1125;
        /// <summary>
        /// LocalizationText : 获取按钮的图集
        /// </summary>
        public const int BTM_GET_ATLAS = 1126;
        /// <summary>
        /// LocalizationText : 设置按钮的精灵名称
        /// </summary>
        public const int BTM_SET_SPRITE = 1127;
        /// <summary>
        /// TextBox : 输入框输入回车
        /// </summary>
        public const int IPN_PUT_ENTER = 1151;
        /// <summary>
        /// PopList
        /// </summary>
        public const int PLM_POPUP_LIST = 1181;
        /// <summary>
        /// PopList : 添加项
        /// </summary>
        public const int PLM_ADDITEM = 1182;
        /// <summary>
        /// PopList : 查找子项序号
        /// </summary>
        public const int PLM_FINDITEM = 1183;
        /// <summary>
        /// PopList : 子项数量
        /// </summary>
        public const int PLM_GETITEMCOUNT = 1184;
        /// <summary>
        /// PopList : 子项
        /// </summary>
        public const int PLM_GETITEM = 1185;
        /// <summary>
        /// PopList : 删除子项
        /// </summary>
        public const int PLM_REMOVEITEM = 1186;
        /// <summary>
        /// PopList : 清空子项
        /// </summary>
        public const int PLM_CLEARITEM = 1187;
        /// <summary>
        /// PopList : 设置当前子项
        /// </summary>
        public const int PLM_SETCURSEL = 1188;
        /// <summary>
        /// Control : 控件拖拉
        /// </summary>
        public const int CN_DROP = 1200;
        /// <summary>
        /// Control : 控件焦点
        /// </summary>
        public const int CN_SETFOCUS = 1201;
        /// <summary>
        /// Control : 设置透明度
        /// </summary>
        public const int CM_SET_ALPHA = 1202;
        /// <summary>
        /// Control : 获取透明度
        /// </summary>
        public const int CM_GET_ALPHA = 1203;
        /// <summary>
        /// CheckBox : 设置选择状态
        /// </summary>
        public const int GBM_SETCHECK = 1250;
        /// <summary>
        /// CheckBox : 获取选择状态
        /// </summary>
        public const int GBM_GETCHECK = 1251;
        /// <summary>
        /// CheckBox : 选择状态
        /// </summary>
        public const int GBN_CHECKED = 1252;
        /// <summary>
        /// CheckBox : 设置灰显
        /// </summary>
        public const int GBM_SETGRAY = 1253;
        /// <summary>
        /// CheckBox : 获取灰显
        /// </summary>
        public const int GBM_GETGRAY = 1254;
        /// <summary>
        /// CheckBox : 点击
        /// </summary>
        public const int GBN_DROP = 1255;
        
        #endregion
    }
}
