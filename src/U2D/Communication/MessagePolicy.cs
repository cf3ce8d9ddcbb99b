namespace U2D.Communication
{
	/// <summary>
	/// 消息的处理方式（GetPolicy 的返回值）。
	/// </summary>
	public enum MessagePolicy
	{
		MSG_POLICY_AUTO_PROCESS,
		MSG_POLICY_GIVE_CALLBACK,
		MSG_POLICY_RESPONSE_PATTERN
	}
}
