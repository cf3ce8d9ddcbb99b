// Stand-in server: the console program. Starts both listeners, runs the message loop, and takes typed
// commands on standard input for what a real server does on its own (drop, kick, broadcast, prompt, notice...).
using System;
using System.Collections.Concurrent;
using System.Threading;
using U2D.Communication;

namespace Server
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			ServerOptions options = ServerOptions.Parse(args);
			if (options == null)
			{
				Console.Error.WriteLine(ServerOptions.Usage);
				return 2;
			}
			// A request that throws is logged by the dispatcher through LogManager: print it.
			U2D.Mgrs.Log.LogManager.Instance.Append(new U2D.Mgrs.Log.CommandLineAppend());
			GameServer server = new GameServer(options);
			server.Start();
			Console.WriteLine("account server on 127.0.0.1:" + options.AaaPort + ", game server on 127.0.0.1:" + options.GamePort);
			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					lines.Add(line);
				}
			});
			reader.IsBackground = true;
			reader.Start();
			while (true)
			{
				MessageDispatcher.Update();
				string line;
				while (lines.TryTake(out line))
				{
					if (line.Trim() == "quit")
					{
						server.Stop();
						return 0;
					}
					if (line.Trim().Length > 0 && !server.Execute(line))
					{
						Console.WriteLine("unknown command; help lists them");
					}
				}
				Thread.Sleep(10);
			}
		}
	}
}
