/*
 * Fans each message out to every registered output after checking it against one shared threshold,
 * which starts at DEBUG.
 */
using System;
using System.Collections.Generic;
using U2D.DesignPattern;

namespace U2D.Mgrs.Log
{
	/// <summary>
	/// 日志管理：把每条日志交给所有输出（LogAppend），低于当前级别的日志不输出。
	/// Log 为 DEBUG 级别，LogWarning 为 WARNING，LogError 和 LogException 为 ERROR。
	/// </summary>
	public class LogManager : Singleton<LogManager>
	{
		public enum LogLevel
		{
			DEBUG = 0,
			INFO = 1,
			WARNING = 2,
			ERROR = 3
		}

		private readonly List<LogAppend> appends = new List<LogAppend>();

		private LogLevel level = LogLevel.DEBUG;

		public void Append(LogAppend append)
		{
			appends.Add(append);
		}

		public void SetLogLevel(LogLevel logLevel)
		{
			level = logLevel;
		}

		public void Log(object log)
		{
			// Passes only while the threshold is DEBUG; INFO or higher drops these messages.
			if (level > LogLevel.DEBUG)
			{
				return;
			}
			// Iterates a copy, so an output may register another output while logging.
			foreach (LogAppend append in appends.ToArray())
			{
				append.Log(log);
			}
		}

		public void LogWarning(object log)
		{
			// Passes at DEBUG, INFO or WARNING; e.g. after SetLogLevel(ERROR), warnings are
			// dropped.
			if (level > LogLevel.WARNING)
			{
				return;
			}
			foreach (LogAppend append in appends.ToArray())
			{
				append.LogWarning(log);
			}
		}

		public void LogError(object log)
		{
			// Errors ignore the threshold and always reach every output.
			foreach (LogAppend append in appends.ToArray())
			{
				append.LogError(log);
			}
		}

		public void LogException(Exception log)
		{
			foreach (LogAppend append in appends.ToArray())
			{
				append.LogException(log);
			}
		}

		/// <summary>关闭并移除所有输出。</summary>
		public void Dispose()
		{
			foreach (LogAppend append in appends)
			{
				append.Dispose();
			}
			appends.Clear();
		}
	}
}
