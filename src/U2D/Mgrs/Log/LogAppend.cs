/*
 * Base for log outputs: one method per level, plus a Dispose that does nothing unless overridden.
 */
using System;

namespace U2D.Mgrs.Log
{
	/// <summary>
	/// 日志输出的基类。
	/// </summary>
	public abstract class LogAppend
	{
		public abstract void Log(object log);

		public abstract void LogWarning(object log);

		public abstract void LogError(object log);

		public abstract void LogException(Exception log);

		public virtual void Dispose()
		{
		}
	}
}
