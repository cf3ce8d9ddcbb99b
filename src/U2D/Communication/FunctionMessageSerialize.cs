namespace U2D.Communication
{
	/// <summary>
	/// 一个消息号的编码和解码。
	/// Serialize 写出整个包（包头和消息体）；Deserialize 读消息体，然后以解出的字段调用 MessageDispatcher.ProcessCommand。
	/// </summary>
	public interface FunctionMessageSerialize
	{
		void Serialize(PackOutstream packStream, params object[] args);

		void Deserialize(Channel channel, int msgNo, PackInstream packStream);

		int GetPolicy();
	}
}
