/*
 * Holds a static flag for recording messages and the latest message and command text. Both
 * properties only read and write their fields, which start as empty strings.
 */
using UnityEngine;

namespace U2D.Util
{
    /// <summary>
    /// 名字空间内提供了通讯相关的工具类
    /// </summary>
    public static class MsgUtil
	{
		/// <summary>
		/// 表示程序的开关还是关闭记录日志和消息
		/// </summary>
		public static bool recordMsg = false;

		private static string lastMsgInfo = string.Empty;
		private static string lastCmdInfo = string.Empty;

		public static string MsgInfo
		{
			set
			{ 
				lastMsgInfo = value;
			}
			get
			{
				return lastMsgInfo;
			}
		}

		public static string CmdInfo
		{
			set
			{ 
				lastCmdInfo = value;
			}
			get
			{
				return lastCmdInfo;
			}
		}
	}
}
