namespace com.jaldelio.communicate.aio
{
	/// <summary>
	/// 通讯层自己的消息号；各层的 MessageCode 由它派生。
	/// </summary>
	public class MessageCode
	{
		/// <summary>回声（保持连接），消息体为空。</summary>
		public const int ECHO_CODE = 0;
	}
}
