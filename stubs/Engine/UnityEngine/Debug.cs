// Stand-in for the Unity engine's Debug: the player log, written to a file the Player names.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Where the player log goes; null keeps it nowhere.</summary>
		public static string logFile { get; set; }

		private static void Write(string kind, object message)
		{
			if (logFile == null)
			{
				return;
			}
			File.AppendAllText(logFile, kind + message + Environment.NewLine);
		}

		public static void Log(object message)
		{
			Write(string.Empty, message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		/// <summary>An uncaught exception also goes to standard error, as a player prints it.</summary>
		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
			Write("Exception: ", exception);
		}
	}
}
