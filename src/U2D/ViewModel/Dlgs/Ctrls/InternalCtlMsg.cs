namespace U2D.ViewModel.Dlgs.Ctrls
{
	/// <summary>
	/// 框架的控件消息号（1000 以下）。xxM_ 为发给控件的命令，xxN_ 为控件发给上层的通知。
	/// 每个 CmdTarget 都处理 CM_ 开头的消息；其余由对应的控件处理。
	/// 1000 以上的控件消息见 UICtlMsg。
	/// </summary>
	public class InternalCtlMsg
	{
		/// <summary>清理（关闭）</summary>
		public const int CM_CLOSE = 2;
		/// <summary>设置是否显示：param 为 bool</summary>
		public const int CM_SET_VISIBLED = 3;
		/// <summary>是否显示：返回 bool；对话框未创建时为 false</summary>
		public const int CM_GET_VISIBLED = 4;
		/// <summary>设置位置：param 为 x，paramEx 为 y</summary>
		public const int CM_SET_POS = 5;
		/// <summary>获取位置：返回 Vector2</summary>
		public const int CM_GET_POS = 6;
		/// <summary>设置文本：param 为文本</summary>
		public const int CM_SET_TEXT = 7;
		/// <summary>获取文本：返回 string</summary>
		public const int CM_GET_TEXT = 8;
		/// <summary>设置尺寸：param 为宽，paramEx 为高</summary>
		public const int CM_SET_SIZE = 9;
		/// <summary>设置焦点：param 为 bool</summary>
		public const int CM_SET_FOCUS = 11;
		/// <summary>调用方法：param 为方法名，paramEx 为参数，返回方法的返回值</summary>
		public const int CM_CALL_METHOD = 26;
		/// <summary>设置模态：param 为 bool</summary>
		public const int CM_DO_MODAL = 34;
		/// <summary>设置碰撞盒是否可用（不可用时不接受点击）：param 为 bool</summary>
		public const int CM_SET_COLLIDER_ENABLED = 36;

		/// <summary>通知：点击</summary>
		public const int BN_CLICKED = 62;
		/// <summary>通知：双击</summary>
		public const int BN_DOUBLECLICKED = 63;
		/// <summary>通知：鼠标进入</summary>
		public const int CN_HOVER_OVER = 64;
		/// <summary>通知：鼠标离开</summary>
		public const int CN_HOVER_OUT = 65;
		/// <summary>通知：按下</summary>
		public const int BN_PRESS_DOWN = 66;
		/// <summary>通知：抬起</summary>
		public const int BN_PRESS_UP = 67;

		/// <summary>Sprite : 设置图片名称，paramEx 为 1 时按图片大小设置尺寸</summary>
		public const int SPM_SET_SPRITE = 90;
		/// <summary>Sprite : 获取图片名称</summary>
		public const int SPM_GET_SPRITE = 91;
		/// <summary>Sprite : 正常显示</summary>
		public const int SPM_SET_NORMAL = 92;
		/// <summary>Sprite : 灰显</summary>
		public const int SPM_SET_GRAY = 93;
		/// <summary>Sprite : 高亮</summary>
		public const int SPM_SET_HIGHLIGHT = 94;

		/// <summary>按钮 : 设置灰显（灰显时不响应点击）：param 为 bool</summary>
		public const int BM_SET_GRAY = 120;
		/// <summary>按钮 : 是否灰显</summary>
		public const int BM_GET_GRAY = 121;
		/// <summary>按钮 : 设置正常状态的图片</summary>
		public const int BM_SET_NORMAL_IMG = 122;
		/// <summary>按钮 : 设置鼠标停留时的图片</summary>
		public const int BM_SET_HOVER_IMG = 123;
		/// <summary>按钮 : 设置按下时的图片</summary>
		public const int BM_SET_PRESSED_IMG = 124;

		/// <summary>CheckBox : 设置选中状态</summary>
		public const int CBM_SETCHECK = 150;
		/// <summary>CheckBox : 是否选中</summary>
		public const int CBM_GETCHECK = 151;
		/// <summary>CheckBox : 通知选中</summary>
		public const int CBN_CHECKED = 152;
		/// <summary>CheckBox : 通知取消选中</summary>
		public const int CBN_UNCHECKED = 153;
		/// <summary>CheckBox : 设置是否可用</summary>
		public const int CBM_SET_ENABLE = 154;
		/// <summary>CheckBox : 是否可用</summary>
		public const int CBM_GET_ENABLE = 155;

		/// <summary>ListBox : 添加项</summary>
		public const int LSM_ADDITEM = 160;
		/// <summary>ListBox : 删除项</summary>
		public const int LSM_DELITEM = 161;
		/// <summary>ListBox : 设置项的颜色</summary>
		public const int LSM_SETITEMCOLOR = 162;
		/// <summary>ListBox : 查找项</summary>
		public const int LSM_FINDITEM = 163;
		/// <summary>ListBox : 设置当前项</summary>
		public const int LSM_SETCURSEL = 164;
		/// <summary>ListBox : 当前项序号</summary>
		public const int LSM_GETCURSEL = 165;
		/// <summary>ListBox : 当前项文本</summary>
		public const int LSM_GETCURITEMSTR = 166;
		/// <summary>ListBox : 通知项被点击，paramEx 为序号</summary>
		public const int LSN_ITEM_CLICK = 167;

		/// <summary>Slider、进度条 : 设置值</summary>
		public const int SLM_SET_VALUE = 210;
		/// <summary>Slider : 获取值</summary>
		public const int SLM_GET_VALUE = 211;
		/// <summary>Slider : 设置步数</summary>
		public const int SLM_SET_STEPS = 212;
		/// <summary>Slider : 获取步数</summary>
		public const int SLM_GET_STEPS = 213;
		/// <summary>Slider : 通知值改变</summary>
		public const int SLN_VALUE_CHANGE = 214;

		/// <summary>通知：文本改变（输入框输入、Label 文字改变）</summary>
		public const int EN_TEXT_CHANGE = 241;
		/// <summary>PopupList : 通知选择改变，paramEx 为选中的文本</summary>
		public const int PLN_SELECTION_CHANGE = 270;

		/// <summary>Scrollbar : 设置值</summary>
		public const int SBM_SET_VALUE = 300;
		/// <summary>Scrollbar : 获取值</summary>
		public const int SBM_GET_VALUE = 301;
		/// <summary>Scrollbar : 设置是否显示</summary>
		public const int SBM_SET_VISIBLE = 302;
		/// <summary>Scrollbar : 是否显示</summary>
		public const int SBM_GET_VISIBLE = 303;
		/// <summary>Scrollbar : 通知值改变</summary>
		public const int SBN_VALUE_CHANGE = 304;
	}
}
