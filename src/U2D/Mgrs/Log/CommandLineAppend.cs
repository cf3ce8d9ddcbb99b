/*
 * Log output that writes each message as one line to standard error, prefixed with its level, and
 * flushes immediately; exceptions are written at ERROR level.
 */
using System;

namespace U2D.Mgrs.Log
{
	/// <summary>
	/// 输出到命令行（标准错误输出），每行带级别。
	/// </summary>
	public class CommandLineAppend : LogAppend
	{
		private static void Write(string level, object log)
		{
			Console.Error.WriteLine("[" + level + "] " + log);
			Console.Error.Flush();
		}

		public override void Log(object log)
		{
			Write("DEBUG", log);
		}

		public override void LogWarning(object log)
		{
			Write("WARNING", log);
		}

		public override void LogError(object log)
		{
			Write("ERROR", log);
		}

		public override void LogException(Exception log)
		{
			Write("ERROR", log);
		}
	}
}
