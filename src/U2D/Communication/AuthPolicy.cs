/*
 * Call Auth before connecting to the same ip and port; on other platforms it returns at once.
 */
using UnityEngine;

namespace U2D.Communication
{
	/// <summary>
	/// 网页版播放器连接服务器前，须先从该地址的策略端口取得 socket 策略；其它平台不需要。
	/// </summary>
	public static class AuthPolicy
	{
		public static void Auth(string ip, int port)
		{
			if (Application.isWebPlayer)
			{
				Security.PrefetchSocketPolicy(ip, port);
			}
		}
	}
}
