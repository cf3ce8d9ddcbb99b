// Stand-in server: its command-line options.
using System.IO;

namespace Server
{
	public class ServerOptions
	{
		public const string Usage = "usage: Server [--aaa-port N] [--game-port N] [--state FILE] [--data DIR] [--gm ACCOUNT]";

		/// <summary>The account server's port: what global.properties names (aaa_port).</summary>
		public int AaaPort = 7000;

		/// <summary>The game server's port, sent to the client in message 13.</summary>
		public int GamePort = 7001;

		/// <summary>The starting state of a new account.</summary>
		public string StateFile = Path.Combine(System.AppContext.BaseDirectory, "start.json");

		/// <summary>src/StreamingAssets: the tables the server reads.</summary>
		public string DataDir = FindData();

		/// <summary>An account that logs in as a GM (privilege and gmLevel 1).</summary>
		public string GmAccount;

		public static ServerOptions Parse(string[] args)
		{
			ServerOptions o = new ServerOptions();
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--aaa-port": o.AaaPort = int.Parse(value); i++; break;
					case "--game-port": o.GamePort = int.Parse(value); i++; break;
					case "--state": o.StateFile = value; i++; break;
					case "--data": o.DataDir = value; i++; break;
					case "--gm": o.GmAccount = value; i++; break;
					default: return null;
				}
			}
			return o;
		}

		/// <summary>src/StreamingAssets above the program's folder.</summary>
		private static string FindData()
		{
			for (DirectoryInfo d = new DirectoryInfo(System.AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				if (Directory.Exists(Path.Combine(d.FullName, "src", "StreamingAssets")))
				{
					return Path.Combine(d.FullName, "src", "StreamingAssets");
				}
			}
			return Path.Combine("src", "StreamingAssets");
		}
	}
}
