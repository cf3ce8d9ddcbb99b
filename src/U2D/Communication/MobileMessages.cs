namespace U2D.Communication
{
	/// <summary>
	/// 按名字登记回调的消息号。
	/// </summary>
	public enum MobileMessages
	{
		/// <summary>通道断开：对方关闭或读写出错时由通道分发，回声超时时由 EchoMgr 分发。</summary>
		kCloseChannel = 65535
	}
}
