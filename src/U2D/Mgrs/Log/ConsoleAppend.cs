/*
 * Log output that forwards each level unchanged to the matching UnityEngine.Debug call, exceptions
 * included, so messages keep their usual engine severity.
 */
using System;

namespace U2D.Mgrs.Log
{
	/// <summary>
	/// 输出到引擎的控制台（Debug）。
	/// </summary>
	public class ConsoleAppend : LogAppend
	{
		public override void Log(object log)
		{
			UnityEngine.Debug.Log(log);
		}

		public override void LogWarning(object log)
		{
			UnityEngine.Debug.LogWarning(log);
		}

		public override void LogError(object log)
		{
			UnityEngine.Debug.LogError(log);
		}

		public override void LogException(Exception log)
		{
			UnityEngine.Debug.LogException(log);
		}
	}
}
