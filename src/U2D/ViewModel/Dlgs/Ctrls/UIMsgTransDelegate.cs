/*
 * Three handler shapes sharing (param, paramEx): one returns a CtlMsgObject, one a coroutine
 * IEnumerator, and one nothing.
 */
using System.Collections;

namespace U2D.ViewModel.Dlgs.Ctrls
{
	/// <summary>
	/// 消息处理函数：param 为参数（控件通知时为控件名），paramEx 为附加参数。
	/// </summary>
	public class UIMsgTransDelegate
	{
		public delegate CtlMsgObject MsgFunc(object param, object paramEx);

		public delegate IEnumerator CoroutineMsgFunc(object param, object paramEx);

		public delegate void VoidMsgFunc(object param, object paramEx);
	}
}
