// The Player's command-line options.
using System;
using System.IO;

namespace Player
{
	public class PlayerOptions
	{
		public const string Usage = "usage: Player [--listener NAME] [--script FILE] [--data DIR] [--persistent DIR] [--account NAME] [--session TEXT] [--nickname NAME] [--aaa-ip IP] [--aaa-port N]";

		/// <summary>The AppListener the first scene's U2dStartup makes.</summary>
		public string Listener = "Entry";

		public string Script;

		/// <summary>Application.streamingAssetsPath: src/StreamingAssets.</summary>
		public string DataDir;

		/// <summary>Application.persistentDataPath.</summary>
		public string PersistentDir = Path.Combine(Path.GetTempPath(), "client-player");

		/// <summary>What the store SDK's login screen answers (Store91.Settings).</summary>
		public string Account = "player";
		public string Session = "session";
		public string Nickname = "player";

		/// <summary>Overrides global.properties' aaa_ip/aaa_port (where the account server is) when set.</summary>
		public string AaaIp;
		public string AaaPort;

		public static PlayerOptions Parse(string[] args)
		{
			PlayerOptions o = new PlayerOptions();
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--listener": o.Listener = value; i++; break;
					case "--script": o.Script = value; i++; break;
					case "--data": o.DataDir = value; i++; break;
					case "--persistent": o.PersistentDir = value; i++; break;
					case "--account": o.Account = value; i++; break;
					case "--session": o.Session = value; i++; break;
					case "--nickname": o.Nickname = value; i++; break;
					case "--aaa-ip": o.AaaIp = value; i++; break;
					case "--aaa-port": o.AaaPort = value; i++; break;
					default: return null;
				}
			}
			if (o.DataDir == null)
			{
				o.DataDir = FindData();
			}
			return o;
		}

		/// <summary>Finds src/StreamingAssets from the program's folder or the current one.</summary>
		public static string FindData()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string candidate = Path.Combine(d.FullName, "src", "StreamingAssets");
					if (Directory.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "src", "StreamingAssets");
		}
	}
}
